using System.Collections.Generic;

#pragma warning disable 1591

namespace ParametersManager.Valorizations
{
    /// <summary>
    /// The objects of this class are Elements
    /// </summary>
    public class Element : IElement
    {
        private readonly string id = string.Empty;
        private IElement parent = null;
        private bool isRootUpdated = false;

        /// <summary>
        /// Create an instance of Element
        /// </summary>
        /// <param name="myId">The id of this element</param>
        public Element(string myId)
        {
            id = myId;
        }

        /// <summary>
        /// Gets the id of this element
        /// </summary>
        public string Id
        {
            get
            {
                // Locks on the id string itself. A null id would make this throw
                // ArgumentNullException.
                lock (id)
                {
                    return id;
                }
            }
        }

        /// <summary>
        /// Gets another element in the tree
        /// </summary>
        /// <param name="childPath">The path of the child element</param>
        /// <returns>The requested element</returns>
        public virtual IElement GetChild(string childPath)
        {
            return null;
        }

        /// <summary>
        /// Gets the path of this element
        /// </summary>
        public string Path
        {
            // Path is recomputed on every read by UpdatePathes, which returns an empty string
            // unless a subclass overrides it.
            get { return UpdatePathes(); }
        }

        /// <summary>
        /// Gest the id of the manager owning this element
        /// </summary>
        public virtual string PMId
        {
            get 
            {
                // Walks up the parents to an element that overrides PMId. A parentless element
                // that does not override it throws a NullReferenceException. The setter ignores
                // its value.
                lock(this)
                {
                    return parent.PMId;
                }
            }
            set {}
        }

        /// <summary>
        /// Updates the pathes of the child elements 
        /// </summary>
        public virtual string UpdatePathes()
        {
            return string.Empty;
        }

        /// <summary>
        /// Gets or sets the parent of this element
        /// </summary>
        public IElement Parent
        {
            get
            {
                lock (this)
                {
                    return parent;
                }
            }
            set
            {
                lock (this)
                {
                    parent = value;
                }
            }
        }

        public bool IsRootUpdated
        {
            get
            {
                // The flag is read from the root of the tree, so the setter only matters on an
                // element with no parent.
                if (parent != null)
                {
                    return Parent.IsRootUpdated;
                }
                else
                    return isRootUpdated;
            }
            set { isRootUpdated = value; }
        }
    }

    /// <summary>
    /// The objects of this class allow to manage a dictionary of elements
    /// </summary>
    /// <typeparam name="element">The type of the managed elements</typeparam>
    public sealed class ElementDictionary<element> : Dictionary<string, element> where element : class, IElement
    {
        /// <summary>
        /// Add an element in the dictionary
        /// </summary>
        /// <param name="item"> The element</param>
        public void Add(element item)
        {
            if (item != null)
            {
                // Null items and items whose Id is already a key are silently ignored, so the
                // first element added under an Id wins.
                bool containsKey = this.ContainsKey(item.Id);

                if (!containsKey)
                {
                    this.Add(item.Id, item);
                }
            }
        }

        /// <summary>
        /// Test if an element is in the dictionary
        /// </summary>
        /// <param name="item">The element to test</param>
        /// <returns>True if in, false otherwise</returns>
        public bool ContainsKey(element item)
        {
            // item must not be null, because its Id is read without a check.
            return this.ContainsKey(item.Id);
        }
    }
}
