/*
 * Writes one parameter's value to the device over a Modbus serial-line connection that is opened
 * and closed for each call. The constructor indexes the parameters of every model's
 * ModbusSL_DownloadDevice group by Id. DoExecute uses that index to replace a dotted sub-parameter
 * with its parent, then connects and checks the RegAccess attribute. It writes Value at mbAddress
 * under the protocol lock, disconnects, and returns a one-element array holding whether the write
 * succeeded.
 */
#region Using directives
    using System;
    using System.Collections.Generic;


    using RENLAVO.DefaultServicesModbus.Common;

    using RENLAVO.ProtMgr.Architecture;

    using RENLAVO.SysDev.Architecture;

    using ArchitectureLayer.Services;

    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Parameters;
    using ParametersManager.Valorizations.Groups;
    using System.Globalization;

    using ArchitectureLayer.Architecture.Attributes;
#endregion

namespace TeSysUDeviceServices.WriteSynchronizedParameter
{
    /// <summary>
    /// Define a class describing the WriteSynchronizedParameter service.
    /// </summary>
    /// 
    [DefaultServiceAttribute(true)]

    public class WriteSynchronizedParameter : CommonSyncMBService
    {
        #region CONSTANT FIELDS
        /// <summary>
        /// The WriteSynchronizedParameter service name.
        /// </summary>
        const string SERVICE_ID = "WriteSynchronizedParameter";
        const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";

        const int TIME_OUT = 30000;

        const string MODBUS_ADRESS = "mbAddress";
        const string REGACCESS_ATT = "RegAccess";
        #endregion


        #region PRIVATE FIELDS
        /// <summary>
        /// Component owner instance.
        /// </summary>
        IDeviceBrick device;

        IProtocolsManagerPort protocolManager;

        Dictionary<string, IParameter> toUploadDownload;

        string connectionId;
        #endregion

        #region SYNCHRONIZATION LOCK
        /// <summary>
        /// Synchronisation lock.
        /// </summary>
        private static object syncRoot = new object();
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Initializes a new instance of the <see cref="WriteSynchronizedParameter"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner component.</param>
        /// 
        public WriteSynchronizedParameter(IDeviceBrick serviceOwner ) : base(SERVICE_ID, (IServiceOwner)serviceOwner)
        {
            toUploadDownload = new Dictionary<string, IParameter>();

            device = serviceOwner;

            //Get the current model.
            IList<ParametersManager.Valorizations.Model.IModel> models = device.ParametersManager.GetModels();
			
			IGroup group;
 			foreach(ParametersManager.Valorizations.Model.IModel model in models)
 			{
				group = model.GetGroup("ModbusSL_DownloadDevice");
				if(group != null)
				{
					foreach(IParameter param in group.GetParameters())
		       		{
		            	// Dictionary.Add throws ArgumentException if two parameters in these
		            	// groups share an Id, so Ids must be unique across all models.
		            	toUploadDownload.Add(param.Id, param);
		       		}
				}
		    }
            // The protocols manager is read from the owner once and reused by every later Connect,
            // write and Disconnect.
            protocolManager= device.ProtocolsManager;            
        }
        #endregion

        #region METHODS

        /// <summary>
        /// Executes this service with the given arguments.
        /// </summary>
        /// <param name="arguments">The service arguments.</param>
        /// <returns>The service output.</returns>
        ///
        protected override object[] DoExecute(params object[] arguments)
        {

            // syncRoot is static, so calls from every instance run one at a time. Disconnect locks
            // it again, which works because Monitor locks are reentrant on the same thread.
            lock (syncRoot)
            {
                IParameter param = (IParameter)arguments[0];
                bool bSend=false;

                // A dotted Id such as P1.3 is replaced by its indexed parent P1. A parent that is
                // not indexed returns false without connecting, while Ids without a dot are used
                // as given.
                if (param.Id.Contains(".")) // Id sub parameter
                {
                    string[] paramId = param.Id.Split('.');

                    if (toUploadDownload.ContainsKey(paramId[0]))
                    {
                        param = toUploadDownload[paramId[0]];
                    }
                    else
                    {
                        return new object[1] { bSend };
                    }
                }
                this.ReadTransferConfig(this.kernel);

                this.Connect();

                // connectionId is null whenever the working protocol is not Modbus serial line or
                // Connect returned nothing; false is then returned without a write.
                if (connectionId != null)
                {
                    try
                    {
                        // A refused RegAccess leaves bSend false but still passes through the
                        // finally, so the connection opened above is closed on every path.
                        if (CanWriteParam(param.GetAttribute(REGACCESS_ATT)))
                        {
                            IAttribute mbAdressAtt = param.GetAttribute(MODBUS_ADRESS);
                            string address = mbAdressAtt.AsString();
                            // mbAddress must be a decimal string within 0..65535, or Parse throws;
                            // the finally below still disconnects.
                            ushort addressNum = ushort.Parse(address, CultureInfo.InvariantCulture);

                            IAttribute value = param.GetAttribute("Value");

                        

                            // If the protocol lock is not obtained, nothing is written. Once it is
                            // obtained, the inner finally releases it before the outer finally
                            // disconnects.
                            if (protocolManager.LockProtocol())
                            {
                                try
                                {
                                    bSend = this.WriteOneAttribute(protocolManager, value, addressNum, connectionId);
                                }
                                finally
                                {
                                    protocolManager.ReleaseProtocolLock();
                                }
                            }
                        }
                    }
                    finally
                    {
                        Disconnect();
                    }

                }
                return new object[1] { bSend };
            }
        }
        void Connect()
        {
            object[] results = null;
            string physicalProtocol = this.protocolManager.GetWorkingPhysicalProtocol();

            // There is no fallback address here: any other physical protocol leaves results null,
            // so connectionId becomes null.
            if (physicalProtocol == MODBUS_SL_ID)
            {
                object[] dataCnx = this.protocolManager.GetUserConnectionInfoAsObjects();
                results = this.protocolManager.Connect((byte)dataCnx[0], TIME_OUT);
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

        void Disconnect()
        {
            lock (syncRoot)
            {
                if (this.connectionId != null && !String.IsNullOrEmpty(this.connectionId))
                {
                    this.protocolManager.Disconnect(this.connectionId, TIME_OUT);
                }
            }
            // Clearing the id after each disconnect keeps a closed connection from looking open
            // until the next Connect reassigns it.
            this.connectionId = null;
        }



        /// <summary>
        /// Returns true when the parameter has no RegAccess attribute or its displayed value is
        /// exactly R/Wconf, R/Wnof or R/Woff. Any other text, compared case-sensitively, forbids
        /// the write.
        /// </summary>
        bool CanWriteParam(IExtendedAttribute regAccessAtt)
        {
            bool ok = true;
            if (regAccessAtt != null)
            {
                switch (regAccessAtt.AsDisplayedValue())
                {
                    case "R/Wconf":
                        ok = true;
                        break;
                    case "R/Wnof":
                        ok = true;
                        break;
                    case "R/Woff":
                        ok = true;
                        break;
                    default:
                        ok = false;
                        break;
                }

            }

            return ok;

        }

        #endregion

    }

}
