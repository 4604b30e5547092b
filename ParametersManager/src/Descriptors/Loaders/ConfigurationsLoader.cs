namespace ParametersManager.Descriptors.Loaders
{
    using System;
    using ParametersManager.Descriptors.Configurations;
    using System.Xml;


    /// <summary>
    /// Définit la classe standard d'un chargeur d'instance de configuration.
    /// </summary>
    /// <LastChangeIn>2.4.6</LastChangeIn>
    internal sealed class ConfigurationsLoader : Loader
    {
        #region Constantes

        /// <summary>
        /// Constante donnant le nom du chargeur.
        /// </summary>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        public const string _LOADER_NAME = "Configurations";

        /// <summary>
        /// 1.4.2 : Constante donnant le nom du noeud.
        /// </summary>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        private const string _XML_CONFIGURATIONS_NODE_NAME = "Configurations";

        #endregion

        #region Accesseurs

        #endregion

        #region Attributs

        /// <summary>
        /// Loader de la configuration de base.
        /// </summary>
        /// <LastChangeIn>1.5.2</LastChangeIn>
        private readonly ConfigurationLoader configurationLoader = null;

        /// <summary>
        /// 1.5.3 : Loader du template de configuration de base.
        /// </summary>
        /// <LastChangeIn>1.5.3</LastChangeIn>
        private readonly TemplateConfigurationLoader templateConfigurationLoader = null;

        #endregion

        #region Constructeurs & Destructeurs

        /// <summary>
        /// Constructeur par défaut.
        /// </summary>
        /// <param name="myLoadingContext">
        /// 1.4.1 : Contexte de chargement à utiliser.
        /// </param>
        /// <LastChangeIn>1.5.3</LastChangeIn>
        public ConfigurationsLoader(ILoadingContext myLoadingContext)
            : base("Configurations", myLoadingContext)
        {
            // Both child loaders are built from the same context, so templates and instances are
            // added to the same model descriptor.
            lock (this.lockObject)
            {
                this.LoaderXmlNodeName = _XML_CONFIGURATIONS_NODE_NAME;

                // These instances are the same ones that get registered, and the switch calls
                // LoadConfiguration on them directly.
                this.configurationLoader = new ConfigurationLoader(myLoadingContext);
                this.templateConfigurationLoader = new TemplateConfigurationLoader(myLoadingContext);

                // Only the names "Configuration" and "TemplateConfiguration" are acted on in the
                // loop.
                this.RegisterLoader(this.configurationLoader);
                this.RegisterLoader(this.templateConfigurationLoader);
            } // lock (this.lockObject)
        } // CONSTRUCTOR : ConfigurationsLoader.ConfigurationsLoader

        #endregion

        #region Méthodes Protected

        #endregion

        #region Méthodes Privées

        /// <summary>
        /// Chargement des instances de configuration.
        /// </summary>
        /// <param name="xmlReader">
        /// Moteur de lecture du document XML.
        /// </param>
        /// <LastChangeIn>1.5.3</LastChangeIn>
        private void LoadConfigurationsDatas(XmlReader xmlReader)
        {
            // Boucle de lecture sur le document XML pour trouver les données ...
            bool canRead = xmlReader.Read();
            // itemId is overwritten at each matched element, so it carries no value from one
            // iteration to the next.
            string itemId = null;

            while (true == canRead)
            {
                // Recherche du chargeur capable de charger l'élément actuellement pointé ...
                Loader matchingLoader = this.FindMatchingRegisteredLoader(xmlReader);

                // Si un chargeur a été trouvé ...
                if (null != matchingLoader)
                {
                    // Par défaut, la configuration longée doit être créée s'il n'existe pas ...
                    bool createConfiguration = true;

                    // Chargement de la déclaration de la configuration ...
                    XmlReader nodeReader;

                    // Test du type de chargeur pour déterminer l'action à mettre en oeuvre ...
                    switch (matchingLoader.Name)
                    {
                        // Instances and templates share one path. Only the lookup, the load and
                        // the publish steps branch on the template flag.
                        case "Configuration":
                        case "TemplateConfiguration":
                            // The comparison uses ordinal string equality with the loader name.
                            bool isTemplateConfiguration = matchingLoader.Name.Equals("TemplateConfiguration");

                            // Obtention de l'identifiant de la configuration ...
                            itemId = matchingLoader.ReadItemId(xmlReader);

                            // Elements with a missing or empty id are skipped. The outer Read then
                            // steps into their children.
                            if (null != itemId)
                            {
                                bool isConfigurationIdEmpty = string.IsNullOrEmpty(itemId);

                                // Si l'identifiant n'est pas vide ...
                                if (false == isConfigurationIdEmpty)
                                {
                                    // 1.5.4 : return the matching configuration to update or null.
                                    ConfigurationDescriptor foundConfigurationDescriptor;

                                    // A configuration already in the model is loaded again in
                                    // place and not published a second time, so a repeated
                                    // declaration adds to the first one.
                                    if (false == isTemplateConfiguration)
                                    {
                                        // Recherche de la configuration dans le modèle au cas où elle existerait déjà ...
                                        foundConfigurationDescriptor = (ConfigurationDescriptor)this.Context.ModelDescriptor.GetConfigurationDescriptor(itemId);
                                    } // if (false == isTemplateConfiguration)

                                    else
                                    {
                                        // Recherche du template dans le modèle au cas où il existerait déjà ...
                                        foundConfigurationDescriptor = this.Context.ModelDescriptor.GetTemplateConfigurationDescriptor(itemId);
                                    } // else : if (false == isTemplateConfiguration)

                                    // Si la configuration existe déjà ...
                                    if (null != foundConfigurationDescriptor)
                                    {
                                        // Ne pas la créer ...
                                        createConfiguration = false;
                                    } // if (null != foundConfigurationDescriptor)

                                    // On lit la partition correspondante à la configuration ...
                                    nodeReader = xmlReader.ReadSubtree();

                                    // Si on arrive à accéder à le partition ...
                                    bool result = nodeReader.Read();

                                    // The first Read places the subtree reader on the
                                    // configuration element, which LoadConfiguration needs for
                                    // CanLoad.
                                    if (true == result)
                                    {
                                        if (false == isTemplateConfiguration)
                                        {
                                            // Et on charge les informations de la configuration ...
                                            foundConfigurationDescriptor = this.configurationLoader.LoadConfiguration(foundConfigurationDescriptor, nodeReader);
                                        } // if (false == isTemplateConfiguration)

                                        else
                                        {
                                            // Et on charge les informations du template de configuration ...
                                            foundConfigurationDescriptor = this.templateConfigurationLoader.LoadConfiguration(foundConfigurationDescriptor, nodeReader);
                                        } // else : if (false == isTemplateConfiguration)
                                    } // if (true == result)

                                    // On ferme le lecteur sur la partition ...
                                    nodeReader.Close();

                                    // Si l'instance de la configuration est à créer ...
                                    if (true == createConfiguration)
                                    {
                                        // A new descriptor is published even when
                                        // LoadConfiguration returned null, so the Add call can
                                        // receive null.
                                        if (false == isTemplateConfiguration)
                                        {
                                            // Et on la publie dans le modèle descriptif ...
                                            this.Context.ModelDescriptor.AddConfigurationDescriptor(foundConfigurationDescriptor);
                                        } // if (false == isTemplateConfiguration)

                                        else
                                        {
                                            // Et on publie le template dans le modèle descriptif ...
                                            this.Context.ModelDescriptor.AddTemplateConfigurationDescriptor(foundConfigurationDescriptor);
                                        } // else : if (false == isTemplateConfiguration)
                                    } // if (true == createConfiguration)
                                } // if (false == isConfigurationIdEmpty)
                            } // if (null != itemId)
                            // After the subtree reader is closed, the main reader sits on the end
                            // of the element, and the next Read moves on.
                            break;
                    } // switch (matchingLoader.Name)
                } // if (null != matchingLoader)

                // Recherche de l'élement suivant du document XML ...
                canRead = xmlReader.Read();
            } // while (true == canRead)
        } // METHOD : ConfigurationsLoader.LoadConfigurationsDatas

        #endregion

        #region Méthodes Statiques

        #endregion

        #region Méthodes Publiques

        /// <summary>
        /// 1.4.1 : Chargement des informations d'un bloc des instances de configuration.
        /// </summary>
        /// <param name="xmlReader">
        /// Moteur de lecture du document XML.
        /// </param>
        /// <LastChangeIn>1.4.1</LastChangeIn>
        public void LoadConfigurations(XmlReader xmlReader)
        {
            // Nothing is read unless the current node is the "Configurations" block.
            lock (this.lockObject)
            {
                // Si le chargeur de ce document XML est susceptible de charger de la donnée ...
                if (null != xmlReader)
                {
                    bool canLoad = this.CanLoad(xmlReader);

                    // Si le chargeur est susceptible de charger le contenu ...
                    if (true == canLoad)
                    {
                        // The loop reads to the end of the reader it was given. Callers should
                        // limit it to the block with a subtree reader.
                        LoadConfigurationsDatas(xmlReader);
                    } // if (true == canLoad)
                } // if (null != xmlReader)
            } // lock (this.lockObject)
        } // PUBLIC METHOD : ConfigurationsLoader.LoadConfigurations

        #endregion
    } // CLASS : ConfigurationsLoader
} // NAMESPACE : ParametersManager.Descriptors.Loaders
