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
