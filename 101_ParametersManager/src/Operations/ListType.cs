using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations {
    /// <summary>
    /// Single shared instance of the "GenericList" type, reached through _ListType.
    /// </summary>
    sealed class ListType : GenericListType {
        ListType()
            : base("GenericList") {
        }

        internal static readonly ListType _ListType = new ListType();
    }
}
