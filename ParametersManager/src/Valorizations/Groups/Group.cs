using System;
using System.Collections.Generic;

using ParametersManager.Descriptors;
using ParametersManager.Descriptors.Groups;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizations.Groups
{
    /// <summary>
    /// Classe definissant un groupe de paramètres Valorise.
    /// </summary>
    internal sealed class Group : AttributeSet, IGroup, IElement, IPersistent
    {
        #region events
        /// <summary>
        /// Each event is raised only after the collection has changed, so a handler already sees
        /// the new state; all five are skipped when nobody is subscribed.
        /// </summary>
        public event ParameterAdded OnParameterAdded;
        public event ParameterRemoved OnParameterRemoved;
        public event SubGroupAdded OnSubGroupAdded;
        public event SubGroupRemoved OnSubGroupRemoved;
        public event GroupCleared OnGroupCleared;
        #endregion

        #region members
        /// <summary>
        /// Stays null until the first AddAttribute call, so every read must test the field first:
        /// the LinkedAttributes property locks on it and would throw while it is still null.
        /// </summary>
        private Dictionary<string, IExtendedAttribute> linkedAttributes = null;

        //Liste des parametres inclus dans ce groupe.
        private Dictionary<string, IParameter> parameters = new Dictionary<string, IParameter>();

        //Liste sur les sous Groupes inclus dans ce groupe.
        private ElementDictionary<IGroup> subGroups = new ElementDictionary<IGroup>();
        #endregion

        #region constructors
        /// <summary>
        /// Methode constructeur d'un element de type Group.
        /// </summary>
        /// <param name="myId">Element Id.</param>
        /// <param name="myDescriptor">Group Descriptor to use.</param>
        public Group(string myId, IGroupDescriptor myDescriptor)
            : base(myId, myDescriptor)
        {
            // Both flags are copied once from the descriptor, so a later change to the descriptor
            // does not reach a group built from it.
            IsRoot = myDescriptor.IsRoot;
            IsPersistent = myDescriptor.IsPersistent;
        }
        #endregion

        #region IGroup implementation
        #region location
        /// <summary>
        /// Resolves only the first node of the path here and hands the rest to the child found, so
        /// a path like GRP then PRM walks one level per call. An unknown type or id returns null
        /// instead of throwing.
        /// </summary>
        public override IElement GetChild(string childPath)
        {
            IElement resultElement = null;

            string currentPath = ElementPath._GetFirstNode(childPath);

            string nextElementType = ElementPath._GetFirstElementType(currentPath);
            string nextElementId = ElementPath._GetFirstElementId(currentPath);

            switch (nextElementType)
            {
                case "GRP":
                    {
                        if (this.SubGroups.ContainsKey(nextElementId))
                        {
                            resultElement = subGroups[nextElementId];
                        }
                        break;
                    }

                case "PRM":
                    {
                        if (this.Parameters.ContainsKey(nextElementId))
                        {
                            resultElement = Parameters[nextElementId];
                        }
                        break;
                    }

                // The group's own attributes take precedence over linked ones under the same id,
                // matching the order used by GetAttribute.
                case "ATB":
                    {
                        bool found = false;
                        if (MyAttributes != null)
                            found = (this.MyAttributes.ContainsKey(nextElementId));

                        if (found)
                        {
                            resultElement = MyAttributes[nextElementId];
                        }
                        else
                        {
                            if (linkedAttributes != null)
                            {
                                found = LinkedAttributes.ContainsKey(nextElementId);
                                if (found)
                                {
                                    resultElement = LinkedAttributes[nextElementId];
                                }
                            }
                        }
                        break;
                    }
            }

            // A path ending at this level returns the element itself; a remaining tail under a
            // missing element stays null instead of reaching a deeper lookup.
            if (resultElement != null)
            {
                childPath = ElementPath._RemoveFirstNode(childPath);
                if (!string.IsNullOrEmpty(childPath))
                {
                    resultElement = resultElement.GetChild(childPath);
                }
            }

            return resultElement;
        }
        #endregion
        #endregion

        #region properties
        /// <summary>
        /// Indique si il s'agit d'un groupde root.
        /// </summary>
        public bool IsRoot { get; private set; }
        #endregion

        #region parameters management
        /// <summary>
        /// Methode retournant la liste des parametres du groupe.
        /// </summary>
        public IList<IParameter> GetParameters()
        {
            // Returns a copy taken under the lock, so callers can enumerate it while parameters
            // are added or removed elsewhere.
            lock (parameters)
            {
                return (new List<IParameter>(parameters.Values));
            }
        }

        /// <summary>
        /// Methode retournant la liste des parametres du groupe.
        /// </summary>
        public IDictionary<string, IParameter> GetParametersByLocalId()
        {
            lock (parameters)
            {
                return (new Dictionary<string, IParameter>(parameters));
            }
        }

        /// <summary>
        /// Methode retournant la liste des sous Groupes.
        /// </summary>
        public IList<IGroup> GetSubgroups()
        {
            lock (subGroups)
            {
                return (new List<IGroup>(subGroups.Values));
            }
        }
        
        /// <summary>
        /// Methode retournant le descripteur associe au groupe.
        /// </summary>
        public IGroupDescriptor GetDescriptor()
        {
            return null;
        }

        /// <summary>
        /// Methode retournant le parametre correspondant a l'id specifie.
        /// </summary>
        /// <param name="parameterId">Id du parametre a recuperer.</param>
        public IParameter GetParameter(string parameterId)
        {
            IParameter result = null;
            // A null id returns null instead of reaching ContainsKey, which would throw on a null
            // key.
            if (parameterId != null)
            {
                if (Parameters.ContainsKey(parameterId))
                {
                    result = Parameters[parameterId];
                }
            }
            return result;
        }

        /// <summary>
        /// Methode permettant d'ajouter un parametre au groupe.
        /// </summary>
        /// <param name="parameter">Le paramètre à ajouter.</param>
        public bool AddParameter(IParameter parameter, string parameterId)
        {
            // A null parameter or an id already present leaves the group unchanged and returns
            // false, and no event is raised. parameterId is not checked for null, so a null id
            // throws from the dictionary.
            bool result = false;
            if (parameter != null)
            {
                lock (parameters)
                {
                    if (!Parameters.ContainsKey(parameterId))
                    {
                        Parameters.Add(parameterId, parameter);
                        result = true;
                    }
                }
                if (result && OnParameterAdded != null)
                    OnParameterAdded(this, parameter);
            }

            return result;
        }

        /// <summary>
        /// Methode permettant de retirer un paramètre du groupe
        /// </summary>
        /// <param name="parameterId">l'id du parametre a retirer</param>
        public bool RemoveParameter(string parameterId)
        {
            // Null or empty ids return false; the parameter is read before removal so the event
            // can carry the removed instance.
            bool result = false;
            IParameter parameter = null;
            if (!string.IsNullOrEmpty(parameterId))
            {
                lock (parameters)
                {
                    if (Parameters.ContainsKey(parameterId))
                    {
                        parameter = Parameters[parameterId];
                        result = Parameters.Remove(parameterId);
                    }
                }
                if (result && this.OnParameterRemoved != null)
                    OnParameterRemoved(this, parameter);
            }
            return result;
        }

        /// <summary>
        /// Methode permettant d'ajouter un sous groupe au groupe.
        /// </summary>
        /// <param name="subGroup">Le sous groupe a ajouter.</param>
        public bool AddSubGroup(IGroup subGroupToAdd)
        {
            // This overload raises OnSubGroupAdded but does not set Parent, while the Group
            // overload below sets Parent but raises no event.
            bool result = false;

            if (subGroupToAdd != null)
            {
                if (!SubGroups.ContainsKey(subGroupToAdd))
                {
                    SubGroups.Add(subGroupToAdd);
                    result = true;
                    if (OnSubGroupAdded != null)
                        this.OnSubGroupAdded(this, subGroupToAdd);
                }
            }

            return result;
        }

        /// <summary>
        /// A Group argument binds to this overload instead of the IGroup one. It links the child
        /// back to this group so that its path can be built from Parent.Path.
        /// </summary>
        public void AddSubGroup(Group subGroup)
        {
            if (subGroup != null)
            {
                if (!SubGroups.ContainsKey(subGroup))
                {
                    SubGroups.Add(subGroup);
                    subGroup.Parent = this;
                }
            }
        }

        /// <summary>
        /// Gets the subgroup.
        /// </summary>
        /// <param name="groupId">Identifient du groupe à récupérer.</param>
        /// <returns></returns>
        public IGroup GetSubgroup(string groupId)
        {
            IGroup result = null;
            if (groupId != null)
            {
                if (SubGroups.ContainsKey(groupId))
                {
                    result = subGroups[groupId];
                }
            }
            return result;
        }

        /// <summary>
        /// Methode permettant de retirer le sous groupe specifie.
        /// </summary>
        /// <param name="subGroupId">The sub group id.</param>
        public bool RemoveSubGroup(string subGroupId)
        {
            bool result = false;

            if (subGroupId != null)
            {
                if (SubGroups.ContainsKey(subGroupId))
                {
                    IGroup groupToRemove = SubGroups[subGroupId];
                    // The removed group keeps its Parent reference, because only the dictionary
                    // entry is dropped.
                    SubGroups.Remove(subGroupId);
                    if (this.OnSubGroupRemoved != null)
                        OnSubGroupRemoved(this, groupToRemove);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Methode pour nettoyer le groupe de tout ses sous objets.
        /// </summary>
        public void Clear()
        {
            // Linked attributes survive Clear; only parameters and subgroups are emptied. A single
            // OnGroupCleared is raised in place of per-item removal events.
            this.Parameters.Clear();
            this.SubGroups.Clear();

            if (OnGroupCleared != null)
                OnGroupCleared(this);
        }
        #endregion

        #region explicit formats
        public override string UpdatePathes()
        {
            // Parent must already be set, otherwise this throws; a root group therefore relies on
            // its path being set some other way.
            return ElementPath._CreatePath(Parent.Path, "GRP", Id);
        }
        #endregion

        #region attributes management
        /// <summary>
        /// Gets the attributes.
        /// </summary>
        public override Dictionary<string, IExtendedAttribute> GetAttributes()
        {
            // Returns null when the group has neither own nor linked attributes, so callers must
            // test for null before enumerating.
            Dictionary<string, IExtendedAttribute> result = null;
            Dictionary<string, IExtendedAttribute> ownAttributes = base.GetAttributes();
            if (ownAttributes != null)
            {
                result = new Dictionary<string, IExtendedAttribute>(ownAttributes);
            }

            if (linkedAttributes != null)
            {
                lock (linkedAttributes)
                {
                    if (ownAttributes == null)
                    {
                        result = new Dictionary<string, IExtendedAttribute>();
                    }
                    // On ajoute tous les attributs liés au dictionnaire résultat.
                    foreach (KeyValuePair<string, IExtendedAttribute> attribute in linkedAttributes)
                    {
                        // Add throws if a linked id equals an own attribute id. AddAttribute only
                        // checks the linked ids, so such a clash is not prevented there.
                        result.Add(attribute.Key, attribute.Value);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the attribute.
        /// </summary>
        /// <param name="attributeId">The attribute id.</param>
        public override IExtendedAttribute GetAttribute(string attributeId)
        {
            // D'abord les propres attributs de l'élément.
            IExtendedAttribute result = base.GetAttribute(attributeId);
            if (result == null)
            {
                if (linkedAttributes != null)
                {
                    // Ensuite les attributs liés par link
                    if (LinkedAttributes.ContainsKey(attributeId))
                    {
                        result = LinkedAttributes[attributeId];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Methode permettant d'ajouter un attribut representant un lien vers un attribut hors contexte arborescent de l'element.
        /// Cette methode est à utiliser pour effectuer un lien entre les attributs décrits dans la hiérarchie de descripteurs
        /// Qui sont liés par une instruction de type "<Link>" dans la définition de descripteurs
        /// </summary>
        /// <param name="localId">Id de l'attribut linké TEL qu'il figure dans la hierarchie d'element.
        /// L'Id est composé de trois partie : nomducontexte_scheme_valorisationId où :
        /// <ul>
        /// <li>nomducontexte est le nom symbolique de la hierarchie d'élement dans lequel se trouve
        /// l'attribut à linké. Ce nom symbolique est défini lors de la création de l'instance du ParametersManager
        /// ou à travers la méthode SetSymbolicNameToContext().</li>
        /// <li>scheme est le nom du schéma de donnée dans lequel se trouve l'attribut.</li>
        /// <li>la valorizationId étant celle que référence l'attribut dans ce sch"éma.</li>
        /// </ul>
        /// </param>
        public void AddAttribute(string localId, Attributes.Attribute attribute)
        {
            // Creating the dictionary here is the only point where linkedAttributes leaves null,
            // which is what makes the LinkedAttributes property usable afterwards.
            if (linkedAttributes == null)
            {
                linkedAttributes = new Dictionary<string, IExtendedAttribute>();
            }

            // On peut ajouter l'attribut au groupe à condition que ce groupe ne le possède pas déjà.
            if (!LinkedAttributes.ContainsKey(localId))
            {
                // The cast throws if the Attribute does not implement IExtendedAttribute.
                LinkedAttributes.Add(localId, (IExtendedAttribute)attribute);
            }
        }
        #endregion

        #region private members
        /// <summary>
        /// Liste les parametres qui ne sont pas directement contenus dans l'objet, mais qui sont "linkés" aux attributs
        /// des éléments de valorisation.
        /// </summary>
        private Dictionary<string, IExtendedAttribute> LinkedAttributes
        {
            get
            {
                // The lock is released as soon as the reference is returned, so callers then use
                // the dictionary without holding it.
                lock (linkedAttributes)
                {
                    return linkedAttributes;
                }
            }
            set
            {
                lock (linkedAttributes)
                {
                    this.linkedAttributes = value;
                }
            }
        }

        //Liste des parametres inclus dans ce groupe.
        private Dictionary<string, IParameter> Parameters
        {
            get
            {
                lock (parameters)
                {
                    return parameters;
                }
            }
            set
            {
                lock (parameters)
                {
                    this.parameters = value;
                }
            }
        }

        //Liste sur les sous Groupes inclus dans ce groupe.
        private ElementDictionary<IGroup> SubGroups
        {
            get
            {
                lock (subGroups)
                {
                    return subGroups;
                }
            }
            set
            {
                lock (subGroups)
                {
                    this.subGroups = value;
                }
            }
        }

        #endregion

        #region IPersistent Membres

        /// <summary>
        /// Setting Persisted is the only way to change IsPersistent after construction, since its
        /// own setter is private.
        /// </summary>
        public bool Persisted
        {
            get
            {
                return IsPersistent;
            }
            set
            {
                IsPersistent = value;
            }
        }

        /// <summary>
        /// Flag indiquant que ce groupe doit être persisté
        /// </summary>
        public bool IsPersistent { get; private set; }
        #endregion
    }
}
