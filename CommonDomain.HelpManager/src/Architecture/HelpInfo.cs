/*
 * A help information object that lets outside code raise the base Information change notification,
 * passing a help context string straight to the base class's NotifyInformationChanged.
 */
using ArchitectureLayer.Informations;
using CommonDomain.HelpManager.Common;

namespace CommonDomain.HelpManager.Architecture
{
    public class HelpInfo : Information
    {
        public HelpInfo(string informationId, string fullInformationId, InformationVisibility informationVisibility, string informationValue)
           : base(informationId, fullInformationId, informationVisibility, informationValue)
        {
        }

        public void NotifyInformation(string helpContext)
        {
            NotifyInformationChanged(helpContext);
        }
    }
}
