/*
 * Writes one parameter, given by the caller, from the model to the device on each execution. The
 * constructor indexes the parameters of the ModbusSL_DownloadDevice group and of its direct
 * subgroups by Id. DoExecute uses that index to map a structure member to its parent. For a
 * structure parameter, WriteStructParam uses it to find the numbered register parameters that make
 * up the structure. Every write runs between Connect and Disconnect of ServicesTools, and the
 * result comes back as a single boolean in the object array.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Model;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using TeSysTCANOpenDeviceServices.Common;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Attributes;

namespace TeSysTCANOpenDeviceServices.WriteSynchronizedParameter
{
    internal class WriteSynchronizedParameter : SynchronousService
    {
        private const string SERVICE_ID = "WriteSynchronizedParameter";

        protected readonly ServicesTools communicationTools;

        /// <summary>
        /// Keyed by parameter Id across all models; Dictionary.Add throws ArgumentException if two
        /// models or groups hold the same Id.
        /// </summary>
        private Dictionary<string, IParameter> toUploadDownload;

        private const string REGACCESS_ATT = "RegAccess"; 
        private const string STRUCT_NAME_ATTRIBUTE = "StructName";
        private const string STRUCT_SIZE_ATTRIBUTE = "RegSize";
        private  const string STRUCTPARAMSUFFIX ="_R";

        #region Constructors and instanciation
        readonly DeviceBrick device;
        IProtocolsManagerPort protocolManager;

        public WriteSynchronizedParameter(DeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            toUploadDownload = new Dictionary<string, IParameter>();
            device = serviceOwner;
            IGroup DownloadServiceParameterGroup;
            foreach (IModel model in device.ParametersManager.GetModels())
            {
                // Looking for the common synchronization group
                DownloadServiceParameterGroup = model.GetGroup("ModbusSL_DownloadDevice");
                if (DownloadServiceParameterGroup != null)
                {
                    // Add parameters belonging to groups directly in download group
                    foreach (IParameter param in DownloadServiceParameterGroup.GetParameters())
                    {
                        toUploadDownload.Add(param.Id, param);
                    }
                    // Manage only one level of subgroup
                    foreach (IGroup subGroup in DownloadServiceParameterGroup.GetSubgroups())
                    {
                        foreach (IParameter param in subGroup.GetParameters())
                        {
                            toUploadDownload.Add(param.Id, param);
                        }
                    }
                }
            }
            protocolManager = device.ProtocolsManager;
            // Initialization of communication tools
            communicationTools = new ServicesTools(device);
        }


        #endregion

        #region SynchronousService implementation

        /// <summary>
        /// arguments[0] must be the IParameter to write. The method returns false without
        /// connecting when a member's parent is not in the index, and returns false when Connect
        /// fails.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            IParameter param = (IParameter)arguments[0];
            bool success = false;
            // a member of a structure is written through its parent parameter
            if(param.Id.Contains("."))
            {
                // Everything before the first dot is the parent Id, so "0100.2" gives "0100".
                string structParamName = param.Id.Substring(0, param.Id.IndexOf('.'));
                if (toUploadDownload.ContainsKey(structParamName))
                    param = toUploadDownload[structParamName];
                else
                {
                    return new object[] { false };
                }
            }

            if (communicationTools.Connect())
            {
                try
                {
                    if (param.GetAttribute(STRUCT_NAME_ATTRIBUTE)!= null) // it's a structure parameter
                    {
                        success = WriteStructParam(param);
                    }
                    else // it's a simple parameter
                    {
                        success = communicationTools.DownloadOneParameter(param);
                    }
                }
                finally
                {
                    // Clean communication method
                    communicationTools.Disconnect();
                }
            }
            
            return new object[] { success};
        }

        /// <summary>
        /// Writes each register parameter of a structure in turn. RegSize gives the register count,
        /// and an unreadable or zero size returns false. The structure Id is read as an integer,
        /// and each target Id is that number plus an offset, zero-padded to the Id's length and
        /// suffixed with _R. For example, Id "0100" with size 3 gives format "D4" and targets
        /// "0100_R", "0101_R" and "0102_R". Targets absent from the index are skipped, and a
        /// non-numeric Id leaves the result true with nothing written.
        /// </summary>
        private bool WriteStructParam(IParameter structParam)
        {
            bool success = false;
            IExtendedAttribute structSizeAtt = structParam.GetAttribute(STRUCT_SIZE_ATTRIBUTE);
            int size = 0;
            int.TryParse(structSizeAtt.AsString(), out size);
            if (size != 0)
            {
                success = true;
                // compose names of underlying parameters
                string tagetIdFormat = String.Format("D{0}", structParam.Id.Length);
                int structId = 0;
                if(int.TryParse(structParam.Id, out structId))
                {
                    for (int i = 0; i < size ; i++)
                    {
                        string targetParameterId = (structId +i).ToString(tagetIdFormat) + STRUCTPARAMSUFFIX;
                        if (toUploadDownload.ContainsKey(targetParameterId))
                        {
                            success &= communicationTools.DownloadOneParameter(toUploadDownload[targetParameterId]);
                        }
                    }
                }
            }
            return success;
        }
        #endregion
    }
}
