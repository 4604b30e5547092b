using System.Collections.Generic;
using KernelInterfaces.Techno;
using ParametersManager.Valorizations.Attributes;

namespace Operate.Model
{
    /// <summary>
    /// Business presenter of the operate tab: the GUI manager creates it by its type name, gives it the kernel and the
    /// panel id; it builds the device family's model and hands it every request of the panel.
    /// </summary>
    public abstract class BusinessPresenter : GUILibraryInterfaces.UIPresenter.BusinessPresenter
    {
        private readonly Dictionary<string, KeyValuePair<IAttribute, IAttributeValueChangedHandler>> links =
            new Dictionary<string, KeyValuePair<IAttribute, IAttributeValueChangedHandler>>();

        /// <summary>Gets the model built by <see cref="InitializeBusinessModel"/>.</summary>
        public BusinessModel Model { get; private set; }

        /// <summary>Gets the kernel the GUI manager gave.</summary>
        public ArchitectureLayer.Architecture.IKernel Kernel
        {
            get { return kernel; }
        }

        /// <summary>Gets the id of the panel served.</summary>
        public string PanelId
        {
            get { return panelId; }
        }

        /// <summary>Builds the device family's model.</summary>
        public abstract BusinessModel InitializeBusinessModel();

        public override bool InitializePresenter(string panelId)
        {
            this.panelId = panelId;
            this.Model = InitializeBusinessModel();
            return this.Model != null;
        }

        public override bool ReleasePresenter()
        {
            UnRegisterAllLinks();
            this.Model = null;
            return true;
        }

        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            return this.Model != null ? this.Model.TreatRequest(request) : null;
        }

        /// <summary>Links an attribute: each change of its value comes back to the model under the key.</summary>
        public void RegisterLink(string key, IAttribute attribute)
        {
            UnRegisterLink(key);
            IAttributeValueChangedHandler handler = (sender, changed) => NotificationLinkedDataHasChanged(key, changed.AsObject());
            attribute.ValueChanged += handler;
            links.Add(key, new KeyValuePair<IAttribute, IAttributeValueChangedHandler>(attribute, handler));
        }

        /// <summary>Drops the link registered under the key, if any.</summary>
        public void UnRegisterLink(string key)
        {
            KeyValuePair<IAttribute, IAttributeValueChangedHandler> link;
            if (links.TryGetValue(key, out link))
            {
                link.Key.ValueChanged -= link.Value;
                links.Remove(key);
            }
        }

        /// <summary>Drops every link.</summary>
        public void UnRegisterAllLinks()
        {
            foreach (string key in new List<string>(links.Keys))
            {
                UnRegisterLink(key);
            }
        }

        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            if (this.Model != null)
            {
                this.Model.NotificationLinkedDataHasChanged(objectId, newValue);
            }
        }

        public override void Unload()
        {
            ReleasePresenter();
            base.Unload();
        }
    }
}
