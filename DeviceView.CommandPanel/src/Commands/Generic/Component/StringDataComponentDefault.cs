using System;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using DeviceView.CommandPanel.Panels.Generic;
using static Tools.Xml.CustomNodeReader;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    /// <summary>
    /// Class of the string data component that gather infos (data and tool) of a data. Inherits of the DataComponentBase
    /// abstract class with a string value type.
    /// </summary>
    public class StringDataComponentDefault : ValueDataComponentBase<String>
    {
        #region Constructors-Destructor

        /// <summary>
        /// Constructor of StringDataComponentDefault.
        /// </summary>
        public StringDataComponentDefault(IKernel kernel)
            :
            base(kernel)
        {
            // This name is replaced again by derived constructors, such as the label component's,
            // which run after this one.
            this.RootXmlReaderProvider.NodeName = _RootXmlNodeName;
        }

        #endregion Constructors-Destructor

        #region Private constants

        /// <summary>
        /// ParametersManager Services services id.
        /// </summary>
        const String _ParametersManagerServicesServiceId = "ParametersManagerServices";

        /// <summary>
        /// Index of the value of the GetDisplayModeValueOfAttribute result (result[0] : value).
        /// </summary>
        private const Int32 _GetDisplayModeValueOfAttributeResultValueIndex = 0;

        /// <summary>
        /// Name of the root configuration XML node.
        /// </summary>
        private const String _RootXmlNodeName = "StringDataComponentBaseConfiguration";

        #endregion Private constants

        #region Methods

        #region Compare Methods

        /// <summary>
        /// Compare 2 values.
        /// </summary>
        /// <param name="value1">Value 1.</param>
        /// <param name="value2">Value 2.</param>
        /// <returns>true if the 2 values are equals, false if not.</returns>
        public override bool ValuesAreEquals(String value1, String value2)
        {
            bool areEquals = false;

            // Null counts as equal to both null and empty. With value1 empty and value2 null the
            // result is false, because String.Equals(null) is false.
            if (value1 != null)
            {
                // The comparison is ordinal and case-sensitive.
                areEquals = value1.Equals(value2);
            }
            else
            {
                areEquals = String.IsNullOrEmpty(value2);
            }

            return (areEquals);
        }

        #endregion Compare Methods

        #region Conversions properties

        /// <summary>
        /// Convert a value from a string.
        /// </summary>
        /// <param name="valueString">Value string to convert.</param>
        /// <returns>Value converted from the string.</returns>
        public override String ConvertValueFromString(String valueString)
        {
            // default value
            String convertedValue = valueString;

            // Text passes through unchanged, including null and empty.
            return (convertedValue);
        }

        /// <summary>
        /// Convert a value from an attribute value.
        /// </summary>
        /// <param name="attributeValue">Atribute value.</param>
        /// <returns>Value converted from the string.</returns>
        protected override String ConvertValueFromAttributeValue(Object attributeValue)
        {
            // default value
            String convertedValue = attributeValue.ToString();

            return (convertedValue);
        }

        /// <summary>
        /// Convert a value to an atribute value.
        /// </summary>
        /// <param name="value">Value of the data.</param>
        /// <returns>Attribute value converted from the data value.</returns>
        protected override object ConvertValueToAttributeValue(String value)
        {
            // default value
            object convertedValue = value;

            // The string is handed on as is, without any conversion.
            return (convertedValue);
        }

        #endregion Conversions properties

        #region Access Methods

        /// <summary>
        /// Get the value of the attribute.
        /// </summary>
        /// <param name="attribute">Attribute.</param>
        /// <returns>Value of the attribute.</returns>
        protected override object GetAttributeValue(IAttribute attribute)
        {
            // The method returns null when there is no services manager, when the service throws,
            // or when the service returns no result.
            object displayModeValue = null;

            IServicesManager servicesManager = this.Kernel.ServicesManager;

            if (servicesManager != null)
            {
                // build the parameters of the GetDisplayModeValueOfAttribute service
                object[] parameters = new object[]
                {
                    ParametersManager.Services.PMServicesType.GetDisplayModeValueOfAttribute,
                    attribute
                };

                object[] executionResult;
                
                // Any exception from the service is swallowed and treated as no result.
                try
                {
                    // execution of the service
                    executionResult = servicesManager.ExecuteInternalService(_ParametersManagerServicesServiceId, parameters);
                }
                catch (Exception)
                {
                    executionResult = null;
                }

                if (executionResult != null)
                {
                    // Only the first element of the result array is used as the display value.
                    if (executionResult.Length != 0)
                    {
                        // Get the display mode value
                        displayModeValue = executionResult[_GetDisplayModeValueOfAttributeResultValueIndex];
                    }
                }
            }

            return (displayModeValue);
        }

        /// <summary>
        /// Set the value of an attribute.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="attribute">Attribute.</param>
        /// <param name="value">Value.</param>
        protected override void SetAttributeValue(Object sender, IAttribute attribute, object value)
        {
            IServicesManager servicesManager = this.Kernel.ServicesManager;

            // value must not be null. ToString is called while building the parameters, outside
            // the try block.
            if (servicesManager != null)
            {
                // build the parameters of the UpdateValueByString service
                object[] parameters = new object[]
                {
                    ParametersManager.Services.PMServicesType.WriteEditModeValueToAttribute,
                    attribute,
                    value.ToString()
                };

                // Failures of the update service are ignored, so the caller gets no sign that the
                // write failed.
                try
                {
                    // execution of the service
                    servicesManager.ExecuteInternalService(_ParametersManagerServicesServiceId, parameters);
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion Access Methods

        #endregion Methods
    }
}
