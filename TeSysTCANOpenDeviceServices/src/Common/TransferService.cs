using System.Xml;
using System.Globalization;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;

namespace TeSysTCANOpenDeviceServices.Common
{
    /// <summary>
    /// Connects once, runs the per-parameter transfer over the group in every model, then runs the
    /// final tasks; it disconnects even when a step throws.
    /// </summary>
    public abstract class TransferService : SynchronousService
    {
        protected DeviceBrick device;
        private string transferGroupId;
        /// <summary>
        /// Each transfer service sets its own title.
        /// </summary>
        protected string progressTitle;
        private XmlElement onProgressElement;
        private XmlDocument progressDocument;
        private const string TITLE_ATTRIBUTE_NAME = "title";
        private const string PERCENT_ATTRIBUTE_NAME = "percent";

        protected readonly ServicesTools communicationTools;

        // Constructor
        public TransferService(string serviceId, DeviceBrick serviceOwner, string groupId)
            : base(serviceId, serviceOwner)
        {
            device = serviceOwner;
            communicationTools = new ServicesTools(device);
            transferGroupId = groupId;
        }
        // Perform element synchronization
        protected override object[] DoExecute(params object[] arguments)
        {
            bool success = communicationTools.Connect();
            // A failed connection returns false without transferring anything.
            if (success)
            {
                try
                {
                    IGroup currentGroup;
                    foreach (IModel model in device.ParametersManager.GetModels())
                    {
                        currentGroup = model.GetGroup(transferGroupId);
                        if (currentGroup != null)
                            success &= LaunchTransfer(currentGroup);
                    }
                    success &= ProcessFinalTasksIfAny();
                }
                finally
                {
                    communicationTools.Disconnect();
                }
            }
            return new object[] { success };
        }

        /// <summary>
        /// Parameters of a group are processed before its subgroups, recursively; a single failure
        /// does not stop the remaining ones.
        /// </summary>
        public bool LaunchTransfer(IGroup currentGroup)
        {
            bool success = true;
            foreach (IParameter param in currentGroup.GetParameters())
            {
                success &= ProcessTransfer(param, currentGroup);
            }
            foreach (IGroup subGroup in currentGroup.GetSubgroups())
            {
                success &= LaunchTransfer(subGroup);
            }
            return success;
        }

        /// <summary>
        /// process transfer for the specified param
        /// </summary>
        /// <param name="param">Target param to transfer</param>
        /// <returns>false if some errors occurs, else true</returns>
        protected abstract bool ProcessTransfer(IParameter param, IGroup currentGroup);

        /// <summary>
        /// method to realize something when all params has been treated
        /// </summary>
        /// <returns>true if finalization success, else false</returns>
        protected abstract bool ProcessFinalTasksIfAny();

        /// <summary>
        /// Method for notify service progress by sending notification with progress data as XML
        /// </summary>
        /// <param name="title">set title attribute for Onprogress element</param>
        /// <param name="total">total amount of action processed by the service</param>
        /// <param name="current">current action rank processed by the service</param>
        protected void NotifyProgress(string title, uint total, uint current)
        {
            // The percentage is clamped to 100 once current reaches total, which also covers a
            // total of zero; for example current 3 of total 8 gives 37.
            ushort progressValue = 0;
            if (current >= total)
                progressValue = 100;
            else
                progressValue = (ushort)((current * 100) / total);
            // Compose attribute value
            onProgressElement.Attributes[TITLE_ATTRIBUTE_NAME].Value = title;
            onProgressElement.Attributes[PERCENT_ATTRIBUTE_NAME].Value = progressValue.ToString(CultureInfo.InvariantCulture);
            // Send event on networks
            kernel.ServicesManager.NotifyEvent("OnProgress",progressDocument.InnerXml);

        }
        // Method to initialize xml tree document for event with progress information
        protected void CreateProgress()
        {
            progressDocument = new XmlDocument();
            // Disabling the resolver keeps the document from fetching external resources.
            progressDocument.XmlResolver = null;
            //Create Root element
            onProgressElement = progressDocument.CreateElement("OnProgress");
            progressDocument.AppendChild(onProgressElement);
            // Create title attribute
            XmlAttribute titleAttribute = progressDocument.CreateAttribute(TITLE_ATTRIBUTE_NAME);
            onProgressElement.Attributes.Append(titleAttribute);
            XmlAttribute percentAttribute = progressDocument.CreateAttribute(PERCENT_ATTRIBUTE_NAME);
            onProgressElement.Attributes.Append(percentAttribute);
        }
    }
}
