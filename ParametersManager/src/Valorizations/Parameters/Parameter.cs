/*
 * Represents a valorized parameter: an AttributeSet that also holds linked attributes, owned
 * elsewhere and registered by local id through AddAttribute. GetChild, GetAttribute and
 * GetAttributes look in the parameter's own attributes first and fall back to the linked ones, so
 * an own attribute hides a linked one with the same id. The template id and the persisted flag are
 * copied from the descriptor at construction.
 */
using System;
using System.Collections.Generic;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizations.Parameters
{
    /// <summary>
    /// Effecter la classe Parameter
    /// </summary>
    internal sealed class Parameter : AttributeSet, IParameter
    {
        #region Variables

        /// <summary>
        /// Variables locales
        /// </summary>
        private Dictionary<string, IExtendedAttribute> linkedAttributes = null;
        /// <summary>
        /// Starts true but is overwritten by the constructor with the descriptor's IsPersistent
        /// value.
        /// </summary>
        private bool persisted = true;
        #endregion Variables

        #region Properties

        #region Template
        /// <summary>
        /// Stays null when the descriptor has no template.
        /// </summary>
        public string TemplateId
        {
            get;
            private set;
        }
        #endregion Template

        #endregion Properties

        #region Constructeur et destructeur

        /// <summary>
        /// Parameter(string, IParameterDescriptor)
        /// </summary>
        /// <param name="myId"></param>
        /// <param name="myDescriptor"></param>
        public Parameter(string myId, Descriptors.Parameters.IParameterDescriptor myDescriptor) : base(myId, myDescriptor)
        {
            if (myDescriptor.GetTemplate() != null)
                TemplateId = myDescriptor.GetTemplate().Id;

            Persisted = myDescriptor.IsPersistent;
        }

        #endregion Constructeur et destructeur

        #region GetDescriptor

        /// <summary>
        /// Obtient le IParameterDescriptor dont hérite l'instance de IParameter
        /// </summary>
        /// <returns>IParameterDescriptor</returns>
        public Descriptors.Parameters.IParameterDescriptor GetDescriptor()
        {
            // Returns null in every case; it does not use the descriptor given to the constructor.
            return null;
        }

        #endregion GetDescriptor

        #region GetChild

        /// <summary>
        /// Déterminer un élément enfant de "myself" en particulier
        /// </summary>
        /// <param name="childPath">chemin d'accès relatif de l'élément enfant</param>
        public override IElement GetChild(string childPath)
        {
            IElement retour = null;

            string firstNode = ElementPath._GetFirstNode(childPath);
            string elementType = ElementPath._GetFirstElementType(firstNode);
            string elementId = ElementPath._GetFirstElementId(firstNode);
            switch (elementType)
            {
                // Only ATB nodes are resolved here; any other node type returns null.
                case "ATB":
                    bool containsElement = false;
                    if (MyAttributes != null)
                    {
                        containsElement = MyAttributes.ContainsKey(elementId);
                    }
                    if (containsElement)
                    {
                        retour = MyAttributes[elementId];
                    }
                    else
                    {
                        // The field is tested rather than the property, because the property locks
                        // on the field and the dictionary only exists after the first
                        // AddAttribute.
                        if (linkedAttributes != null)
                        {
                            containsElement = LinkedAttributes.ContainsKey(elementId);
                            if (containsElement)
                            {
                                retour = LinkedAttributes[elementId];
                            }
                        }
                    }
                    break;
            }

            if (retour != null)
            {
                // Example: "ATB#A1|ATB#B2" finds A1, then asks A1 for "ATB#B2".
                childPath = ElementPath._RemoveFirstNode(childPath);

                //If there are additional nodes, the serach continue
                if (!string.IsNullOrEmpty(childPath))
                {
                    retour = retour.GetChild(childPath);
                }
            }

            return retour;
        }

        /// <summary>
        /// Liste des attributs
        /// </summary>
        /// <returns>liste des attributs</returns>
        public override Dictionary<string, IExtendedAttribute> GetAttributes()
        {
            Dictionary<string, IExtendedAttribute> retour = null;

            Dictionary<string, IExtendedAttribute> attributes = base.GetAttributes();
            if (attributes != null)
            {
                // A new dictionary is built so that adding linked attributes never modifies the
                // one held by the base class.
                retour = new Dictionary<string, IExtendedAttribute>(attributes);
            }

            if (linkedAttributes != null)
            {
                lock (linkedAttributes)
                {
                    // When the base has no attributes, an empty dictionary is created so linked
                    // attributes can still be returned. With neither kind the method returns null.
                    if (attributes == null)
                    {
                        retour = new Dictionary<string, IExtendedAttribute>();
                    }

                    foreach (KeyValuePair<string, IExtendedAttribute> linkedAttribute in linkedAttributes)
                    {
                        // Own attributes win over linked attributes with the same local id, since
                        // both end up in the same dictionary.
                        if (!retour.ContainsKey(linkedAttribute.Key))
                        {
                            retour.Add(linkedAttribute.Key, linkedAttribute.Value);
                        }
                    }
                }
            }

            return retour;
        }
        public override IExtendedAttribute GetAttribute(string attributeId)
        {
            // Own attributes are checked first; linked ones are only a fallback for ids the base
            // does not know.
            IExtendedAttribute retour = base.GetAttribute(attributeId);
            if (retour == null)
            {
                if (linkedAttributes != null)
                {
                    if (LinkedAttributes.ContainsKey(attributeId))
                    {
                        retour = LinkedAttributes[attributeId];
                    }   
                }
            }

            return retour;
        }

        public void AddAttribute(string localId, Attributes.Attribute attribute)
        {
            // The linked dictionary is created lazily on the first call, which is why readers
            // check the field for null first.
            if ( linkedAttributes == null )
            {
                linkedAttributes = new Dictionary<string, IExtendedAttribute>();
            }

            // The first attribute registered under a local id is kept; later ones with the same id
            // are ignored.
            if (!LinkedAttributes.ContainsKey(localId))
            {
                LinkedAttributes.Add(localId, attribute);
            }
        }

        private Dictionary<string, IExtendedAttribute> LinkedAttributes
        {
            get
            {
                // Only the read of the reference is locked; callers then use the dictionary
                // outside the lock.
                lock (linkedAttributes)
                {
                    return linkedAttributes;
                }
            }
            set
            {
                lock (linkedAttributes)
                {
                    linkedAttributes = value;
                }
            }
        }

        public bool Persisted
        {
            get
            {
                return persisted;
            }
            set
            {
                persisted = value;
            }
        }

        /// <summary>
        /// Not set anywhere in this class, so it stays false unless a caller assigns it.
        /// </summary>
        public bool IsModifiedFromDefault
        {
            get;
            set;
        }
        #endregion GetChild
    }
}
