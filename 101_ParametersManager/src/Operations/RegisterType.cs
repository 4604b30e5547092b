using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations{
    /// <summary>
    /// Single shared instance of the "GenericRegister" type, used by the register-to-register Set
    /// signature.
    /// </summary>
    class RegisterType : GenericRegisterType{

		RegisterType() : base("GenericRegister") { }

        internal static readonly RegisterType _RegisterType = new RegisterType();
	}
}
