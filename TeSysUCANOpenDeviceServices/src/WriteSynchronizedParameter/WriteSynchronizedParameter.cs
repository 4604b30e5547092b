using System;
using System.Collections.Generic;

using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using RENLAVO.SysDev.Architecture;
using RENLAVO.ProtMgr.Architecture;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

using TeSysUCANOpenDeviceServices.Common;
using TeSysUCANOpenDeviceServices.Properties;
using TeSysUUtilities;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Groups;


namespace TeSysUCANOpenDeviceServices.WriteSynchronizedParameter
{
    /// <summary>
    /// Writes one parameter to the device. A sub-element id is mapped back to its parent register
    /// in the download group.
    /// </summary>
    class WriteSynchronizedParameter : SynchronousService
    {
        private const string SERVICE_ID = "WriteSynchronizedParameter";
        private const string REGACCESS_ATT = "RegAccess";

        /// <summary>
        /// the communication tools used to access the products
        /// </summary>
        protected readonly ServicesTools communicationTools;
        /// <summary>
        /// Dictionary that will contains the id of the Parameters that we can up/download with document id
        /// </summary>
        private Dictionary<string, IParameter> toUploadDownload; 
        /// <summary>
        /// The device brick
        /// </summary>
        private readonly DeviceBrick device;
        /// <summary>
        /// the protocol manager us to open/close communication port
        /// </summary>
        private IProtocolsManagerPort protocolManager;

        public WriteSynchronizedParameter(DeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            // Keyed by parameter id. Dictionary.Add throws if the same id appears twice across
            // models or subgroups.
            toUploadDownload = new Dictionary<string,IParameter>();

            device = serviceOwner;
            IList<IModel> models = device.ParametersManager.GetModels();
            IGroup group;
            foreach (IModel model in models)
            {
                group = model.GetGroup("ModbusSL_DownloadDevice");
                if (group != null)
                {
                    foreach (IParameter parameter in group.GetParameters())
                    {
                        toUploadDownload.Add(parameter.Id, parameter);
                    }
                    // Only one level of subgroups is indexed. Parameters nested deeper are not
                    // found by the prefix lookup.
                    foreach(IGroup g in group.GetSubgroups())
                    {
                        foreach (IParameter parameter in g.GetParameters())
                        {
                            toUploadDownload.Add(parameter.Id, parameter);
                        }
                    }
                }
            }

            protocolManager = device.ProtocolsManager;
            communicationTools = new ServicesTools(device);
        }

        /// <summary>
        /// Process the writing of the parameter register
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // arguments[0] must be an IParameter. Anything else throws InvalidCastException here.
            IParameter param = (IParameter)arguments[0];
            bool bRes = false;
            string[] strs;
            // An id such as "X.Y" is resolved to the parameter "X" in the download group. The
            // whole register of "X" is then written instead of the element.
            if (param.Id.Contains("."))
            {
                strs = param.Id.Split('.');
                if (toUploadDownload.ContainsKey(strs[0]))
                {
                    param = (IParameter)toUploadDownload[strs[0]];
                }
                else
                {
                    // An unknown prefix returns false without opening a connection.
                    return new object[1] { bRes };
                }
            }

            // The connection is opened and closed around this single write.
            if (communicationTools.Connect())
            {
                try
                {
                    if (CanWriteParam(param.GetAttribute(REGACCESS_ATT)))
                    {
                        bRes = communicationTools.DownloadOneParameter(param);
                    }
                }
                finally
                {
                    communicationTools.Disconnect();
                }
            }

            return new object[1] { bRes };
        }

        /// <summary>
        /// Focus on the consistency of valid values that can be set to RegAccess
        /// Even if parameter has R/W or deals with constant hw values, RegAccess can be turned to R/W
        /// In which case, print a warning
        /// </summary>
        /// <param name="regAccessAtt"></param>
        /// <returns></returns>
        private bool CanWriteParam(IExtendedAttribute regAccessAtt)
        {
            bool bRes = true;
            // A parameter with no RegAccess attribute is treated as writable.
            if (regAccessAtt != null)
            {
                switch (regAccessAtt.AsDisplayedValue())
                {
                    case "R/Wconf":
                        bRes = true;
                        break;
                    case "R/Wnof":
                        bRes = true;
                        break;
                    case "R/Woff":
                        bRes = true;
                        break;
                    default:
                        bRes = false;
                        break;
                }
            }
            return bRes;
        }

    }
}
