/*
 * Implements a value command for unsigned 16-bit integers on top of ValueCommandBase<UInt16>. It
 * supplies the UInt16 interface component, the graphical interface and the text/value conversions.
 * The component is created in the constructor and shared with the base class through
 * GetValueCommandInterfaceComponent. Initialize runs the base configuration first, then registers
 * that component with InternalSenderTool and sets the title picture to manual and visible. Invalid
 * text becomes a fatal error notification when Tool is set, and an exception otherwise.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;
using DeviceView.CommandPanel.Commands.Generic.Value;
using DeviceView.CommandPanel.Commands.Generic.Value.GraphicalInterface;

namespace DeviceView.CommandPanel.Commands.Standard.Value {
    public class ValueCommandUnsignedShortInteger : ValueCommandBase<UInt16> {
        // Function names
        private const string _FunctionNameGetValueFromStringValue = "GetValueFromStringValue";
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        // Error messages
        private const string _ErrorMsgCanNotGetValueFromStringValue = "{0}-{1} : can not get value of type \"{2}\" from string value \"{3}\".";
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        // Path constants
        protected const string _ValueCommandStandardConfigurationXsdPath =
            @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Standard\Value\ValueCommandStandardConfigurationSchema.xsd";

        // XML nodes names
        private const string _RootXmlNodeName = "ValueCommandStandardConfiguration";

        /// <summary>
        /// Created in the constructor and returned by both ValueCommandInterfaceComponent and
        /// GetValueCommandInterfaceComponent, so the base class and Initialize share one instance.
        /// </summary>
        private CommandValueUnsignedShortIntegerInterfaceComponentDefault valueInterfaceComponent;

        #region interface members
        public ValueCommandUnsignedShortInteger(string commandId, IKernel kernel)
            : base(commandId, kernel) {
            // Initialize interface components (must be done before initialization of ValueCommandBase base class)
            valueInterfaceComponent = new CommandValueUnsignedShortIntegerInterfaceComponentDefault(kernel);

            // Must be set in constructor to be taken into account
            this.ConfigurationRootNodeName = _RootXmlNodeName;

            // Set right after the component is created, because it needs the instance to exist.
            valueInterfaceComponent.UpdateValueFromNoAttributeAllowed = false;
        }
        #endregion

        protected CommandValueUnsignedShortIntegerInterfaceComponentDefault ValueCommandInterfaceComponent {
            get {
                return valueInterfaceComponent;
            }
        }

        protected override CommandValueInterfaceComponentBase<UInt16> GetValueCommandInterfaceComponent() {
            return this.ValueCommandInterfaceComponent;
        }

        /// <summary>
        /// Accepts only values from 0 to 65535. "65535" is valid, while "65536", "-1", empty or
        /// null are not. This overload uses the current culture, whereas GetValueFromStringValue
        /// uses the invariant culture.
        /// </summary>
        protected override bool StringValueIsValid(string textValue) {
            UInt16 result = 0;
            return UInt16.TryParse(textValue, out result);
        }

        /// <summary>
        /// Returns 0 whenever conversion fails without throwing. "1234" gives 1234. "x" raises
        /// FormatException, while "70000" and "-1" raise OverflowException because they fall
        /// outside 0..65535. With Tool, either error becomes a fatal notification and 0 is
        /// returned; without Tool it is rethrown.
        /// </summary>
        protected override UInt16 GetValueFromStringValue(string textValue) {
            UInt16 returnedValue = 0;

            if(!string.IsNullOrEmpty(textValue)) {
                try {
                    returnedValue = UInt16.Parse(textValue, CultureInfo.InvariantCulture);
                }
                catch(FormatException e) {
                    Debug.Fail(
                        String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueFromStringValue, this.GetType().FullName,
                            _FunctionNameGetValueFromStringValue, typeof(UInt16).FullName, textValue)
                    );
                    if(null != this.Tool) {
                        this.Tool.Kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.fatalerror, e.Message);
                    }
                    else {
                        // Without Tool, the parse exception reaches the caller. Rethrowing by
                        // variable makes its stack trace start here.
                        throw e;
                    }
                }
                catch(OverflowException e) {
                    Debug.Fail(
                        String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueFromStringValue, this.GetType().FullName,
                            _FunctionNameGetValueFromStringValue, typeof(UInt16).FullName, textValue)
                    );
                    if(null != this.Tool) {
                        this.Tool.Kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.fatalerror, e.Message);
                    }
                    else {
                        // Same handling as the format case: rethrown to the caller when there is
                        // no Tool.
                        throw e;
                    }
                }
            }
            else {
                // Null or empty text never throws, even without Tool. It is reported, notified as
                // a fatal error when Tool is set, and yields 0.
                string errorMessage =
                    String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueFromStringValue, this.GetType().FullName,
                        _FunctionNameGetValueFromStringValue, typeof(UInt16).FullName, textValue);

                Debug.Fail(errorMessage);
                if(null != this.Tool) {
                    this.Tool.Kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.fatalerror, errorMessage);
                }
            }

            return returnedValue;
        }

        /// <summary>
        /// Inverse of GetValueFromStringValue with the invariant culture. For example, 65535
        /// becomes "65535", which parses back unchanged.
        /// </summary>
        protected override string GetStringValueFromValue(UInt16 value) {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Resolved through Tool. Without Tool it raises a debug failure and returns null.
        /// </summary>
        protected override string ConfigurationXsdFilePath {
            get {
                string configurationXsdFilePath = null;

                if(null != this.Tool) {
                    configurationXsdFilePath = this.Tool.GetFullAbsoluteDataPath(null, _ValueCommandStandardConfigurationXsdPath);
                }
                else {
                    Debug.Fail(
                        String.Format(CultureInfo.InvariantCulture, _ErrorMsgNoTool, this.GetType().FullName, _FunctionNameConfigurationXsdFilePath)
                    );
                }

                return configurationXsdFilePath;
            }
        }

        protected override ICommandBaseGraphicalInterface CreateGraphicalInterface() {
            return new ValueCommandUnsignedShortIntegerDefaultGraphicalInterface();
        }

        /// <summary>
        /// The component is registered only after base.Initialize has applied the configuration.
        /// The title picture is then left to manual update and made visible.
        /// </summary>
        public override void Initialize() {
            // The 'Initialize' fonction must be called first because it updates the command interface with configuration options
            // and these options must override the default ones.
            base.Initialize();

            // Register value interface component to the sender tool
            this.InternalSenderTool.RegisterInternalSender(this.ValueCommandInterfaceComponent);

            // Set default titlePicture
            if(null != GraphicalInterface) {
                GraphicalInterface.TitlePictureAutoUpdate = false;
                GraphicalInterface.TitlePictureVisible = true;
            }
        }
    }
}
