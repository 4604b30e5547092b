/*
 * An abstract presenter that keeps property values in a local dictionary instead of raising
 * notifications. Applying or setting a property only stores it, and reads return null for unknown
 * names. IsPropertySupported stays false even for stored names, and UpdatePropertyValue changes
 * only names that already exist. Unload runs the base unload and then clears the values.
 */
using System.Collections.Generic;

using KernelInterfaces.Techno;


namespace GUILibraryInterfaces.UIPresenter
{
    public abstract class FunctionalBusinessPresenter : BusinessPresenter
    {

        #region Properties

        /// <summary>
        /// The name of the kernel property
        /// </summary>
        public const string KERNEL_PROPERTY = "KERNEL";
        public const string GUI_MANAGER_PROPERTY = "GUI_MANAGER_PROPERTY";
        public const string UI_OWNER_ID_NAME_PROPERTY = "UI_OWNER_ID_NAME_PROPERTY";
        #endregion

        /// <summary>
        /// Backing store for every property method here; GetPropertiesValues returns this same
        /// instance.
        /// </summary>
        readonly Dictionary<string, object> functionalProperties = new Dictionary<string, object>(); 

        public abstract override UiResponseMessage TreatCurrentRequest(UiRequestMessage request);

        /// <summary>
        /// Recover the property value from the Gui and apply the property
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public override void ApplyProperty(string panelId, string propertyName, object propertyValue)
        {
            // Repeats the base behaviour, so applying a property ends in the local store and no
            // event is raised.
            SetPropertyValue(panelId, propertyName, propertyValue);
        }

        /// <summary>
        /// Recover the property value from the GUI and store it
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public override void SetPropertyValue(string panelId, string propertyName, object propertyValue)
        {
            // Inserts or overwrites. The panelId argument is ignored, so one name holds one value
            // for every panel.
            if (!functionalProperties.ContainsKey(propertyName)) functionalProperties.Add(propertyName, propertyValue); else functionalProperties[propertyName] = propertyValue;
        }


        /// <summary>
        /// Returns the property value
        /// </summary>
        /// <param name="propertyName"></param>
        public override object GetPropertyValue(string propertyName)
        {
            // Null for unknown names, which cannot be told apart from a stored null.
            object value = null;

            if (functionalProperties.ContainsKey(propertyName))
            {
                value = functionalProperties[propertyName];
            }

            return value;
        }

        public override bool IsPropertySupported(string propertyName)
        {
            // Returns false for every name, stored or not.
            return false;
        }

        public override bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            // Unknown names are left absent and false is returned.
            var result = false;
            if (functionalProperties.ContainsKey(propertyName))
            {
                functionalProperties[propertyName] = propertyValue;
                result = true;
            }

            return result;
        }


        public override Dictionary<string, object> GetPropertiesValues()
        {
            return functionalProperties;
        }

        public override void Unload()
        {
            // The base unload releases the linker and the attribute list before the local values
            // are dropped.
            base.Unload();
            functionalProperties.Clear();
        }
    }
}
