/*
 * Writes every parameter of each model's ModbusSL_DownloadDevice group, nested subgroups included,
 * to the device, and reports progress as XML events. DoExecute reads the transfer configuration
 * and opens one connection. It walks the groups through LaunchDownload and DownloadOneParameter,
 * then disconnects and returns a one-element array holding a bool. The progress document built in
 * the constructor must exist before NotifyProgress runs, because NotifyProgress only rewrites its
 * two attributes.
 */
#region Using directives
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    using System.Xml;

    using ArchitectureLayer.Services;

    using RENLAVO.DefaultServicesModbus.Common;

    using RENLAVO.ProtMgr.Architecture;

    using RENLAVO.SysDev.Architecture;

    using ParametersManager.Architecture;
	using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Parameters;
	using ParametersManager.Valorizations.Groups;
	using ParametersManager.Valorizations.Attributes;
	using ArchitectureLayer.Architecture.Attributes;
#endregion

namespace TeSysUDeviceServices.Download
{
    /// <summary>
    /// Define the class to download device.
    /// </summary>
    [DefaultServiceAttribute(true)]
    public class DownloadDevice : CommonSyncMBService
    {
        #region CONSTANT FIELDS
        /// <summary>
        /// The DownloadDevice service name.
        /// </summary>
        private const string DOWNLOAD_DEVICE_SERVICE_ID = "DownloadDevice";
        const string TITLE_ATTRIBUTE_NAME = "title";
        const string PERCENT_ATTRIBUTE_NAME = "percent";
        const int TIME_OUT = 30000;
        const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        private const string ON_PROGRESS = "OnProgress";
        /// <summary>
        /// Static, so every instance shares one title, and each new instance's constructor
        /// overwrites it with the resource string for the current UI culture.
        /// </summary>
        protected static string progressTitle;
		#endregion

		#region PRIVATE FIELDS

        private XmlElement onProgressElement;
        private XmlDocument progressDocument;
        /// <summary>
        /// Counts parameters across all groups and subgroups and is passed to NotifyProgress as the
        /// current position; only the constructor sets it to zero.
        /// </summary>
        private ushort i;

		/// <summary>
		/// Component owner instance.
		/// </summary>
		IDeviceBrick deviceBrick;
			
 		readonly IDeviceBrick deviceToDownload;



        string connectionId;

        readonly IProtocolsManagerPort protocolsManager;
		#endregion

		#region SYNCHRONIZATION LOCK
		/// <summary>
		/// Synchronisation lock.
		/// </summary>
		private static object  syncRoot= new object();
		#endregion
		
		#region CONSTRUCTORS
		/// <summary>
		/// Initializes a new instance of the <see cref="DownloadDevice"/> class.
		/// </summary>
		/// <param name="serviceOwner">The optional service owner.</param>
		public DownloadDevice(IDeviceBrick serviceOwner)
			: base(DOWNLOAD_DEVICE_SERVICE_ID, (IServiceOwner)serviceOwner)
		{

            this.deviceBrick=serviceOwner;

            deviceToDownload = serviceOwner;
			
 			//Get the device bus node
			this.protocolsManager = this.deviceToDownload.ProtocolsManager;

            // Builds the OnProgress element with empty title and percent attributes for
            // NotifyProgress to fill; without it NotifyProgress would hit a null element.
            CreateProgress();

            this.i = 0;

            progressTitle = TeSysUResources.Properties.Resources.ResourceManager.GetString("PROGRESS_TRANSFPC2D", Thread.CurrentThread.CurrentUICulture);


		}
		#endregion

		
		#region METHODS

		/// <summary>
		/// Does The service execution.
		/// </summary>
		/// <param name="arguments">The service arguments.</param>
		/// <returns>The service output.</returns>
		protected override object [] DoExecute(params object[] arguments)
		{
            this.ReadTransferConfig(this.kernel);
            // Reported as false when no connection is made.
            bool bDownload = true;

            this.Connect();

            if (this.connectionId != null)
            {
                IParametersManagerPort parametersManager = this.deviceToDownload.ParametersManager;

                IList<ParametersManager.Valorizations.Model.IModel> models = parametersManager.GetModels();

                foreach (ParametersManager.Valorizations.Model.IModel model in models)
                {
                    IGroup groupDownload = model.GetGroup("ModbusSL_DownloadDevice");
                    if (groupDownload != null)
                    {
                        bool bCurrentDownload = this.LaunchDownload(groupDownload);

                        // The first failing group ends the run: the connection is closed and false
                        // is returned, so groups of later models are not written.
                        if (!bCurrentDownload)
                        {
                            Disconnect();
                            return new object[1] { false };
                        }
                        bDownload &= bCurrentDownload;
                    }
                }

                Disconnect();
            }
            // True only when a connection was made and every group succeeded; with a connection
            // but no matching group in any model, the result is still true.
            return new object[1] { bDownload && this.connectionId != null };
		}
		/// <summary>
		/// Connects to the device.
		/// </summary>
		void Connect()
		{
			object[] results = null;
			string physicalProtocol = this.protocolsManager.GetWorkingPhysicalProtocol();
		
			// On Modbus serial line the slave address comes from the first item of the user
			// connection info; every other working protocol connects to the fixed address 248.
			if(physicalProtocol == MODBUS_SL_ID)
			{
				object[] dataCnx =this.protocolsManager.GetUserConnectionInfoAsObjects();
				results = this.protocolsManager.Connect((byte)dataCnx[0], TIME_OUT);
			}
			else
			{
                   
                 results = this.protocolsManager.Connect((byte)248, TIME_OUT);
			}
			
			if (results != null && results.Length > 0)
			{
				this.connectionId = (string)results[0];
			}
			else
			{
				this.connectionId = null;
			}
		}
		
