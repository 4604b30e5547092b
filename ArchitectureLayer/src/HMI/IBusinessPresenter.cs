using System.Collections.Generic;
using ArchitectureLayer.Architecture;

namespace KernelInterfaces.Techno
{
    /// <summary>
    /// The business side of a screen: it answers the screen's requests, is initialised and released
    /// with its panel, and raises the business events that the screen shows. It stands in the
    /// architecture layer's assembly because it names the kernel, which names the kernel
    /// interfaces back.
    /// </summary>
    public interface IBusinessPresenter
    {
        event DtmEventOccuredEventHandler BusinessEventOccured;
        event DtmEventOccuredSynchroEventHandler SynchroBusinessEventOccured;
        UiResponseMessage TreatCurrentRequest(UiRequestMessage request);
        bool InitializePresenter(string panelId);
        bool ReleasePresenter();
        void SetKernel(IKernel kernel);
        Dictionary<string, object> GetFunctionnalProperties();
        bool NotifyHMIEventOccured(params UiEventMessage[] eventMessages);
    }
}
