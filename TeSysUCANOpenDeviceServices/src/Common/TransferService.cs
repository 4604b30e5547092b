using System.Collections.Generic;
using System.Xml;

using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using System.Globalization;

using TeSysUUtilities;
using TeSysUCANOpenDeviceServices.Properties;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;

namespace TeSysUCANOpenDeviceServices.Common
{
    /// <summary>
    /// Transfer service that generic methods for every derived class
    /// </summary>
    public abstract class TransferService : SynchronousService
    {
        private const string TITLE_ATTRIBUTE_NAME = "title";
        private const string PERCENT_ATTRIBUTE_NAME = "percent";
        private const string ON_PROGRESS = "OnProgress";

        /// <summary>
        /// Shared with derived classes, which assign it again in their own constructors.
        /// </summary>
        protected DeviceBrick device;
        private string transferGroupId;

        /// <summary>
        /// Each transfer service sets its own title.
        /// </summary>
        protected string progressTitle;
        private XmlElement onProgressElement;
        private XmlDocument progressDocument;
        protected readonly ServicesTools communicationTools;

        /// <summary>
        /// This method is to be override by inherited classes.
        /// It puts effectively up/downloads data.
        /// </summary>
        /// <param name="param"></param>
        /// <param name="currentGroup"></param>
        /// <returns></returns>
        protected abstract bool ProcessTransfer(IParameter param, IGroup currentGroup);

        /// <summary>
        /// Calls any device-specific operation when transfer is finished.
        /// </summary>
        /// <returns></returns>
        protected abstract bool ProcessFinalTasksIfAny();

        public TransferService(string serviceId, DeviceBrick serviceOwner, string groupId)
            : base(serviceId, serviceOwner)
        {
            device = serviceOwner;
            communicationTools = new ServicesTools(device);
            transferGroupId = groupId;
        }

        /// <summary>
        /// Common method for defaulter and download services
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns>Result of the execution</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool bSuccess = communicationTools.Connect();
            // If the connection fails, nothing is transferred and the result is false.
            if(bSuccess)
            {
                try
                {
                    IParametersManagerPort pm = device.ParametersManager;
                    IList<IModel> models = pm.GetModels();
                    IGroup rootGroup;
                    foreach(IModel model in models)
                    {
                        rootGroup = model.GetGroup(transferGroupId);
                        if (rootGroup != null)
                        {
                            bSuccess &= LaunchTransfer(rootGroup);
                        }
                    }
                    // Runs even when some transfers failed, and its result is folded into the
                    // overall result.
                    bSuccess &= ProcessFinalTasksIfAny();
                }
                finally
                {
                    // Disconnects even if a transfer or the parameters manager throws.
                    communicationTools.Disconnect();
                }
            }
            return new object[] { bSuccess };
        }

        /// <summary>
        /// Transfers a group's own parameters first, then recurses into its subgroups. Any single
        /// failure makes the result false without stopping the rest.
        /// </summary>
        public bool LaunchTransfer(IGroup currentGroup)
        {
            bool bSuccess = true;
            foreach(IParameter param in currentGroup.GetParameters())
            {
                bSuccess &= ProcessTransfer(param,currentGroup);
            }

            foreach(IGroup subgroup in currentGroup.GetSubgroups())
            {
                bSuccess &= LaunchTransfer(subgroup);
            }
            return bSuccess;
        }

        /// <summary>
        /// Set upload progression percentage for a group
        /// </summary>
        /// <param name="title"></param>
        /// <param name="total"></param>
        /// <param name="current"></param>
        protected void NotifyProgress(string title, uint total, uint current)
        {
            ushort percent = 0;
            // Also covers a total of 0, which would otherwise divide by zero. The percent is
            // capped at 100.
            if (current >= total)
            {
                percent = 100;
            }
            else
            {
                // Integer division truncates. Example: current 3 of total 8 gives 300/8 = 37.
                percent = (ushort)((current * 100) / total);
            }

            onProgressElement.Attributes[TITLE_ATTRIBUTE_NAME].Value = title;
            // Need to specify a format specific to no particular culture to get the conversion right
            onProgressElement.Attributes[PERCENT_ATTRIBUTE_NAME].Value = percent.ToString(CultureInfo.InvariantCulture);
            // The event payload is the whole XML, for example <OnProgress title="..." percent="37"
            // />.
            kernel.ServicesManager.NotifyEvent(ON_PROGRESS, progressDocument.InnerXml);
        }

        /// <summary>
        /// Must run before NotifyProgress, which writes into the attributes created here.
        /// </summary>
        protected void CreateProgress()
        {
            progressDocument = new XmlDocument();
            onProgressElement = progressDocument.CreateElement(ON_PROGRESS);
            progressDocument.AppendChild(onProgressElement);

            XmlAttribute titleAttribute = progressDocument.CreateAttribute(TITLE_ATTRIBUTE_NAME);
            onProgressElement.Attributes.Append(titleAttribute);

            XmlAttribute percentAttribute = progressDocument.CreateAttribute(PERCENT_ATTRIBUTE_NAME);
            onProgressElement.Attributes.Append(percentAttribute);
        }
    }
}