		/// <summary>
		/// Disconnects from the device.
		/// </summary>
		void Disconnect()
		{
			// syncRoot is static, so disconnects from all instances are serialized. connectionId
			// is not cleared here, which lets DoExecute's final check still see that a connection
			// was made.
			lock (syncRoot)
			{
				if (this.connectionId != null && !String.IsNullOrEmpty(this.connectionId))
				{
					this.protocolsManager.Disconnect(this.connectionId, TIME_OUT);
				}
			}
		}

        /// <summary>
        /// Launches the download.
        /// </summary>
        /// <param name="rootGroup">The root group.</param>
        /// <returns></returns>
		bool LaunchDownload(IGroup rootGroup)
		{
			bool bDownload = true;
			
			foreach (IParameter child in rootGroup.GetParameters())
			{	
                // A protocol timeout stops this group before its next write and returns false,
                // which makes DoExecute abandon the whole download.
                if (this.protocolsManager.IsInTimeout())
                {
                    return false;
                }
				// The non-short-circuit &= still calls DownloadOneParameter after an earlier
				// failure, so the rest of the group keeps being written and only the result
				// records the failure.
				bDownload &= DownloadOneParameter(child);
                // i++ passes the count before incrementing, while total is only this group's size.
                // For example, a first group of 4 reports 0, 25, 50 and 75 percent. A following
                // subgroup of 3 starts at i = 4 and so reports 100 throughout.
                NotifyProgress(progressTitle, (uint)rootGroup.GetParameters().Count, i++);
			}
			foreach(IGroup subGroup in rootGroup.GetSubgroups())
			{
				bDownload &= LaunchDownload(subGroup);
			}
			// Failed writes collected in bDownload stop the download.
			return bDownload;
			
		}

        /// <summary>
        /// Downloads the one parameter.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns></returns>
		bool DownloadOneParameter(IParameter param)
		{
			bool bDownload = false;
            IAttribute mbAdressAtt = param.GetAttribute("mbAddress");
			string address = mbAdressAtt.AsString();
			// mbAddress must be a decimal string in 0..65535, or ushort.Parse throws before the
			// protocol is locked.
			ushort addressNum = ushort.Parse(address,CultureInfo.InvariantCulture);
			
			IAttribute value = param.GetAttribute("Value");

			int val = int.Parse(value.AsObject().ToString(), CultureInfo.InvariantCulture);
			
					
			//Lock protocol
			if (this.protocolsManager.LockProtocol())
            {
				try
				{
					bDownload = this.WriteOneAttribute(protocolsManager, value, addressNum, connectionId);
				}
				finally
				{
					//Unlock protocol
					this.protocolsManager.ReleaseProtocolLock();
				}
            }
			return bDownload;
		}

        /// <summary>
        /// Notifies the progress.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="total">The total.</param>
        /// <param name="current">The current.</param>
        protected void NotifyProgress(string title, uint total, uint current)
        {
            ushort percent = 0;
            // Positions at or past total give 100, which also avoids dividing by zero when total
            // is 0. For example, current 3 and total 8 give 300 / 8 = 37 by integer division.
            if (current >= total)
            {
                percent = 100;
            }
            else
            {
                percent = (ushort)((current * 100) / total);
            }

            this.onProgressElement.Attributes[TITLE_ATTRIBUTE_NAME].Value = title;
            this.onProgressElement.Attributes[PERCENT_ATTRIBUTE_NAME].Value = percent.ToString(CultureInfo.InvariantCulture);
            // The same document is updated in place, and its whole XML text is sent with the
            // OnProgress event, carrying only the latest title and percent.
            this.kernel.ServicesManager.NotifyEvent(ON_PROGRESS, this.progressDocument.InnerXml);
        }

        /// <summary>
        /// Creates the progress.
        /// </summary>
        protected void CreateProgress()
        {
            this.progressDocument = new XmlDocument();
            this.onProgressElement = this.progressDocument.CreateElement(ON_PROGRESS);
            this.progressDocument.AppendChild(this.onProgressElement);
            XmlAttribute attTitle = this.progressDocument.CreateAttribute(TITLE_ATTRIBUTE_NAME);
            this.onProgressElement.Attributes.Append(attTitle);
            XmlAttribute attPercent = this.progressDocument.CreateAttribute(PERCENT_ATTRIBUTE_NAME);
            this.onProgressElement.Attributes.Append(attPercent);

        }



		#endregion
    }
}
