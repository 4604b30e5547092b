/*
 * Reads a set of configured attribute names and labels from the DeviceScopeAttributeMapping
 * configuration of the ExtraDataPM model and exposes them as string properties. All reading
 * happens once in the constructor; when that model is missing, every property stays null.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;

using System.Diagnostics;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class DeviceScopeAttributeMapping
    {
        public DeviceScopeAttributeMapping(ScopeGUIBrick scopeGUIBrick)
        {
            // find mapped mininum and maximum value in the GUI model
            IModel scopeModel = scopeGUIBrick.scopeParametersManagerPort.GetModel(SCOPE_MODEL_NAME);
            if (scopeModel != null)
            {
                IConfiguration scopeConfiguration = scopeModel.GetConfiguration(CONFIG_NAME_DEVICE_SCOPE_MAPPING);

                // Each lookup uses as, so an attribute that is missing or of another type yields
                // null instead of an exception. The asserts below check this only in debug builds,
                // and the .Value reads then dereference whatever was found.
                StringAttribute maxValue = scopeConfiguration.GetAttribute("MappedMaximumValue") as StringAttribute;
                StringAttribute minValue = scopeConfiguration.GetAttribute("MappedMinimumValue") as StringAttribute;
                StringAttribute unitLabel = scopeConfiguration.GetAttribute("MappedUnitLabel") as StringAttribute;
                StringAttribute editValue = scopeConfiguration.GetAttribute("MappedEditValue") as StringAttribute;
                StringAttribute displayValue = scopeConfiguration.GetAttribute("MappedDisplayedValue") as StringAttribute;
                StringAttribute longLabel = scopeConfiguration.GetAttribute("MappedLongLabel") as StringAttribute;
                StringAttribute shortLabel = scopeConfiguration.GetAttribute("MappedShortLabel") as StringAttribute;
                StringAttribute caption1 = scopeConfiguration.GetAttribute("MappedParameterCaption_Item1") as StringAttribute;
                StringAttribute caption2 = scopeConfiguration.GetAttribute("MappedParameterCaption_Item2") as StringAttribute;

                Debug.Assert(maxValue != null);
                Debug.Assert(minValue != null);
                Debug.Assert(unitLabel != null);
                Debug.Assert(editValue != null);
                Debug.Assert(longLabel != null);
                Debug.Assert(shortLabel != null);
                Debug.Assert(caption1 != null);
                Debug.Assert(caption2 != null);

                // The properties take the strings stored in the mapping attributes;
                // EditParamAttribName and DisplayParamAttribName come from MappedEditValue and
                // MappedDisplayedValue.
                this.MaximumValue = maxValue.Value;
                this.MinimumValue = minValue.Value;
                this.UnitLabel = unitLabel.Value;
                this.EditParamAttribName = editValue.Value;
                this.DisplayParamAttribName = displayValue.Value;
                this.ShortLabel = shortLabel.Value;
                this.LongLabel = longLabel.Value;
                // When set here, ParameterCaption has two entries: the Item1 caption at index 0
                // and the Item2 caption at index 1.
                this.ParameterCaption = new string[] { caption1.Value, caption2.Value };
            }
        }

        #region Attributes
        /// <summary>
        /// Name of the configuration read inside the model named by SCOPE_MODEL_NAME.
        /// </summary>
        private const string CONFIG_NAME_DEVICE_SCOPE_MAPPING = "DeviceScopeAttributeMapping";
        private const string SCOPE_MODEL_NAME = "ExtraDataPM";

        public string MaximumValue{ get; set; }
        public string MinimumValue{get; set;}
        public string UnitLabel{get; set;}
        public string ShortLabel{get; set;}
        public string LongLabel{get; set;}
        public string DisplayParamAttribName{get; set;}
        public string EditParamAttribName{get; set;}
        public string ReadOnlyAttributeName{get; set;}
        public string[] ParameterCaption{get; set;}
        #endregion
    }
}
