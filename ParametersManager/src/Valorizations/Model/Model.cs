/*
 * Holds the valorized state of one model: its configurations, groups and file versions, and a
 * lookup table of the data type descriptors taken from the model descriptor. GetChild resolves
 * relative paths made of CFG, GRP and TYP nodes. It hands any remaining nodes to the child it
 * finds, so deeper levels resolve themselves. Once all children are added, UpdateLinks binds
 * attributes declared in the descriptor to configurations, their parameters and groups.
 * UpdateExternalLinks rebinds group parameter links that point into other models, possibly held by
 * other parameters manager bricks. UpdateLinks and UpdateExternalLinks read the descriptor
 * directly, so they have to run before ReleaseDescriptor clears it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Model;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Groups;

using Tools.Collection;

namespace ParametersManager.Valorizations.Model
{
    /// <summary>
    /// Effecter la classe Model
    /// </summary>
    internal sealed class Model : Element, IModel, Descriptors.IPersistent
    {
        #region Variables

        /// <summary>
        /// Ensemble des configurations
        /// </summary>
        private readonly ElementDictionary<Configurations.Configuration> configurations = new ElementDictionary<Configurations.Configuration>();

        /// <summary>
        /// Descripteur du modèle valorisé
        /// </summary>
        private IModelDescriptor descriptor = null;

        /// <summary>
        /// Fichiers du modèle valorisé
        /// </summary>
        private readonly DoubleDictionnary<string, string, Files.File> files;

        /// <summary>
        /// Ensemble des groupes
        /// </summary>
        private readonly ElementDictionary<Groups.Group> groups = new ElementDictionary<Groups.Group>();

        /// <summary>
        ///  Descripteurs des types de données présents dans le modèle valorisé, 
        ///  pour un accès facilité
        /// </summary>
        private readonly Descriptors.DataTypes.DataTypes dataTypes = new Descriptors.DataTypes.DataTypes();
        private bool saved = false;

        /// <summary>
        /// Starts as the constructor id but can be changed by ChangeValorizedModelId; it is what
        /// UpdatePathes writes after "MDL#", so the path node may differ from Id.
        /// </summary>
        private string valorizedModelId = string.Empty;

        /// <summary>
        /// Empty means "not overridden": the PMId getter then falls back to the base class value.
        /// </summary>
        private string valorizedPMId = string.Empty;

        #endregion Variables

        #region Constructeur et destructeur

        public Model(string myId, IModelDescriptor myDescriptor) : base(myId)
        {
            descriptor = myDescriptor;
            // Keyed by file name then version, so several versions of one file can coexist;
            // AddFile fills it.
            files = new DoubleDictionnary<string, string, Files.File>();
            valorizedModelId = myId;

            // Copies every data type descriptor into the local table so GetDataType and the TYP
            // branch of GetChild work without going back to the descriptor.
            IList<IDataType> dataTypeList = myDescriptor.GetDataTypes();
            foreach (IDataType dt in dataTypeList)
            {
                dataTypes.AddDescriptor(dt);
            }

            // Both flags are read once here; later changes on the descriptor are not seen by this
            // instance.
            IsPersistent = descriptor.IsPersistent;
            DescriptorReleaseEnabled = myDescriptor.DescriptorReleaseEnabled();
        }

        #endregion Constructeur et destructeur

        #region UseCase

        /// <summary>
        /// Mise à jour des données contenues dans le descriptor
        /// (création des dictionnaires de DataType)
        /// Cas d'utilisation : la valorisation du modèle est mis à jour pendant l'exécution d'Cyvalio.Integrator et il faut registrer les changements
        /// </summary>
        public void UpdateDataTypes()
        {
            // After ReleaseDescriptor has cleared the descriptor this does nothing, so updated
            // data types must be pulled in before the release.
            if (descriptor != null)
            {
                IList<IDataType> dataTypeList = descriptor.GetDataTypes();
                foreach (IDataType dt in dataTypeList)
                {
                    dataTypes.AddDescriptor(dt);
                }
            }
        }

        public Boolean Saved()
        {
            return saved;
        }

        /// <summary>
        /// Only affects the node produced by UpdatePathes; the dictionaries of the parent, which
        /// use Id, are not touched.
        /// </summary>
        public void ChangeValorizedModelId(string modelId)
        {
            valorizedModelId = modelId;
        }
        #endregion UseCase

        #region GetConfigurations

        /// <summary>
        /// Déterminer la liste des configurations
        /// </summary>
        /// <returns>liste des configurations</returns>
        public IList<IConfiguration> GetConfigurations()
        {
            // The lock covers only the copy; the returned list is a snapshot the caller can
            // iterate while configurations are added concurrently.
            lock (configurations)
            {
                IList<IConfiguration> retour = new List<IConfiguration>(configurations.Count);
                foreach (Configurations.Configuration configuration in configurations.Values)
                {
                    retour.Add(configuration);
                }

                return retour;
            }
        }

        #endregion GetConfigurations

        #region GetConfiguration

        /// <summary>
        /// Déterminer une configuration en particulier
        /// </summary>
        /// <param name="configurationId">id de la configuration</param>
        /// <returns>configuration</returns>
        public IConfiguration GetConfiguration(string configurationId)
        {
            lock (configurations)
            {
                // An unknown id returns null rather than throwing.
                IConfiguration retour = null;

                bool containsConfiguration = configurations.ContainsKey(configurationId);

                if (containsConfiguration)
                {
                    retour = configurations[configurationId];
                }

                return retour;
            }
        }

        #endregion GetConfiguration

        #region GetRootConfigurations

        /// <summary>
        /// Liste des configurations racines
        /// </summary>
        /// <returns>liste des configurations racines</returns>
        public IList<IConfiguration> GetRootConfigurations()
        {
            // Same snapshot pattern as GetConfigurations, keeping only configurations whose IsRoot
            // is true.
            lock (configurations)
            {
                IList<IConfiguration> retour = new List<IConfiguration>(configurations.Count);

                foreach (IConfiguration configuration in configurations.Values)
                {
                    if (configuration.IsRoot)
                    {
                        retour.Add(configuration);
                    }
                }

                return retour;
            }
        }

        #endregion GetRootConfigurations

        #region GetGroups

        /// <summary>
        /// Déterminer un groupes en particulier
        /// </summary>
        /// <param name="groupId">id du groupes</param>
        /// <returns>groupes</returns>
        public IGroup GetGroup(string groupId)
        {
            // Returns null for an unknown group id.
            lock (groups)
            {
                IGroup retour = null;

                bool containsGroup = groups.ContainsKey(groupId);

                if (containsGroup)
                {
                    retour = groups[groupId];
                }

                return retour;
            }
        }

        /// <summary>
        /// Liste des groupes racines
        /// </summary>
        /// <returns>liste des groupes racines</returns>
        public IList<IGroup> GetRootGroups()
        {
            // Snapshot of the groups flagged IsRoot, taken under the groups lock.
            lock (groups)
            {
                IList<IGroup> retour = new List<IGroup>(groups.Count);

                foreach (IGroup group in groups.Values)
                {
                    if (group.IsRoot)
                    {
                        retour.Add(group);
                    }
                }

                return retour;
            }
        }

        /// <summary>
        /// Liste des groupes
        /// </summary>
        /// <returns>liste des groupes</returns>
        public IList<IGroup> GetGroups()
        {
            // Snapshot of every group, taken under the groups lock.
            lock (groups)
            {
                IList<IGroup> retour = new List<IGroup>(groups.Count);

                foreach (Groups.Group group in groups.Values)
                {
                    retour.Add(group);
                }

                return retour;
            }
        }
        #endregion GetGroups

        #region GetDescriptor

        /// <summary>
        /// Obtient le IModelDescriptor dont hérite l'instance de IModel
        /// </summary>
        /// <returns>IModelDescriptor</returns>
        public IModelDescriptor GetDescriptor()
        {
            // Null once ReleaseDescriptor has cleared it.
            return descriptor;
        }

        #endregion GetDescriptor

        #region GetFileContent

        /// <summary>
        /// Obtenir une version existante du fichier
        /// </summary>
        /// <param name="fileName">nom du fichier</param>
        /// <param name="fileVersion">version du fichier</param>
        /// <returns>contenu normalisé du fichier</returns>
        public byte[] GetFileContent(string fileName, string fileVersion)
        {
            // The (name, version) pair must already exist; the check fires only in debug builds,
            // so callers should test FileExists first.
            Debug.Assert(files.ContainsKeys(fileName, fileVersion));

            return files[fileName, fileVersion].EncodeFileContent();
        }

        #endregion GetFileContent

        #region SetFileContent

        /// <summary>
        /// Mettre à jour le contenu d'un fichier et enregistrer la nouvelle version
        /// </summary>
        /// <param name="fileName">nom du fichier</param>
        /// <param name="fileVersion">version du fichier</param>
        /// <param name="fileContent">contenu normalisé du fichier</param>
        /// <returns>true / false</returns>
        public bool SetFileContent(string fileName, string fileVersion, byte[] fileContent)
        {
            // Same precondition as GetFileContent; the returned flag is the result of the file's
            // own SetFileContent.
            Debug.Assert(files.ContainsKeys(fileName, fileVersion));

            return files[fileName, fileVersion].SetFileContent(fileContent);
        }

        #endregion SetFileContent

        #region FileExists

        /// <summary>
        /// Déterminer l'existence ou non d'une version d'un fichier
        /// </summary>
        /// <param name="fileName">nom du fichier</param>
        /// <param name="fileVersion">version du fichier</param>
        /// <returns>true / false</returns>
        public bool FileExists(string fileName, string fileVersion)
        {
            return files.ContainsKeys(fileName, fileVersion);
        }

        #endregion FileExists

        #region GetChild

        /// <summary>
        /// Déterminer un élément enfant de "myself" en particulier
        /// </summary>
        /// <param name="childPath">chemin d'accès relatif de l'élément enfant</param>
        public override IElement GetChild(string childPath)
        {
            IElement retour = null;

            // Example: "CFG#C1|ATB#A1" gives type "CFG" and id "C1"; the configuration C1 is then
            // asked for "ATB#A1" by the common step after the switch.
            string firstNode = ElementPath._GetFirstNode(childPath);
            string elementType = ElementPath._GetFirstElementType(firstNode);
            string elementId = ElementPath._GetFirstElementId(firstNode);
            // Any other node type, including one without '#', leaves the result null.
            switch (elementType)
            {
                case "CFG":
                    bool containsConfiguration = configurations.ContainsKey(elementId);
                    if (containsConfiguration)
                    {
                        retour = configurations[elementId];
                    }
                    break;
                case "GRP":
                    bool containsGroup = groups.ContainsKey(elementId);
                    if (containsGroup)
                    {
                        retour = groups[elementId];
                    }
                    break;
                // A TYP path must be followed by an ATB node naming an inner attribute of the data
                // type, as in "TYP#T1|ATB#A1|...". The data type itself is never returned.
                case "TYP":
                    IDataType dataType = GetDataType(elementId);
                    IDataTypeChildAccess dataTypeChildAccess = dataType as IDataTypeChildAccess;
                    if (dataTypeChildAccess != null)
                    {
                        // The TYP node is removed here so that the common step below removes the
                        // ATB node next. For "TYP#T1|ATB#A1|X" the search continues with "X".
                        childPath = ElementPath._RemoveFirstNode(childPath);
                        elementType = ElementPath._GetFirstElementType(childPath);
                        elementId = ElementPath._GetFirstElementId(childPath);
                        if (elementType == "ATB")
                        {
                            retour = dataTypeChildAccess.GetInnerAttribute(elementId);
                        }
                    }

                    break;
            }

            // Each level removes only its own first node and delegates the rest, so a path
            // descends one node per GetChild call.
            if (retour != null)
            {
                childPath = ElementPath._RemoveFirstNode(childPath);

                //If there are additional nodes, the serach continue
                if (!string.IsNullOrEmpty(childPath))
                {
                    retour = retour.GetChild(childPath);
                }
            }

            return retour;
        }

        #endregion GetChild

        #region ReleaseDescriptor

        /// <summary>
        /// Relâcher le descripteur
        /// </summary>
        public void ReleaseDescriptor()
        {
            // When release is disabled the call has no effect and the descriptor stays available.
            if (DescriptorReleaseEnabled)
                descriptor = null;
        }

        public bool DescriptorReleaseEnabled
        {
            get;
            set;
        }
        #endregion ReleaseDescriptor

        #region GetDataType

        /// <summary>
        /// Déterminer un type de données existant
        /// </summary>
        /// <param name="dataTypeId">id du typz</param>
        /// <returns>descripteur d'un type</returns>
        public IDataType GetDataType(string dataTypeId)
        {
            // Returns whatever the table gives for an id it does not hold; the table is filled by
            // the constructor and UpdateDataTypes.
            return dataTypes != null ? dataTypes.GetDescriptor(dataTypeId) : null;
        }

        #endregion GetDataType

        #region AddConfiguration
        /// <summary>
        /// Null and already present configurations are ignored. The Parent link is set only for a
        /// newly added configuration, so re-adding one never re-parents it.
        /// </summary>
        public void AddConfiguration(Configurations.Configuration configuration)
        {
            if (configuration != null)
            {
                lock (configurations)
                {
                    bool containsConfiguration = configurations.ContainsKey(configuration);

                    if (!containsConfiguration)
                    {
                        //Add the configuration to the model
                        configurations.Add(configuration);
                        configuration.Parent = this;
                    }
                }
            }
        }
        #endregion AddConfiguration

        #region AddGroup

        /// <summary>
        /// Same rules as AddConfiguration: null and duplicates are skipped, and Parent is set only
        /// when the group is actually added.
        /// </summary>
        public void AddGroup(Groups.Group group)
        {
            if (group != null)
            {
                lock (groups)
                {
                    bool containsGroup = groups.ContainsKey(group);

                    if (!containsGroup)
                    {
                        //Add the group to the model
                        groups.Add(group);
                        group.Parent = this;
                    }
                }
            }
        }

        #endregion AddGroup

        #region AddFile

        /// <summary>
        /// Ajouter une version de fichier (non obligatoirement présente dans son conteneur .ein)
        /// </summary>
        /// <param name="file"></param>
        public void AddFile(Files.File file)
        {
            // A file version may be added once: a repeated (name, version) pair trips the
            // assertion in debug builds.
            Debug.Assert(file != null);

            string fileName = file.GetName();
            string fileVersion = file.GetVersion();
            Debug.Assert(!files.ContainsKeys(fileName, fileVersion));
            files.Add(fileName, fileVersion, file);
        }

        #endregion AddFile

        #region UpdateId

        /// <summary>
        /// Returns the node naming this model in a path, for example "MDL#M1"; it uses
        /// valorizedModelId rather than Id.
        /// </summary>
        public override string UpdatePathes()
        {
            return  "MDL#" + valorizedModelId;
        }

        /// <summary>
        /// A value set through this property takes precedence; an empty one restores the inherited
        /// PMId.
        /// </summary>
        public override string PMId 
        {
            get 
            {
                if (string.IsNullOrEmpty(valorizedPMId))
                {
                    return base.PMId;
                }

                return valorizedPMId;
            }
            set 
            { 
                valorizedPMId = value ;
            }
        }

	    #endregion UpdateId

        #region Update linked elements

        /// <summary>
        /// Links come from the descriptor as maps from local id to a path relative to this model,
        /// and are resolved with GetChild. Only results that are Attributes.Attribute are bound;
        /// unresolved paths are skipped silently. A descriptor is needed for every configuration
        /// and group here.
        /// </summary>
        public void UpdateLinks()
        {
            foreach (Configurations.Configuration configuration in configurations.Values)
            {
                Descriptors.Configurations.IConfigurationDescriptor configDescriptor = descriptor.GetConfigurationDescriptor(configuration.Id);
                IDictionary<string, string> links = configDescriptor.GetLinksToAttribute();
                foreach (KeyValuePair<string, string> link in links) 
                {
                    Attributes.Attribute attribute = GetChild(link.Value) as Attributes.Attribute;
                    if (attribute != null)
                    {
                        configuration.AddAttribute(link.Key, attribute);
                    }
                }

                // Keyed by parameter id; each inner map again goes from local id to an attribute
                // path, bound to that parameter of the configuration.
                IDictionary<string, IDictionary<string, string>> paramLinks = configDescriptor.GetParameterLinksToAttribute();
                foreach (KeyValuePair<string, IDictionary<string, string>> paramLink in paramLinks)
                {
                    Parameters.Parameter parameter = configuration.GetParameter(paramLink.Key) as Parameters.Parameter;
                    if (parameter != null)
                    {
                        foreach (KeyValuePair<string, string> link in paramLink.Value)
                        {
                            Attributes.Attribute attribute = GetChild(link.Value) as Attributes.Attribute;
                            if (attribute != null)
                            {
                                parameter.AddAttribute(link.Key, attribute);
                            }
                        }
                    }
                }
            }

            foreach (Groups.Group group in groups.Values)
            {
                Descriptors.Groups.IGroupDescriptor groupDescriptor = descriptor.GetGroupDescriptor(group.Id);
                IDictionary<string, string> links = groupDescriptor.GetLinksToAttribute();
                foreach (KeyValuePair<string, string> link in links)
                {
                    Attributes.Attribute attribute = GetChild(link.Value) as Attributes.Attribute;
                    if (attribute != null)
                    {
                        group.AddAttribute(link.Key, attribute);
                    }
                }                
            }
        }

        public void UpdateExternalLinks(Architecture.ParametersManagerBrick owner)
        {
            foreach (Groups.Group group in groups.Values)
            {
                Descriptors.Groups.IGroupDescriptor groupDescriptor = descriptor.GetGroupDescriptor(group.Id);
                // Each value is a full path to a parameter, such as "DEV#D1|MDL#M1|GRP#G1|PRM#P1",
                // optionally without the DEV node.
                IDictionary<string, string> links = groupDescriptor.GetLinksToParameter();
                foreach (KeyValuePair<string, string> link in links)
                {
                    string fullPath = link.Value;
                    string deviceChildPath = string.Empty;
                    string devicePath = "DEV#";
                    string modelPath = "MDL#";
                    string modelId = string.Empty;
                    string modelChildPath = string.Empty;
                    IModel model = null;
                    if (fullPath.StartsWith(devicePath))
                    {
                        // For "DEV#D1|MDL#M1|..." the device node is "DEV#D1". Replace removes it
                        // and Substring(1) drops the leading '|', leaving "MDL#M1|...".
                        deviceChildPath = fullPath.Substring(0, fullPath.IndexOf("|"));
                        fullPath = fullPath.Replace(deviceChildPath, string.Empty).Substring(1);
                    }

                    if ( fullPath.StartsWith( modelPath))
                    {
                        // From "MDL#M1|GRP#G1|PRM#P1" this gives model id "M1" and model child
                        // path "GRP#G1|PRM#P1". Without an MDL node both stay empty.
                        string firstPart = fullPath.Substring(0, fullPath.IndexOf("|"));
                        modelId = firstPart.Replace(modelPath, string.Empty);
                        modelChildPath = fullPath.Replace(firstPart, string.Empty).Substring(1);
                    }

                    if (!string.IsNullOrEmpty(deviceChildPath))
                    {
                        // With a device node, the model is searched in every registered brick
                        // whose owner id ends with that node. The first brick holding the model
                        // wins.
                        IList<Architecture.ParametersManagerBrick> bricks = owner.Kernel.ElementsProvider.GetElements<Architecture.ParametersManagerBrick>();
                        foreach (Architecture.ParametersManagerBrick pmb in bricks)
                        {
                            if (pmb.ArchitectureOwner != null)
                            {
                                if (pmb.ArchitectureOwner.Id.EndsWith(deviceChildPath))
                                {
                                    IModel tempModel = pmb.GetModel(modelId);
                                    if (tempModel != null)
                                    {
                                        model = tempModel;
                                        break;
                                    }
                                }
                            }
                        }
                    }else
                    {
                        // Without a device node the model is looked up in the owning brick only.
                        model = owner.GetModel(modelId);
                    }

                    // With a model and a child path the old link is always removed, then restored
                    // only if the path still resolves to a Parameter. With a model but an empty
                    // child path the link is left unchanged.
                    if (model != null && !string.IsNullOrEmpty(modelChildPath))
                    {
                        Parameters.Parameter parameter = model.GetChild(modelChildPath) as Parameters.Parameter;
                        // remove link to parameter
                        group.RemoveParameter(link.Key);
                        if (parameter != null)
                        {
                            // find new parameter
                            group.AddParameter(parameter, link.Key);
                        }
                    }
                    else if (model == null)
                    {
                        // remove link to parameter
                        group.RemoveParameter(link.Key);
                    }
                }
            }         
        }

        /// <summary>
        /// Set once by the constructor from the descriptor.
        /// </summary>
        public bool IsPersistent
        {
            get;
            private set;
        }

	    #endregion Update linked elements
    }
}
