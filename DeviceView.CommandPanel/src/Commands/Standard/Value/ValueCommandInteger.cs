/*
 * Implements a value command for 32-bit signed integers on top of ValueCommandBase<Int32>. It
 * supplies the Int32 interface component, the graphical interface and the text/value conversions.
 * The component is created in the constructor, so the base class and this class share one
 * instance. Initialize runs the base configuration first, then registers that component with
 * InternalSenderTool and takes over the title picture. Text is parsed with the invariant culture.
 * Parse failures become fatal error notifications through the kernel services when Tool is set,
 * and are rethrown otherwise.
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
    public class ValueCommandInteger : ValueCommandBase<Int32> {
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
        /// GetValueCommandInterfaceComponent, so the base class and Initialize work on the same
        /// object.
        /// </summary>
        private CommandValueIntegerInterfaceComponentDefault valueInterfaceComponent;

        #region interface members
        public ValueCommandInteger(string commandId, IKernel kernel)
            : base(commandId, kernel) {
            // Initialize interface components (must be done before initialization of ValueCommandBase base class)
            valueInterfaceComponent = new CommandValueIntegerInterfaceComponentDefault(kernel);

            // Must be set in constructor to be taken into account
            this.ConfigurationRootNodeName = _RootXmlNodeName;

            // Can only be set once the component exists, which is why it follows the creation line
            // above.
            valueInterfaceComponent.UpdateValueFromNoAttributeAllowed = false;
        }
        #endregion

        protected CommandValueIntegerInterfaceComponentDefault ValueCommandInterfaceComponent {
            get {
                return valueInterfaceComponent;
            }
        }

        protected override CommandValueInterfaceComponentBase<Int32> GetValueCommandInterfaceComponent() {
            return this.ValueCommandInterfaceComponent;
        }

        /// <summary>
        /// Returns false for null, empty, non-numeric or out-of-range text; for example
        /// "2147483648" fails. This overload uses the current culture, whereas
        /// GetValueFromStringValue parses with the invariant culture.
        /// </summary>
        protected override bool StringValueIsValid(string textValue) {
            Int32 result = 0;
            return Int32.TryParse(textValue, out result);
        }

        /// <summary>
        /// Returns 0 whenever conversion fails without throwing. For example, "42" gives 42, and "
        /// 42 " also gives 42 because surrounding whitespace is accepted. "abc" (format) or
        /// "3000000000" (overflow) give 0 after a fatal error notification when Tool is set, and
        /// are rethrown when it is not.
        /// </summary>
        protected override Int32 GetValueFromStringValue(string textValue) {
            Int32 returnedValue = 0;

            if(!string.IsNullOrEmpty(textValue)) {
                try {
                    returnedValue = Int32.Parse(textValue, CultureInfo.InvariantCulture);
                }
                catch(FormatException e) {
                    Debug.Fail(
                        String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueFromStringValue, this.GetType().FullName,
                            _FunctionNameGetValueFromStringValue, typeof(Int32).FullName, textValue)
                    );
                    if(null != this.Tool) {
                        this.Tool.Kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.fatalerror, e.Message);
                    }
                    else {
                        // Without Tool, the exception propagates to the caller. Rethrowing by
                        // variable makes its stack trace start at this line.
                        throw e;
                    }
                }
                catch(OverflowException e) {
                    Debug.Fail(
                        String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueFromStringValue, this.GetType().FullName,
                            _FunctionNameGetValueFromStringValue, typeof(Int32).FullName, textValue)
                    );
                    if(null != this.Tool) {
                        this.Tool.Kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.fatalerror, e.Message);
                    }
                    else {
                        throw e;
                    }
                }
            }
            else {
                // Null or empty text never throws, even without Tool. It is reported, notified as
                // a fatal error when Tool is set, and yields 0.
                string errorMessage =
                    String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueFromStringValue, this.GetType().FullName,
                        _FunctionNameGetValueFromStringValue, typeof(Int32).FullName, textValue);

                Debug.Fail(errorMessage);
                if(null != this.Tool) {
                    this.Tool.Kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.fatalerror, errorMessage);
                }
            }

            return returnedValue;
        }

        /// <summary>
        /// Inverse of GetValueFromStringValue with the same invariant culture, so -5 becomes "-5"
        /// and parses back to -5.
        /// </summary>
        protected override string GetStringValueFromValue(Int32 value) {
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
            return new ValueCommandIntegerDefaultGraphicalInterface();
        }

        /// <summary>
        /// Registration follows base.Initialize, so the component is handed to InternalSenderTool
        /// only after the configuration has been applied. The title picture is then set to manual
        /// update and made visible.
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
