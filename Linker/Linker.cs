using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace Linker
{
    /// <summary>
    /// Keeps one link per key (keys compare by Equals). The owner gets the attribute's value when the
    /// link is made and then at each change, on the thread that changed it.
    /// </summary>
    public class Linker : ILinker
    {
        private readonly ILinkerOwner owner;
        private readonly IKernel kernel;
        private readonly Dictionary<object, KeyValuePair<IAttribute, IAttributeValueChangedHandler>> links =
            new Dictionary<object, KeyValuePair<IAttribute, IAttributeValueChangedHandler>>();

        public Linker(ILinkerOwner owner, IKernel kernel)
        {
            this.owner = owner;
            this.kernel = kernel;
        }

        /// <summary>
        /// A parameters manager id that starts with '#' is taken in the kernel's domain. A key linked
        /// again leaves its former attribute.
        /// </summary>
        public void RegisterLink(object key, string attributeFullPath)
        {
            UnRegisterLink(key);
            int separator = attributeFullPath.IndexOf('|');
            // A widget property bound to no attribute (an empty path, or a parameters manager with no attribute after it) has no link.
            if (separator < 0 || separator == attributeFullPath.Length - 1)
            {
                return;
            }
            string parametersManagerId = attributeFullPath.Substring(0, separator);
            if (parametersManagerId.StartsWith("#"))
            {
                parametersManagerId = kernel.DomainId + parametersManagerId;
            }
            ParametersManagerBrick parametersManager = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(parametersManagerId);
            IAttribute attribute = parametersManager.parameterManagerPort.GetAttribute(attributeFullPath.Substring(separator + 1));

            IAttributeValueChangedHandler handler = (sender, changed) => owner.NotificationLinkedDataHasChanged(key, changed.AsObject());
            attribute.ValueChanged += handler;
            links.Add(key, new KeyValuePair<IAttribute, IAttributeValueChangedHandler>(attribute, handler));
            owner.NotificationLinkedDataHasChanged(key, attribute.AsObject());
        }

        public void UnRegisterLink(object key)
        {
            KeyValuePair<IAttribute, IAttributeValueChangedHandler> link;
            if (links.TryGetValue(key, out link))
            {
                link.Key.ValueChanged -= link.Value;
                links.Remove(key);
            }
        }

        /// <summary>
        /// Writes a value from the owner into the attribute linked under the key.
        /// </summary>
        public void ChangeModelData<T>(object key, T value)
        {
            links[key].Key.ChangeFrom(this, value);
        }

        public void Unload()
        {
            foreach (KeyValuePair<IAttribute, IAttributeValueChangedHandler> link in links.Values)
            {
                link.Key.ValueChanged -= link.Value;
            }
            links.Clear();
        }
    }
}
