/*
 * Carries a property name and value plus a flag saying whether support for the property should be
 * checked; Value and CheckProperty are fixed at construction.
 */
namespace GUIManager.Common
{
    public struct FunctionalProperty
    {
        public string Name;
        public readonly object Value;
        public readonly bool CheckProperty;

        public FunctionalProperty(string propertyName, object propertyValue, bool checkIfPropertySupported)
        {
            Name = propertyName;
            Value = propertyValue;
            CheckProperty = checkIfPropertySupported;
        }
    }
}
