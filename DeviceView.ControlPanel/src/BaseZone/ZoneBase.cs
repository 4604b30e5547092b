/*
 * Base for zone panels that the command panel loads by id. A subclass lists the states and
 * commands it needs. RetreiveStateFromPath and RetreiveCommandFromPath turn each path into a State
 * or Command keyed by the parent parameter id of its attribute, using the extra-data parameters
 * manager found when the kernel property is set. The command panel collects these through
 * RegisterStates and RegisterCommands, and it calls Initialize when it stops the whole panel. Two
 * flags decide Enabled, so that Enabled is true only while the zone is both enabled and allowed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

using GUILibraryInterfaces.FunctionalPanel;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

using ArchitectureLayer.Architecture;

using ArchitectureLayer.Services;

using RENLAVO.SysDev.Architecture;
using DeviceView.ControlPanel.Common;

namespace DeviceView.ControlPanel.BaseZone
{
    public abstract class ZoneBase : FunctionalPanel
    {
        private ParametersManagerBrick extraDataSystemDevice;
        private bool zoneAllowed = true;
        private bool zoneEnabled = false;

        protected abstract List<State> StatesPathToRegister();
        protected abstract List<Command> CommandsPathToRegister();


        public abstract void Initialize();

        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            if (propertyName == "KERNEL")
            {
                // The kernel property must be set before any path lookup, because this is where
                // the parameters manager used by every lookup below is found.
                string deviceExtraDataQualifiedParameterModelName = ((IKernel)propertyValue).DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
                this.extraDataSystemDevice = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(deviceExtraDataQualifiedParameterModelName);
            }
            base.SetPropertyValue(propertyName, propertyValue);
        }

        /// <summary>
        /// May return null; the command panel checks for that before registering.
        /// </summary>
        public List<State> RegisterStates()
        {
            return StatesPathToRegister();
        }

        public List<Command> RegisterCommands()
        {
            return CommandsPathToRegister();
        }

         protected State RetreiveStateFromPath(string statePath)
        {
           
            State state = null;
            // A path that does not resolve yields null, and the manager reads the Id of every
            // entry it is given, so null results must not reach the returned list.
            IAttribute attributeData = (IAttribute)(this.extraDataSystemDevice.GetElement(statePath));
            if (attributeData != null)
            {
                string commandId = attributeData.Parent.Id;
                state = new State(commandId, attributeData, statePath , null);
            }
            return state;
        }

        protected Command RetreiveCommandFromPath(string commanddPath)
        {
            Debug.Assert(this.extraDataSystemDevice != null);
            Command command = null;
            IAttribute attributeCommand = (IAttribute)(this.extraDataSystemDevice.GetElement(commanddPath));
            if (attributeCommand != null)
            {
                string commandId = attributeCommand.Parent.Id;
                command = new Command(commandId, attributeCommand, commanddPath, null);
            }
            return command;
        }

        protected bool WriteCommand_StateInExtraPM(string attributeToWritePath , object value)
        {
            Debug.Assert(this.extraDataSystemDevice != null);
            IAttribute attributeToWrite = (IAttribute)(this.extraDataSystemDevice.GetElement(attributeToWritePath));
            if (attributeToWrite != null)
            {
                // The value is converted with ToString, so a bool true is written as "True",
                // matching Boolean.TrueString; the method returns true even when the path is
                // missing.
                attributeToWrite.ChangeFromString(this, value.ToString());
            }
            return true;
        }

         protected void EnabledZone(bool activated)
        {
            if (this.InvokeRequired)
            {
                // Re-posts itself to the UI thread and returns at once; the flag changes only when
                // the queued call runs.
                this.BeginInvoke(new MethodInvoker(() => this.EnabledZone(activated)));
            }
            else
            {
                zoneEnabled = activated;
                // Example: with allowed false, EnabledZone(true) stores the flag but keeps Enabled
                // false; a later AllowedZone(true) then turns Enabled on.
                if (zoneAllowed)
                {
                    this.Enabled = activated;
                }
                else
                {
                    this.Enabled = false;
                }
            }
        }

        protected void AllowedZone(bool allowed)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => this.AllowedZone(allowed)));
            }
            else
            {
                zoneAllowed = allowed;
                if (zoneEnabled)
                {
                    this.Enabled = allowed;
                }
                else
                {
                    this.Enabled = false;
                }
            }
        }

         private void InitializeComponent()
         {
             System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZoneBase));
             this.SuspendLayout();
             // 
             // ZoneBase
             // 
             resources.ApplyResources(this, "$this");
             this.Name = "ZoneBase";
             this.PSBackColor.AttributeName = "";
             this.PSBackColor.AttributeType = "";
             this.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
             this.PSVisible.AttributeName = "";
             this.PSVisible.AttributeType = "";
             this.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
             this.PSWidgetIdentifer.AttributeName = "";
             this.PSWidgetIdentifer.AttributeType = "";
             this.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
             this.ResumeLayout(false);
         }
    }
}
