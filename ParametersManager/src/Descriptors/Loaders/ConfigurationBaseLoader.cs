namespace ParametersManager.Descriptors.Loaders
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using ParametersManager.Descriptors.Attributes;
    using ParametersManager.Descriptors.Configurations;
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Descriptors.Parameters;
    using ParametersManager.Descriptors.RemoteAccess;
    using ParametersManager.Valorizations;
    using System.Xml;


    /// <summary>
    /// Définit la classe standard d'un chargeur d'instance de configuration.
    /// </summary>
    /// <LastChangeIn>1.5.2</LastChangeIn>
    internal class ConfigurationBaseLoader : Loader, AttributeReferenceLoader.IPropertyDatasSetter,
                                                     ParameterReferenceLoader.IAttributeDatasSetter
    {
        #region Constantes

        /// <summary>
        /// 1.4.2 : Constante donnant le nom de l'attribut identificateur de la configuration déclarée.
        /// </summary>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        private const string _XML_CONFIGURATION_ID_ATTRIBUTE_NAME = "id";

        /// <summary>
        /// 1.4.2 : Constante donnant le nom de l'attribut identificateur du template associé.
        /// </summary>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        private const string _XML_CONFIGURATION_TEMPLATE_ID_ATTRIBUTE_NAME = "templateId";

        /// <summary>
        /// 1.5.4 : Constante donnant le nom de l'attribut booléen indiquant si l'instance est persistante.
        /// </summary>
        /// <LastChangeIn>1.5.4</LastChangeIn>
        private const string _XML_CONFIGURATION_IS_PERSISTENT = "isPersistent";

        /// <summary>
        /// 1.5.4 : Constante donnant le nom de l'attribut donnant la liste des attributs à rendre persistants.
        /// </summary>
        /// <LastChangeIn>1.5.4</LastChangeIn>
        private const string _XML_CONFIGURATION_PERSISTENT_ATTRIBUTES = "persistentAttributes";

        /// <summary>
        /// 1.7.0 : Constante décrivant un message d'erreur pour un type de lien de donnée externe inattendu.
        /// </summary>
        /// <LastChangeIn>1.7.0</LastChangeIn>
        protected const string _DebugErrorMsgUnexpectedExternalLinkType = "{0}-{1} : can not manage the external link type \"{2}\".";

        /// <summary>
        /// Constante donnant le nom de la fonction.
        /// </summary>
        /// <LastChangeIn>1.5.3</LastChangeIn>
        protected const string _FunctionNameLoadConfigurationDatas = "LoadConfigurationDatas";

        #endregion

        #region Accesseurs

        #endregion

        #region Attributs

        /// <summary>
        /// Loader d'attribut de configuration.
        /// </summary>
        /// <description>
        /// Un attribut de configuration est le regroupement d'un attribut fils qui possède au moins
        /// une de ses propriétés qui a été redéfini ou complété via la configuration.
        /// </description>
        /// <LastChangeIn>1.6.0</LastChangeIn>
        private readonly AttributeReferenceLoader attributeReferenceLoader = null;

        /// <summary>
        /// 1.7.0 : Chargeur de déclaration d'un lien sur un attribut.
        /// </summary>
        /// <LastChangeIn>1.7.0</LastChangeIn>
        private readonly AttributeLinkLoader attributeLinkLoader;

        /// <summary>
        /// 1.5.2 : Chargeur de référence de paramètres.
        /// </summary>
        /// <description>
        /// 1.5.2 : Chargement des paramètres en mode étendu (paramètres instanciés).
        /// </description>
        /// <LastChangeIn>1.5.2</LastChangeIn>
        private readonly ParameterReferenceLoader parameterReferenceLoader = null;

        /// <summary>
        /// Chargeur du contenu d'une sous-configuration.
        /// </summary>
        /// <LastChangeIn>1.5.2</LastChangeIn>
        private readonly SubConfigurationLoader subConfigurationLoader = null;

        #endregion

        #region Constructeurs & Destructeurs

        /// <summary>
        /// Constructeur à partir d'un masque.
        /// </summary>
        /// <param name="myLoaderName">
        /// Nom du chargeur.
        /// </param>
        /// <param name="myLoadingContext">
        /// 1.4.1 : Contexte de chargement.
        /// </param>
        /// <LastChangeIn>1.6.0</LastChangeIn>
        public ConfigurationBaseLoader(string myLoaderName, ILoadingContext myLoadingContext)
            : base(myLoaderName, myLoadingContext)
        {
            // The construction runs under the lock, so the four sub-loaders and their callbacks
            // are all in place before any load can start.
            lock (this.lockObject)
            {
                this.ItemXmlAttributeName = _XML_CONFIGURATION_ID_ATTRIBUTE_NAME;

                // The attribute reference and parameter reference loaders get this instance as
                // their setter. Their nested defaults and ranges are then sent to the
                // configuration held in Context.
                this.attributeReferenceLoader = new AttributeReferenceLoader(this.Context);
                this.attributeLinkLoader = new AttributeLinkLoader(this.Context);
                this.parameterReferenceLoader = new ParameterReferenceLoader(this.Context);
                this.subConfigurationLoader = new SubConfigurationLoader(this.Context);

                // These callbacks read Context.ConfigurationDescriptor,
                // Context.AttributeDescriptor and Context.ParameterDescriptor. They only work
                // while LoadConfiguration and its reference cases have those set.
                this.attributeReferenceLoader.PropertyDatasSetter = this;
                this.parameterReferenceLoader.AttributeDatasSetter = this;

                // The order of registration sets which loaders are tried. Each child element is
                // sent through the switch by loader name.
                RegisterLoader(this.attributeReferenceLoader);
                RegisterLoader(this.parameterReferenceLoader);
                RegisterLoader(this.subConfigurationLoader);
                RegisterLoader(this.attributeLinkLoader);
            } // lock (this.lockObject)
        } // CONSTRUCTOR : ConfigurationBaseLoader.ConfigurationBaseLoader

        #endregion

        #region Méthodes Protected

        /// <summary>
        /// 1.4.1 : Chargement des informations de l'instance de configuration.
        /// </summary>
        /// <param name="configurationDescriptor">
        /// Descripteur de configuration à valoriser à coup sûr via la source de données ou pas (null) s'il doit être créé.
        /// </param>
        /// <param name="xmlReader">
        /// Moteur de lecture du document XML.
        /// </param>
        /// <LastChangeIn>1.5.2</LastChangeIn>
        private void LoadConfigurationDatas(ConfigurationDescriptor configurationDescriptor, XmlReader xmlReader)
        {
            // Boucle de lecture sur le document XML pour trouver les données ...
            bool canRead = xmlReader.Read();

            // The walk runs until the end of the reader. LoadConfiguration receives a subtree
            // reader, so it stays inside one configuration element.
            while(true == canRead)
            {
                // Recherche du chargeur capable de charger l'élément actuellement pointé ...
                Loader matchingLoader = this.FindMatchingRegisteredLoader(xmlReader);

                // Si un chargeur a été trouvé ...
                if (null != matchingLoader)
                {
                    // Test du type de chargeur pour déterminer l'action à mettre en oeuvre ...
                    switch (matchingLoader.Name)
                    {
                        // An attribute reference adds a model attribute to the configuration, then
                        // applies optional overrides for the data type, default value, range and
                        // external link, and finally loads the property children.
                        case "AttributeReference":
                            string attributeReferenceAttributeReference = this.attributeReferenceLoader.ReadItemId(xmlReader);

                            // A missing, empty or unknown attribute reference is skipped without
                            // error.
                            if (null != attributeReferenceAttributeReference)
                            {
                                bool isAttributeReferenceAttributeReferenceEmpty = string.IsNullOrEmpty(attributeReferenceAttributeReference);

                                // Si l'identifiant est valide ...
                                if (false == isAttributeReferenceAttributeReferenceEmpty)
                                {
                                    // Recherche du descripteur de l'attribut correspondant dans le modèle ...
                                    AttributeDescriptor addedAttributeDescriptor = (AttributeDescriptor)this.Context.ModelDescriptor.GetAttributeDescriptor(attributeReferenceAttributeReference);

                                    // Si le descripteur est correct ...
                                    if (null != addedAttributeDescriptor)
                                    {
                                        // Positionnement du contexte du descripteur de l'attribut via le contexte
                                        // de chargement afin de permettre l'accès aux descripteurs de propriété inclus
                                        // dans cet attribut ...
                                        this.Context.AttributeDescriptor = addedAttributeDescriptor;

                                        // Obtention du type de la donnée indiquée pour l'attribut ...
                                        IDataType addedAttributeDataType = null;
                                        // A data type given on the reference is optional. When it
                                        // is missing or unknown, AddAttribute receives null as the
                                        // data type.
                                        string attributeReferenceDataType = this.attributeReferenceLoader.ReadDataType(xmlReader);

                                        if (null != attributeReferenceDataType)
                                        {
                                            addedAttributeDataType = this.Context.ModelDescriptor.GetDataType(attributeReferenceDataType);
                                        } // if (null != attributeReferenceDataType)

                                        // Ajout de l'attribut à la configuration en cours, avec les informations du descripteur
                                        // de l'attribut fils.
                                        configurationDescriptor.AddAttribute(attributeReferenceAttributeReference,
                                                                             addedAttributeDescriptor,
                                                                             addedAttributeDataType);

                                        // 1.4.1 : Lecture de la valeur par défaut de l'attribut de configuration en cours de chargement ...
                                        string addedAttributeDefaultValue = this.attributeReferenceLoader.ReadDefaultValue(xmlReader);

                                        // The default value and range here are set by attribute
                                        // id, so they come after AddAttribute has registered that
                                        // id.
                                        if (null != addedAttributeDefaultValue)
                                        {
                                            // Affectation de la valeur par défaut ...
                                            configurationDescriptor.SetAttributeDefaultValue(attributeReferenceAttributeReference, addedAttributeDefaultValue);
                                        } // if (null != addedAttributeDefaultValue)

                                        // 1.4.1 : Lecture de la plage de valeurs autorisée pour l'attribut de configuration en cours de chargement ...
                                        string addedAttributeRange = this.attributeReferenceLoader.ReadRange(xmlReader);

                                        if (null != addedAttributeRange)
                                        {
                                            // Affectation de la plage de valeurs autorisée ...
                                            configurationDescriptor.SetAttributeRange(attributeReferenceAttributeReference, addedAttributeRange);
                                        } // if (null != range)

                                        // 1.7.0 : Obtention du type de lien externe ...
                                        string externalLinkType = this.attributeReferenceLoader.ReadExternalLinkType(xmlReader);
                                        // The link type string is turned into a LinkType enum. The
                                        // switch below acts only on None, Public and Remote.
                                        ExternalLinkData.LinkType linkType = ExternalLinkData._GetLinkTypeFromString(externalLinkType);

                                        ExternalLinkData externalLinkData = null;

                                        // On regarde ce que c'est comme type de lien ...
                                        switch(linkType)
                                        {
                                            // With no external link, nothing is set on the
                                            // attribute.
                                            case ExternalLinkData.LinkType.None:
                                                // Aucun lien externe à chercher ...
                                                break;

                                            // A public link uses the publicLinkPath XML attribute
                                            // as is. When it is absent, a path is built from the
                                            // ids of the parameter manager, model, configuration
                                            // and attribute.
                                            case ExternalLinkData.LinkType.Public:
                                                // 1.7.0 : C'est un lien public, on doit obtenir le chemin public ...
                                                string publicLinkPath = xmlReader.GetAttribute("publicLinkPath");

                                                // Si le chemin public n'est pas renseigné ...
                                                if (null == publicLinkPath)
                                                {
                                                    // Création du nœud représentant le paramètre manager ...
                                                    string parameterManagerNode = ElementPath._CreateNode("PMM",
                                                                                                          this.Context.ParameterManagerPort.Owner.Id);

                                                    // Création du nœud représentant le modèle ...
                                                    string modelNode = ElementPath._CreateNode("MDL",
                                                                                               this.Context.ModelDescriptor.Id);

                                                    // Création du nœud représentant la configuration ...
                                                    string configurationNode = ElementPath._CreateNode("CFG",
                                                                                                       this.Context.ConfigurationDescriptor.Id);

                                                    // Création du nœud représentant l'attribut ...
                                                    string attributeNode = ElementPath._CreateNode("ATB",
                                                                                                   attributeReferenceAttributeReference);

                                                    // Construction du chemin public ...
                                                    publicLinkPath = ElementPath._CreatePathFromNodes(parameterManagerNode,
                                                                                                      modelNode,
                                                                                                      configurationNode,
                                                                                                      attributeNode);
                                                } // if (null == publicLinkPath)

                                                // Création du lien sur donnée externe ...
                                                externalLinkData = new ExternalLinkDataPublic(this.Context.DomainId, publicLinkPath);
                                                // Building the default path reads
                                                // Context.ConfigurationDescriptor, which
                                                // LoadConfiguration sets before this walk starts.
                                                break;

                                            // A remote link only records the path type read from
                                            // the XML. It does not resolve any path at load time.
                                            case ExternalLinkData.LinkType.Remote:
                                                // Obtention du type de chemin distant à utiliser ...
                                                string remoteLinkPathType = this.attributeReferenceLoader.ReadRemoteLinkPathType(xmlReader);

                                                // Création du lien sur donnée externe ...
                                                externalLinkData = new ExternalLinkDataRemote(remoteLinkPathType);
                                                break;

                                            // An unexpected link type only triggers a Debug.Fail.
                                            // In release builds the attribute is loaded with no
                                            // external link.
                                            default:
                                                // The message has the form "type-function : can not
                                                // manage the external link type "name"".
                                                Debug.Fail(string.Format(CultureInfo.InvariantCulture,
                                                                         ConfigurationBaseLoader._DebugErrorMsgUnexpectedExternalLinkType,
                                                                         this.GetType().FullName,
                                                                         ConfigurationBaseLoader._FunctionNameLoadConfigurationDatas,
                                                                         Enum.GetName(typeof(ExternalLinkData.LinkType), linkType)));
                                                break;
                                        } // switch(linkType)

                                        // Si un lien externe est susceptible d'exister ...
                                        if (null != externalLinkData)
                                        {
                                            // Positionnement de la donnée de lien externe sur l'attribut ...
                                            configurationDescriptor.SetAttributeExternalLinkData(attributeReferenceAttributeReference, externalLinkData);
                                        } // if (null != externalLinkData)

                                        // Si la lecteur XML est susceptible de contenir les partitions
                                        // relatives aux propriétés de l'attribut en cours de chargement ...
                                        XmlReader subtreeReader = xmlReader.ReadSubtree();

                                        // Si une information est disponible dans la partition lue ...
                                        bool canReadSubTreeDatas = subtreeReader.Read();

                                        // Si la partition est susceptible d'être chargée ...
                                        if (true == canReadSubTreeDatas)
                                        {
                                            // Chargement du descripteur ...
                                            this.attributeReferenceLoader.LoadAttribute(addedAttributeDescriptor, subtreeReader);
                                        } // if (true == canReadSubTreeDatas)

                                        // Closing the subtree reader leaves the main reader on the
                                        // end of the reference element, so the property children
                                        // are not read a second time by this loop.
                                        subtreeReader.Close();

                                        // Remise à zéro du contexte du descripteur d'attribut ...
                                        this.Context.AttributeDescriptor = null;
                                    } // if (null != addedAttributeDescriptor))
                                } // if (false == isAttributeReferenceAttributeReferenceEmpty)
                            } // if (null != attributeReferenceAttributeReference)
                            break;

                        // A link is only added when both the id and the path are non-empty.
                        // Otherwise the element is dropped without error.
                        case "AttributeLink":
                            // Obtention du chemin du lien à créer ...
                            string attributeIdentifierLink = this.attributeLinkLoader.ReadItemId(xmlReader);
                            // The path is read before the emptiness checks. A null value from
                            // either read is treated the same as an empty one.
                            string attributePathLink = this.attributeLinkLoader.ReadPath(xmlReader);

                            // Si les informations sont correctes ...
                            bool isAttributeIdentifierLinkEmpty = string.IsNullOrEmpty(attributeIdentifierLink);
                            bool isAttributePathLinkEmpty = string.IsNullOrEmpty(attributePathLink);
                            // Both values must be present. For example, an id with no path gives
                            // false, and no link is added.
                            bool canAddAttributeLink = ((false == isAttributeIdentifierLinkEmpty) &&
                                                        (false == isAttributePathLinkEmpty));

                            // Si le type de donnée déclaré est un lien et que le lien pointe sur un chemin correct ...
                            if (true == canAddAttributeLink)
                            {
                                // Ajout d'un lien sur attribut dans la configuration via le descripteur créé ...
                                configurationDescriptor.AddLinkToAttribute(attributeIdentifierLink, attributePathLink);
                            } // if (true == canAddAttributeLink)
                            break;

                        // A parameter reference adds the model parameter, then loads its attribute
                        // children. The callbacks receive them through
                        // Context.ParameterDescriptor.
                        case "ParameterReference":
                            string attributeReferenceParameterReference = this.parameterReferenceLoader.ReadItemId(xmlReader);

                            // A missing, empty or unknown parameter reference is skipped without
                            // error.
                            if (null != attributeReferenceParameterReference)
                            {
                                bool isAttributeReferenceParameterReferenceEmpty = string.IsNullOrEmpty(attributeReferenceParameterReference);

                                // Si l'identifiant est valide ...
                                if (false == isAttributeReferenceParameterReferenceEmpty)
                                {
                                    // Recherche du descripteur de l'attribut correspondant dans le modèle ...
                                    ParameterDescriptor addedParameterDescriptor = (ParameterDescriptor)this.Context.ModelDescriptor.GetParameterDescriptor(attributeReferenceParameterReference);

                                    // Si le descripteur est correct ...
                                    if (null != addedParameterDescriptor)
                                    {
                                        // Positionnement du contexte du descripteur de l'attribut via le contexte
                                        // de chargement afin de permettre l'accès aux descripteurs de propriété inclus
                                        // dans ce paramètre ...
                                        this.Context.ParameterDescriptor = addedParameterDescriptor;

                                        // Ajout du paramètre à la configuration en cours, avec les informations du descripteur
                                        // du paramètre fils.
                                        configurationDescriptor.AddParameterDescriptor(addedParameterDescriptor);

                                        // Si la lecteur XML est susceptible de contenir les partitions
                                        // relatives aux attributs du paramètre en cours de chargement ...
                                        XmlReader subtreeReader = xmlReader.ReadSubtree();

                                        // Si une information est disponible dans la partition lue ...
                                        bool canReadSubTreeDatas = subtreeReader.Read();

                                        // Si la partition est susceptible d'être chargée ...
                                        if (true == canReadSubTreeDatas)
                                        {
                                            // Chargement du descripteur ...
                                            this.parameterReferenceLoader.LoadParameter(addedParameterDescriptor, subtreeReader);
                                        } // if (true == canReadSubTreeDatas)

                                        // Context.ParameterDescriptor is reset after the subtree,
                                        // so callbacks made outside a parameter block do not refer
                                        // to a previous parameter.
                                        subtreeReader.Close();

                                        // Remise à zéro du contexte du descripteur de paramètre ...
                                        this.Context.ParameterDescriptor = null;
                                    } // if (null != addedParameterDescriptor))
                                } // if (false == isAttributeReferenceAttributeReferenceEmpty)
                            } // if (null != attributeReferenceAttributeReference)
                            // Parameters must already exist in the model. A reference to one
                            // declared later in the document is dropped.
                            break;

                        // A sub-configuration is added with only the result of the lookup. No
                        // descriptor is created here.
                        case "SubConfiguration":
                            // Sub-configurations must be loaded before the configurations that
                            // refer to them, because only an existing descriptor can be found.
                            string subConfigurationItemId = this.subConfigurationLoader.ReadItemId(xmlReader);

                            // A missing or empty id skips the element. A non-empty but unknown id
                            // is still passed on to AddSubConfigurationDescriptor.
                            if (null != subConfigurationItemId)
                            {
                                bool isSubConfigurationItemIdEmpty = string.IsNullOrEmpty(subConfigurationItemId);

                                // Si l'identifiant est valide ...
                                if (false == isSubConfigurationItemIdEmpty)
                                {
                                    // Recherche du descripteur de la sous-configuration correspondante dans le modèle ...
                                    ConfigurationDescriptor addedSubConfigurationDescriptor = (ConfigurationDescriptor)this.Context.ModelDescriptor.GetConfigurationDescriptor(subConfigurationItemId);

                                    // Ajout de la sous-configuration ...
                                    configurationDescriptor.AddSubConfigurationDescriptor(addedSubConfigurationDescriptor);
                                } // if (false == isSubConfigurationItemIdEmpty)
                            } // if (null != subConfigurationItemId)
                            // Any matched loader name other than the four cases above is ignored.
                            break;
                    } // switch (matchingLoader.Name)
                } // if (null != matchingLoader)

                // Recherche de l'élement suivant du document XML ...
                canRead = xmlReader.Read();
            } // while(true == canRead)
        } // METHOD : ConfigurationBaseLoader.LoadConfigurationDatas

        #endregion

        #region Méthodes Privées

        /// <summary>
        /// 1.5.4 : Lecture du flag indiquant si l'instance de la configuration est persistante.
        /// </summary>
        /// <param name="xmlReader">
        /// Moteur de lecture du document XML.
        /// </param>
        /// <returns>
        /// Information présente dans le document XML.
        /// </returns>
        /// <LastChangeIn>1.5.4</LastChangeIn>
        /// <UnitTested>1.4.1.6</UnitTested>
        public virtual bool ReadIsPersistentFlag(XmlReader xmlReader)
        {
            // A missing, malformed or non-boolean isPersistent value makes the configuration
            // non-persistent, because TryParse leaves the result false.
            lock (this.lockObject)
            {
                // The default is non-persistent.
                bool result = false;

                // Lecture de l'attribut de persistance de l'instance ...
                string attributeValue = this.ReadAttributeValue(_XML_CONFIGURATION_IS_PERSISTENT, xmlReader);

                // Conversion ...
                bool.TryParse(attributeValue, out result);

                // Both "true" and "True" parse as persistent, since bool.TryParse ignores case.
                return result;
            } // lock (this.lockObject)
        } // PUBLIC VIRTUAL METHOD : ConfigurationBaseLoader.ReadIsPersistentFlag

        /// <summary>
        /// 1.5.4 : Lecture de l'information d'identifiants d'attributs à rendre persistants.
        /// </summary>
        /// <param name="xmlReader">
        /// Moteur de lecture du document XML.
        /// </param>
        /// <returns>
        /// Liste d'identifiants d'attributs à rendre persistants si trouvée, null sinon.
        /// </returns>
        /// <LastChangeIn>1.5.4</LastChangeIn>
        public virtual string[] ReadPersistentAttributes(XmlReader xmlReader)
        {
            // The list is separated by ";" and empty entries are dropped. For example, "a;;b;"
            // gives ["a", "b"].
            lock (this.lockObject)
            {
                // Null, not an empty array, means that no persistent attributes were declared.
                string[] result = null;

                // Lecture de la liste des attributs persistants de l'instance ...
                string attributeValue = this.ReadAttributeValue(_XML_CONFIGURATION_PERSISTENT_ATTRIBUTES, xmlReader);

                // Si des identifiants d'attributs sont disponibles ...
                if (false == string.IsNullOrEmpty(attributeValue))
                {
                    // On tente d'en extraire une liste ...
                    result = attributeValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                } // if (false == string.IsNullOrEmpty(attributeValue))

                // An attribute that holds only separators, such as ";;", returns an empty array
                // and not null.
                return result;
            } // lock (this.lockObject)
        } // PUBLIC VIRTUAL METHOD : ConfigurationBaseLoader.ReadPersistentAttributes

        #endregion

        #region Méthodes Publiques

        /// <summary>
        /// 1.5.2 : Enregistrement de la valeur par défaut d'un attribut.
        /// </summary>
        /// <param name="attributeId">
        /// Identifiant de l'attribut concerné.
        /// </param>
        /// <param name="attributeValue">
        /// Valeur par défaut.
        /// </param>
        /// <LastChangeIn>1.5.2</LastChangeIn>
        public void SetAttributeDefaultValue(string attributeId, string attributeValue)
        {
            // This is a callback from the attribute reference loader. It writes into the
            // configuration currently held in Context, so it must only run during
            // LoadConfiguration.
            lock (this.lockObject)
            {
                // Context.ConfigurationDescriptor is null outside LoadConfiguration.
                this.Context.ConfigurationDescriptor.SetAttributeDefaultValue(attributeId, attributeValue);
            } // lock (this.lockObject)
        } // PUBLIC METHOD : ConfigurationBaseLoader.SetAttributeDefaultValue

        /// <summary>
        /// 1.5.2 : Enregistrement de la plage de valeurs autorisée pour un attribut.
        /// </summary>
        /// <param name="attributeId">
        /// Identifiant de l'attribut concerné.
        /// </param>
        /// <param name="attributeRange">
        /// Plage autorisée.
        /// </param>
        /// <LastChangeIn>1.5.2</LastChangeIn>
        public void SetAttributeRange(string attributeId, string attributeRange)
        {
            // Like the default value callback, this depends on Context.ConfigurationDescriptor
            // being set.
            lock (this.lockObject)
            {
                this.Context.ConfigurationDescriptor.SetAttributeRange(attributeId, attributeRange);
            } // lock (this.lockObject)
        } // PUBLIC METHOD : ConfigurationBaseLoader.SetAttributeRange

        /// <summary>
        /// 1.7.0 : Positionnement des informations d'accès aux données externes d'un attribut de configuration.
        /// </summary>
        /// <param name="attributeId">Identifiant de l'attribut concerné.</param>
        /// <param name="linkData">Information de liaison.</param>
        /// <LastChangeIn>1.7.0</LastChangeIn>
        public void SetAttributeExternalLinkData(string attributeId, ExternalLinkData linkData)
        {
            // Both the configuration and the parameter held in Context must be set, so this only
            // works inside a ParameterReference subtree.
            lock (this.lockObject)
            {
                // The link data is keyed by the current parameter id together with the attribute
                // id.
                this.Context.ConfigurationDescriptor.SetParameterAttributeExternalLinkData(this.Context.ParameterDescriptor.Id,
                                                                                                attributeId,
                                                                                                linkData);
            } // lock (this.lockObject)
        } // METHOD : ConfigurationBaseLoader.SetAttributeExternalLinkData

        /// <summary>
        /// 1.7.0 : Positionnement d'un lien sur un attribut présent dans le bloc "Parameter".
        /// </summary>
        /// <param name="localId">Identifiant local du lien.</param>
        /// <param name="path">Chemin du lien.</param>
        /// <LastChangeIn>1.7.0</LastChangeIn>
        public void SetParameterLinkToAttribute(string localId, string path)
        {
            // This needs Context.ParameterDescriptor, which is only set while a parameter
            // reference subtree is loading.
            lock (this.lockObject)
            {
                // The link is keyed by the current parameter id, so the same local id may appear
                // under different parameters.
                this.Context.ConfigurationDescriptor.AddParameterLinkToAttribute(this.Context.ParameterDescriptor.Id, localId, path);
            } // lock (this.lockObject)
        } // PUBLIC METHOD : ConfigurationBaseLoader.SetParameterLinkToAttribute

        /// <summary>
        /// 1.5.2 : Enregistrement de la valeur par défaut d'un attribut de configuration.
        /// </summary>
        /// <param name="itemId">
        /// Identifiant de l'attribut concerné.
        /// </param>
        /// <param name="value">
        /// Valeur par défaut.
        /// </param>
        /// <LastChangeIn>1.5.2</LastChangeIn>
        public void SetParameterAttributeDefaultValue(string itemId, string value)
        {
            // The value is keyed by the current parameter and the attribute id. It is only valid
            // inside a ParameterReference subtree.
            lock (this.lockObject)
            {
                // Context.ParameterDescriptor is set just before the subtree loads and reset just
                // after it.
                this.Context.ConfigurationDescriptor.SetParameterAttributeDefaultValue(this.Context.ParameterDescriptor.Id, itemId, value);
            } // lock (this.lockObject)
        } // PUBLIC METHOD : ConfigurationBaseLoader.SetParameterAttributeDefaultValue

        /// <summary>
        /// 1.5.2 : Enregistrement de la plage de valeurs autorisée pour un attribut de configuration.
        /// </summary>
        /// <param name="itemId">
        /// Identifiant de l'attribut concerné.
        /// </param>
        /// <param name="range">
        /// Plage autorisée.
        /// </param>
        /// <LastChangeIn>1.5.2</LastChangeIn>
        public void SetParameterAttributeRange(string itemId, string range)
        {
            // Same context rule as for parameter attribute default values.
            lock (this.lockObject)
            {
                // The range is keyed by parameter id and attribute id together.
                this.Context.ConfigurationDescriptor.SetParameterAttributeRange(this.Context.ParameterDescriptor.Id, itemId, range);
            } // lock (this.lockObject)
        } // PUBLIC METHOD : ConfigurationBaseLoader.SetParameterAttributeRange

        /// <summary>
        /// 1.5.2 : Enregistrement de la valeur par défaut d'une propriété.
        /// </summary>
        /// <param name="propertyId">
        /// Identifiant de la propriété.
        /// </param>
        /// <param name="propertyValue">
        /// Valeur par défaut à associer à la propriété.
        /// </param>
        /// <LastChangeIn>1.5.2</LastChangeIn>
        public void SetPropertyDefaultValue(string propertyId, string propertyValue)
        {
            // This needs Context.AttributeDescriptor, which is only set while an
            // AttributeReference subtree is loading.
            lock (this.lockObject)
            {
                // The property default value is keyed by the current attribute id together with
                // the property id.
                this.Context.ConfigurationDescriptor.SetPropertyDefaultValue(this.Context.AttributeDescriptor.Id, propertyId, propertyValue);
            } // lock (this.lockObject)
        } // PUBLIC METHOD : ConfigurationBaseLoader.SetPropertyDefaultValue

        /// <summary>
        /// 1.5.2 : Enregistrement de la plage de valeurs autorisées pour une propriété.
        /// </summary>
        /// <param name="propertyId">
        /// Identifiant de la propriété.
        /// </param>
        /// <param name="propertyRange">
        /// Plage de valeurs autorisée à associer à la propriété.
        /// </param>
        /// <LastChangeIn>1.5.2</LastChangeIn>
        public void SetPropertyRange(string propertyId, string propertyRange)
        {
            // Same context rule as for property default values.
            lock (this.lockObject)
            {
                // The range is keyed by attribute id and property id together.
                this.Context.ConfigurationDescriptor.SetPropertyRange(this.Context.AttributeDescriptor.Id, propertyId, propertyRange);
            } // lock (this.lockObject)
        } // PUBLIC METHOD : ConfigurationBaseLoader.SetPropertyRange

        /// <summary>
        /// Chargement des informations de l'instance de configuration.
        /// </summary>
        /// <param name="configurationDescriptor">
        /// Descripteur de configuration à valoriser à coup sûr via la source de données ou pas (null) s'il doit être créé.
        /// </param>
        /// <param name="xmlReader">
        /// Moteur de lecture du document XML.
        /// </param>
        /// <returns>
        /// Descripteur de la configuration chargée.
        /// </returns>
        /// <LastChangeIn>1.5.4</LastChangeIn>
        public ConfigurationDescriptor LoadConfiguration(ConfigurationDescriptor configurationDescriptor, XmlReader xmlReader)
        {
            // The whole load runs under the lock. The shared Context is set and then reset within
            // it.
            lock (this.lockObject)
            {
                // Si le chargeur de ce document XML est susceptible de charger de la donnée ...
                if (null != xmlReader)
                {                    
                    // A null reader, a node this loader cannot load, or a null id each return the
                    // descriptor passed in, unchanged.
                    bool canLoad = this.CanLoad(xmlReader);

                    // Si le chargeur est susceptible de charger le contenu ...
                    if (true == canLoad)
                    {
                        // The persistence values are read even when the id is missing or empty.
                        // They are only used when a new descriptor is built.
                        string configurationId = this.ReadItemId(xmlReader);

                        // 1.5.4 : Lecture de l'information indiquant si l'instance est persistante ou pas ...
                        bool isPersistent = this.ReadIsPersistentFlag(xmlReader);

                        // 1.5.4 : Lecture de la liste des identifiants d'attributs à rendre persistants ...
                        string[] persistentAttributes = this.ReadPersistentAttributes(xmlReader);

                        // An empty id skips the template lookup and the creation step, but an
                        // existing descriptor is still loaded.
                        if (null != configurationId)
                        {
                            // The template is only used by the constructor. An existing descriptor
                            // keeps its original template.
                            ConfigurationDescriptor templateConfiguration = null;
                            bool isConfigurationIdEmpty = string.IsNullOrEmpty(configurationId);

                            // Si l'identifiant est valide ...
                            if (false == isConfigurationIdEmpty)
                            {
                                // Obtention du template associé ...
                                string configurationTemplateId = this.ReadAttributeValue(_XML_CONFIGURATION_TEMPLATE_ID_ATTRIBUTE_NAME, xmlReader);

                                // A templateId that is absent or unknown leaves the new
                                // configuration with no template.
                                if (null != configurationTemplateId)
                                {
                                    // 1.6.0 : Recherche du template de configuration dans le modèle descriptif ...
                                    templateConfiguration = this.Context.ModelDescriptor.GetTemplateConfigurationDescriptor(configurationTemplateId);
                                } // if (null != configurationTemplateId)
                            } // if (false == isConfigurationIdEmpty)

                            // Si le descripteur n'est pas encore créé, on le fait donc, le cas est problématique ...
                            if (null == configurationDescriptor)
                            {
                                // Si l'identifiant est valide ...
                                if (false == isConfigurationIdEmpty)
                                {
                                    // 1.5.4 : Instanciation du descripteur de configuration ...
                                    configurationDescriptor = new ConfigurationDescriptor(configurationId,
                                                                                          isPersistent,
                                                                                          persistentAttributes,
                                                                                          templateConfiguration);
                                } // if (false == isConfigurationIdEmpty)
                            } // if (null == configurationDescriptor)

                            // Si le descripteur est correct ...
                            if (null != configurationDescriptor)
                            {
                                // Mémorisation du descripteur dans le contexte ...
                                this.Context.ConfigurationDescriptor = configurationDescriptor;

                                // Lancement du chargement des informations du dictionnaire de données associé ...
                                LoadConfigurationDatas(configurationDescriptor, xmlReader);

                                // Raz du descripteur dans le contexte ...
                                this.Context.ConfigurationDescriptor = null;
                            } // if (null != configurationDescriptor)
                        } // if (null != configurationId)
                    } // if (true == canLoad)
                } // if (null != xmlReader)

                // This returns null when no descriptor was given and the id was empty or missing.
                // Callers that publish the result must check for null.
                return configurationDescriptor;
            } // lock (this.lockObject)
        } // PUBLIC METHOD : ConfigurationBaseLoader.LoadConfiguration

        #endregion
    } // CLASS : ConfigurationBaseLoader
} // NAMESPACE : ParametersManager.Descriptors.Loaders
