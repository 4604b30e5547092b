using System;
using System.Collections.Generic;

using ParametersManager.Descriptors;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Configurations
{
    /// <summary>
    /// Classe definissant un groupe de paramètres Valorise.
    /// </summary>
    internal sealed class Configuration : AttributeSet, IConfiguration, IElement, IPersistent
    {
        /// <summary>
        /// Public field, written only by the constructor here; read through IsPersistent.
        /// </summary>
        public bool isPersistent = false;

        /// <summary>
        /// Ids of the parameter attributes to persist, taken from the descriptor and passed to
        /// ParameterSerializer.Save for each parameter.
        /// </summary>
        private readonly string[] persistentAttributes = null;

        #region members
        /// <summary>
        /// Stays null until the first AddAttribute call; unlike Group, the LinkedAttributes
        /// property here does not lock on it.
        /// </summary>
        private Dictionary<string, IExtendedAttribute> linkedAttributes = null;
        //Liste des parametres inclus dans ce groupe.
        private ElementDictionary<Parameters.Parameter> parameters = new ElementDictionary<Parameters.Parameter>();

        //Liste des sous configurations incluse dans cette configuration.
        private ElementDictionary<Configuration> subConfigurations = new ElementDictionary<Configuration>();
        #endregion

        #region constructors
        /// <summary>
        /// Methode constructeur d'un element de type Group.
        /// </summary>
        /// <param name="myId">Element Id.</param>
        /// <param name="myDescriptor">Configuration Descriptor to use.</param>
        public Configuration(string myId, IConfigurationDescriptor myDescriptor)
            : base(myId, myDescriptor)
        {
            IsRoot = myDescriptor.IsRoot;
            isPersistent = myDescriptor.IsPersistent;
            persistentAttributes = myDescriptor.GetPersistentParameterAttributes();
        }
        #endregion

        #region IParameterSet implementation
        /// <summary>
        /// Indique si il s'agit d'un groupede root.
        /// </summary>
        public bool IsRoot { get; private set; }
        #endregion

        #region parameters management
        /// <summary>
        /// Copies the values under a lock into a fresh list, turning each Parameter into IParameter
        /// for the caller.
        /// </summary>
        public IList<IParameter> GetParameters()
        {
            lock (parameters)
            {
                IList<IParameter> result = new List<IParameter>(parameters.Count);
                foreach (Parameters.Parameter item in parameters.Values)
                {
                    result.Add(item);
                }
                return result;
            }
        }

        /// <summary>
        /// Methode permettant de recuperer la liste des sous configurations.
        /// </summary>
        /// <returns></returns>
        public IList<IConfiguration> GetSubConfigurations()
        {
            lock (subConfigurations)
            {
                IList<IConfiguration> result = new List<IConfiguration>(subConfigurations.Count);
                foreach (Configuration item in subConfigurations.Values)
                {
                    result.Add(item);
                }
                return result;
            }
        }

        public IParameter GetParameter(string parameterId)
        {
            IParameter parameter = null;
            if (parameterId != null)
            {
                bool found = Parameters.ContainsKey(parameterId);
                if (found)
                {
                    parameter = Parameters[parameterId];
                }
            }
            return parameter;
        }

        /// <summary>
        /// Gets the subconfiguration.
        /// </summary>
        /// <param name="configurationId">Identifient de la configuration à récupérer.</param>
        /// <returns></returns>
        public IConfiguration GetSubConfiguration(string configurationId)
        {
            IConfiguration result = null;
            if (configurationId != null)
            {
                bool found = SubConfigurations.ContainsKey(configurationId);
                if (found)
                {
                    result = subConfigurations[configurationId];
                }
            }
            return result;
        }

        /// <summary>
        /// Methode retournant le descripteur associe au groupe.
        /// </summary>
        public IConfigurationDescriptor GetDescriptor()
        {
            return null;
        }
        #endregion

        #region location
        /// <summary>
        /// Same one-level walk as Group.GetChild, with CFG in place of GRP; any other node type
        /// returns null.
        /// </summary>
        public override IElement GetChild(string childPath)
        {
            IElement resultElement = null;

            string currentPath = ElementPath._GetFirstNode(childPath);

            string nextElementType = ElementPath._GetFirstElementType(currentPath);
            string nextElementId = ElementPath._GetFirstElementId(currentPath);
            switch (nextElementType)
            {
                case "CFG":
                    {
                        if (SubConfigurations.ContainsKey(nextElementId))
                        {
                            resultElement = subConfigurations[nextElementId];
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

                // Own attributes are checked before linked ones, the same order as GetAttribute.
                case "ATB":
                    {
                        bool found = false;
                        if (MyAttributes != null)
                            found = (MyAttributes.ContainsKey(nextElementId));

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

            if (resultElement != null)
            {
                childPath = ElementPath._RemoveFirstNode(childPath);
                bool purgedChildPath = string.IsNullOrEmpty(childPath);
                if (!purgedChildPath)
                {
                    resultElement = resultElement.GetChild(childPath);
                }
            }

            return resultElement;
        }
        #endregion

        #region version service
        /// <summary>
        /// Duplicates are detected by parameter.Id, so the first parameter with a given id wins and
        /// the one passed later is ignored. Parent is set only when the add succeeds.
        /// </summary>
        public void AddParameter(Parameter parameter)
        {
            if (parameter != null)
            {
                bool alreadyPresent = Parameters.ContainsKey(parameter.Id); // On utilise le dictionnaire de toutes les valorisations.
                if (!alreadyPresent)
                {
                    Parameters.Add(parameter);
                    parameter.Parent = this;
                }
            }
        }

        /// <summary>
        /// Methode permettant d'ajouter un sous groupe au groupe.
        /// </summary>
        /// <param name="subConfiguration">Le sous groupe a ajouter.</param>
        public void AddSubConfiguration(Configuration subConfiguration)
        {
            // An already present sub configuration keeps its current Parent; only a newly added
            // one is re-parented.
            if (subConfiguration != null)
            {
                bool alreadyPresent = SubConfigurations.ContainsKey(subConfiguration);
                if (!alreadyPresent)
                {
                    SubConfigurations.Add(subConfiguration);
                    subConfiguration.Parent = this;
                }
            }
        }
        #endregion

        #region explicit formats
        public override string UpdatePathes()
        {
            // Requires Parent to be set, otherwise this throws.
            return ElementPath._CreatePath(Parent.Path, "CFG", Id);
        }
        #endregion

        #region attributes management
        /// <summary>
        /// Gets the attributes.
        /// </summary>
        public override Dictionary<string, IExtendedAttribute> GetAttributes()
        {
            // Null when there are neither own nor linked attributes.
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
                        // Throws if a linked id duplicates an own attribute id.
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
            // The field leaves null only here, so the guarded reads elsewhere depend on
            // AddAttribute having run.
            if (linkedAttributes == null)
            {
                linkedAttributes = new Dictionary<string, IExtendedAttribute>();
            }

            // On peut ajouter l'attribut au groupe à condition que ce groupe ne le possède pas déjà.
            if (!LinkedAttributes.ContainsKey(localId))
            {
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
                return linkedAttributes;
            }
            set
            {
                linkedAttributes = value;
            }
        }

        //Liste des parametres inclus dans cette configuration.
        private ElementDictionary<Parameters.Parameter> Parameters
        {
            get
            {
                return parameters;
            }
            set
            {
                parameters = value;
            }
        }

        //Liste sur les sous Groupes inclus dans ce groupe.
        private ElementDictionary<Configuration> SubConfigurations
        {
            get
            {
                return subConfigurations;
            }
            set
            {
                subConfigurations = value;
            }
        }

        #endregion

        #region IConfiguration implementation Membres

        /// <summary>
        /// Gets the persistent enabled parameter attributes.
        /// </summary>
        /// <value></value>
        public string[] PersistentParameterAttributes
        {
            get
            {
                return persistentAttributes;
            }
        }

        /// <summary>
        /// Flag indiquant que cet élémént doit être persisté
        /// </summary>
        /// <value></value>
        public bool IsPersistent
        {
            get
            {
                return isPersistent;
            }
        }

        #endregion
    }
}
