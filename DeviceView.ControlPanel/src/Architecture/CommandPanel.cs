/*
 * Hosts the zone panels of a control panel and wires them to a CommandPanelManager. When the
 * layout is built or a reload is requested, it resolves the owning system device and registers two
 * panel-wide states. It then reads each sub-device's zone ids, fetches each zone panel, registers
 * the zone's states and commands with the manager, adds the zone to a table layout, and finally
 * starts the monitoring service. Unloading releases the manager and clears the table, which lets a
 * later load start over. The two panel-wide states drive NotifyStopAllCommandPanel, which disables
 * the whole panel and resets every zone while the device is unsynchronized or in local forcing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using GUILibraryInterfaces;
using GUILibraryInterfaces.FunctionalPanel;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using DeviceView.ControlPanel.Common;
using DeviceView.ControlPanel.BaseZone;
using ParametersManager.Valorizations.Attributes;

namespace DeviceView.ControlPanel.Architecture
{
    public class CommandPanel : FunctionalPanel
    {
        /// <summary>
        /// Cached delegates let AddToControls and RemoveControls re-post themselves to the UI
        /// thread through BeginInvoke.
        /// </summary>
        private delegate void AddToControlsDelegate(TableLayoutControlCollection controls, Control control);
        private delegate void RemoveControlsDelegate();

        private RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDevice;
        /// <summary>
        /// Zones added during loading; NotifyStopAllCommandPanel calls Initialize on each of them.
        /// </summary>
        private List<ZoneBase> zones = new List<ZoneBase>();

        private State isSynchronized;
        private State isInLocalForcing;
        private CommandPanelManager commandManager;

        private readonly AddToControlsDelegate addToControlsDelegate;
        private readonly RemoveControlsDelegate removeControlsDelegate;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		public CommandPanel()
		{
            ///////////////
            // DON'T TOUCH
            ///////////////

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Once the designed cells are full, each further zone makes the table add a column.
            this.tableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;

            this.addToControlsDelegate = new AddToControlsDelegate(AddToControls);
            this.removeControlsDelegate = new RemoveControlsDelegate(RemoveControls);
		}

        /// <summary>
        /// Set a property of a panel with a property model.
        /// </summary>
        /// <param name="propertyName">name of the property.</param>
        /// <param name="propertyValue">value of the property.</param>
        public override void SetPropertyValue(string propertyName,
                                              object propertyValue)
        {
            // Only the owner property is passed on to the base class; the reload request is
            // handled here, and any other name is dropped.
            if (propertyName.Equals("ARCHITECTURE_ELEMENT_OWNER"))
            {
                this.systemDevice = propertyValue as SystemDeviceBrick;
                base.SetPropertyValue(propertyName, propertyValue);
            }
            else if (propertyName.Equals("RELOAD_COMMANDPANEL"))
            {
                ReLoadCommandPanelZones();
            }
        }

        /// <summary>
        /// Build the layout of the panel.
        /// </summary>
        /// <param name="context">contexte gui id.</param>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            LoadCommandPanelZones();
	    }

        private void ReLoadCommandPanelZones()
        {
            UnloadCommandPanelZones();
            LoadCommandPanelZones();
        }

        public void LoadCommandPanelZones()
        {
            if (this.systemDevice == null)
            {
                // Falls back to the value stored by the base class, for example after
                // UnloadCommandPanelZones cleared the field during a reload. With no owner,
                // nothing is loaded and no service starts.
                this.systemDevice = this.GetPropertyValue("ARCHITECTURE_ELEMENT_OWNER") as SystemDeviceBrick;
                if (this.systemDevice == null) return;
            }

            // init command manager
            if (commandManager != null) return;

            commandManager = new CommandPanelManager(this.systemDevice);

            if ((this.systemDevice != null) && (this.systemDevice.SubDevices != null) && (this.systemDevice.SubDevices.Count >= 1))
            {
                // List of the Zone Ids to display
                commandManager.RegisterZoneIdStates(AddCommandPanelStates());

                //populate zoneIDs
                foreach (IDeviceBrick device in this.systemDevice.SubDevices.Values)
                {
                    // Returns an empty list when the device has no zone configuration.
                    List<string> listZoneId = commandManager.RetreiveDicoZoneIDControl(device.ExtraDataParametersManager);

                    if (listZoneId != null)
                    {
                        foreach (string zoneId in listZoneId)
                        {
                            if (zoneId != null)
                            {
                                // Ids that do not resolve to a ZoneBase panel are skipped without
                                // registering anything.
                                ZoneBase zone = this.GetPanel(zoneId) as ZoneBase;

                                //register states
                                if (zone != null)
                                {
                                    this.zones.Add(zone);

                                    List<State> states = zone.RegisterStates();

                                    if (states != null)
                                    {
                                        commandManager.RegisterZoneIdStates(states);
                                    }

                                    //register commmandes
                                    List<Command> commands = zone.RegisterCommands();

                                    if (commands != null)
                                    {
                                        commandManager.RegisterServiceIdCommands(commands);
                                    }

                                    // All registration happens before the service starts below, so
                                    // the polling lists are complete when the loop first runs.
                                    this.AddToControls(this.tableLayoutPanel.Controls, zone);

                                }
                            }
                        }
                    }
                }
            }
            // Runs even when there are no sub-devices, in which case the monitored lists are
            // empty.
            commandManager.LaunchMonitoreService();
        }

        private void UnloadCommandPanelZones()
        {
            if (commandManager != null)
            {
                // Stops the polling service before the panel is emptied, so no handler fires
                // during the teardown.
                commandManager.Release();
                this.commandManager = null;
                // Cleared so that the next load reads the owner again from the stored property
                // value.
                this.systemDevice = null;
                if (this.isSynchronized != null)
                {
                    this.isSynchronized.stateChanged -= NotifyStopAllCommandPanel;
                }
                RemoveControls();
            }
        }

        public override void Unload()
        {
            this.UnloadCommandPanelZones();
            base.Unload();
        }

        private void AddToControls(TableLayoutControlCollection controls, Control control)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the call and returns at once, so the zone appears later on
                // the UI thread, not before this method returns.
                this.BeginInvoke(this.addToControlsDelegate, controls, control);
            }
            else
            {
                controls.Add(control);
            }
        }

        private void RemoveControls()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(this.removeControlsDelegate);
            }
            else
            {
                this.tableLayoutPanel.Controls.Clear();
            }
        }

        private List<State> AddCommandPanelStates()
        {
            List<State> states = new List<State>();

            //Synchronized
            IAttribute ResourceSynchronized = (IAttribute)this.systemDevice.extraDataParametersManager.GetElement("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
            if (ResourceSynchronized != null)
            {
                string commandId = ResourceSynchronized.Parent.Id;
                this.isSynchronized = new State(commandId, ResourceSynchronized, "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value", null);
                
                // Both panel-wide states share one handler, which re-evaluates both of them
                // whichever one changed.
                this.isSynchronized.stateChanged += NotifyStopAllCommandPanel;
                states.Add(this.isSynchronized);
            }

            //In LocalForcing
            IAttribute ResourceLocalForcing = (IAttribute)this.systemDevice.extraDataParametersManager.GetElement("MDL#Environment|CFG#ATVCommandState|PRM#State_LocalForcingActive|ATB#command.state");
            if (ResourceLocalForcing != null)
            {
                string commandId = ResourceLocalForcing.Parent.Id;
                this.isInLocalForcing = new State(commandId, ResourceLocalForcing, "MDL#Environment|CFG#ATVCommandState|PRM#State_LocalForcingActive|ATB#command.state", null);
               
                this.isInLocalForcing.stateChanged += NotifyStopAllCommandPanel;
                states.Add(this.isInLocalForcing);
            }

            return states;
        }
       

        /// <summary>
        /// Raised by the monitor for either panel state. A state whose attribute is missing counts
        /// as neither unsynchronized nor in local forcing.
        /// </summary>
        public void NotifyStopAllCommandPanel(object sender)
        {
            // The warning dialog is shown on every call while local forcing reads "True",
            // including calls raised by a change of the synchronized state.
            if (isInLocalForcing != null && isInLocalForcing.value == Boolean.TrueString)
            {
                DisplaySafetyDialogBox displayDialog = new DisplaySafetyDialogBox();
                displayDialog.DisplayLocalForcingScreen(kernel);
            }
            // Either condition disables the panel and resets each zone through Initialize.
            // Example: synchronized "NO" with forcing "False" disables the panel; "YES" with
            // forcing "False" enables it unless the kernel's user level is ML9; any other
            // synchronized value leaves Enabled unchanged.
            if ((isSynchronized != null && isSynchronized.value == "NO") || (isInLocalForcing != null && isInLocalForcing.value == Boolean.TrueString))
            {
                this.Enabled = false;
                foreach (ZoneBase baseZone in zones)
                {
                    baseZone.Initialize();
                }
            }
            else
            {
                
                if ( isSynchronized != null && isSynchronized.value == "YES" && kernel.UserLevel != KernelInterfaces.Architecture.UserLevel.ML9)
                {
                  this.Enabled = true;  
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandPanel));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // CommandPanel
            // 
            resources.ApplyResources(this, "$this");
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "CommandPanel";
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
