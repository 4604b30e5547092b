using System;
using ParametersManager.Valorizations.Model;
using System.Windows.Forms;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using ParametersManager.Valorizations;
using GUIDeviceLibrary.TopologyPanel.TopologyControl;
#if UseNLog
    using NLog;
#endif

namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    public enum EditControlType
    {
        ComboBox,
        TextBox,
        CheckBox,
        Label
    }



    /// <summary>
    /// Enumertation which indicates whether Topology editor is for creation or for modification of device in topology panel.
    /// </summary>
    public enum TopologyEditionMode
    {
        /// <summary>
        /// Topology is for creation of device in topology panel.
        /// </summary>
        Creation,
        /// <summary>
        /// Topology is for modification of device in topology panel.
        /// </summary>
        Modification,
        /// <summary>
        /// Topology of a device that is configured.
        /// </summary>
        Configuration,
        /// <summary>
        /// Topology of a device that is preconfigured, before it is configured.
        /// </summary>
        PreConfiguration
    }
}

namespace GUIDeviceLibrary.TopologyPanel
{

    /// <summary>
    /// Event is invoked when topology can be applyed or not
    /// </summary>
    /// <param name="TopologyCanBeApplyed"></param>
    public delegate void TopologyControlAsChangedHandler(bool TopologyCanBeApplyed);
}

namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{

    /// <summary>
    /// Event is invoked when main device id parameter value is changed.
    /// </summary>
    public delegate void MainDeviceParameterValueChangedHandler();
}

namespace GUIDeviceLibrary.TopologyPanel
{

    /// <summary>
    /// Interface for topology editor. 
    /// </summary>
    public interface ITopologyControl
    {      

        
        /// <summary>
        /// Sets topology of device in topology panel to creation or modification mode.
        /// </summary>
        /// <param name="edtionMode"></param>
        void SetTopologyMode(TopologyEditionMode edtionMode);


        
        /// <summary>
        ///  Gets or sets the device settings collection.
        /// </summary>
        [Browsable(true)]
        [Category("ToplogySettings")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        DeviceSettingsCollection DeviceSettingsCollection
        {
            get;
            set;
        }



        /// <summary>
        /// Links or unlinks topology editor to panel where device is added.
        /// </summary>
        /// <param name="link"></param>
        /// <param name="topologyPanel"></param>
        void LinkTopologyInterface(bool link, TopologyPanel topologyPanel);



        /// <summary>
        /// Re initialize topology. 
        /// </summary>
        void ReInitialize();



        /// <summary>
        /// When this event is invoked it indicates whether created or changed topology can be applyed. 
        /// </summary>
        event TopologyControlAsChangedHandler topologyAsChangedHandler;

    }


    /// <summary>
    /// Delegate for invoking whwn there is data changed on Topology panel and it is to applay .
    /// </summary>
    /// <param name="topologyCanBeApplyed"></param>
    public delegate void TopologyDataChangedDelegate(bool topologyCanBeApplyed);


    public interface ITopologyPanel
    {

        /// <summary>
        /// Applies topology and reloads attributes if new device property is changed.
        /// </summary>
        /// <param name="sender">Topology editor.</param>
        void ApplyTopology(object sender);

        /// <summary>
        /// Enables or disables the OK button of the panel.
        /// </summary>
        void SetOKButtonState(bool state);


        
        /// <summary>
        /// Event is invoked when data in topology editor is changed.
        /// </summary>
        event TopologyDataChangedDelegate TopologyDataChanged;
        
    }
}
