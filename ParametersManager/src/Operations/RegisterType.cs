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

        /// <summary>
        /// This type only matches signatures; no value is ever parsed or held as it.
        /// </summary>
        public override bool CanParse(string value) {
            return false;
        }

        public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue) {
            return null;
        }
	}
}
