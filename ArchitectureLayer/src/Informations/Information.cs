using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Informations
{
    /// <summary>
    /// A named value that a brick publishes; the informations manager tells its subscribers when
    /// it changes. Inherit from this class and call NotifyInformationChanged with each new value.
    /// </summary>
    public class Information
    {
        private readonly string id;
        private readonly IArchitectureElement owner;
        private readonly InformationVisibility visibility;
        private string value = string.Empty;

        public event InformationChangedEventHandler InformationChangedEvent;

        /// <summary>
        /// An information with no owner element; its full id is not kept.
        /// </summary>
        public Information(string informationId, string fullInformationId, InformationVisibility informationVisibility, string informationValue)
        {
            id = informationId;
            visibility = informationVisibility;
            value = informationValue;
        }

        public Information(string informationId, IArchitectureElement informationOwner, InformationVisibility informationVisibility)
        {
            id = informationId;
            owner = informationOwner;
            visibility = informationVisibility;
        }

        public string Id
        {
            get { return id; }
        }

        public IArchitectureElement Owner
        {
            get { return owner; }
        }

        public InformationVisibility Visibility
        {
            get { return visibility; }
        }

        public string Value
        {
            get { return value; }
        }

        /// <summary>
        /// Keeps the new value and raises InformationChangedEvent with it.
        /// </summary>
        protected void NotifyInformationChanged(string newValue)
        {
            value = newValue;
            if (InformationChangedEvent != null)
            {
                InformationChangedEvent(id, newValue);
            }
        }
    }
}
