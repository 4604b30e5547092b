using ArchitectureLayer.Services;

namespace GUIManager.Architecture
{
    /// <summary>
    /// The owner of a set of loaded panels and views: its UI owner id keys the panels, and the
    /// owner, when it is a service owner, owns the graphical services of the views.
    /// </summary>
    public class OwnerUI
    {
        private readonly IServiceOwner ownerOfViews;
        private readonly string uiOwnerId;

        public OwnerUI(object owner, string uiOwnerId)
        {
            this.ownerOfViews = owner as IServiceOwner;
            this.uiOwnerId = uiOwnerId;
        }

        public string UIOwnerId
        {
            get { return uiOwnerId; }
        }

        public IServiceOwner OwnerOfViews
        {
            get { return ownerOfViews; }
        }
    }
}
