namespace ParametersManager.Descriptors.Loaders
{
    using System;
    using ParametersManager.Descriptors.Attributes;
    using System.Xml;


    /// <summary>
    /// Définit la classe standard d'un chargeur des déclarations d'attribut.
    /// </summary>
    /// <LastChangeIn>1.4.2</LastChangeIn>
    internal sealed class AttributesLoader : Loader
    {
        #region Constantes

        /// <summary>
        /// Constante donnant le nom du chargeur.
        /// </summary>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        public const string _LOADER_NAME = "Attributes";

        /// <summary>
        /// 1.4.2 : Constante donnant le nom du noeud.
        /// </summary>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        private const string _XML_ATTRIBUTES_NODE_NAME = "Attributes";

        #endregion

        #region Accesseurs

        #endregion

        #region Attributs

        /// <summary>
        /// Both child loaders are kept as fields, because the switch in LoadAttributesDatas calls
        /// LoadAttribute on the exact instance that was registered.
        /// </summary>
        private readonly AttributeLoader attributeLoader;
        private readonly TemplateAttributeLoader templateAttributeLoader;

        #endregion

        #region Constructeurs & Destructeurs

        /// <summary>
        /// Constructeur par défaut.
        /// </summary>
        /// <param name="myLoadingContext">
        /// 1.5.3 : Contexte de chargement à utiliser.
        /// </param>
        /// <LastChangeIn>1.5.3</LastChangeIn>
        public AttributesLoader(ILoadingContext myLoadingContext)
            : base("Attributes", myLoadingContext)
        {
            // Both child loaders are registered, so FindMatchingRegisteredLoader can tell plain
            // attributes apart from template attributes while reading a block.
            lock (this.lockObject)
            {
                this.LoaderXmlNodeName = _XML_ATTRIBUTES_NODE_NAME;

                this.attributeLoader = new AttributeLoader(myLoadingContext);
                this.templateAttributeLoader = new TemplateAttributeLoader(myLoadingContext);

                // Only the loader names "Attribute" and "TemplateAttribute" are acted on later.
                // Any other loader registered here would be found but ignored.
                this.RegisterLoader(this.attributeLoader);
                this.RegisterLoader(this.templateAttributeLoader);
            } // lock (this.lockObject)
        } // CONSTRUCTOR : AttributesLoader.AttributesLoader

        #endregion

        #region Méthodes Protected

        #endregion

        #region Méthodes Privées

        /// <summary>
        /// Chargement des informations du bloc d'attributs.
        /// </summary>
        /// <param name="xmlReader">
        /// Moteur de lecture du document XML.
        /// </param>
        private void LoadAttributesDatas(XmlReader xmlReader)
        {
            // Boucle de lecture sur le document XML pour trouver les données ...
            bool canRead = xmlReader.Read();
            // itemId is reused from one element to the next and is overwritten at each match, so
            // it never carries a value between iterations.
            string itemId = null;

            while (true == canRead)
            {
                // Recherche du chargeur capable de charger l'élément actuellement pointé ...
                Loader matchingLoader = this.FindMatchingRegisteredLoader(xmlReader);

                // Si un chargeur a été trouvé ...
                if (null != matchingLoader)
                {
                    // Par défaut, l'attribut longé doit être créé s'il n'existe pas ...
                    bool createAttribute = true;

                    // Chargement de la déclaration de l'attribut ...
                    XmlReader nodeReader;

                    // Test du type de chargeur pour déterminer l'action à mettre en oeuvre ...
                    switch (matchingLoader.Name)
                    {
                        // Plain attributes and template attributes share one path. Only the
                        // lookup, the load and the publish steps branch on isTemplateAttribute.
                        case "Attribute":
                        case "TemplateAttribute":
                            bool isTemplateAttribute = matchingLoader.Name.Equals("TemplateAttribute");

                            // Obtention de l'identifiant de l'attribut ...
                            itemId = matchingLoader.ReadItemId(xmlReader);

                            // Elements with a missing or empty id are skipped without being read.
                            // The outer Read then moves into their children.
                            if (null != itemId)
                            {
                                bool isAttributeIdEmpty = string.IsNullOrEmpty(itemId);

                                // Si l'identifiant n'est pas vide ...
                                if (false == isAttributeIdEmpty)
                                {
                                    AttributeDescriptor foundAttributeDescriptor;

                                    // An attribute already in the model is loaded again in place
                                    // and not published a second time, so a repeated declaration
                                    // updates the first one.
                                    if (false == isTemplateAttribute)
                                    {
                                        // Recherche de l'attribut dans le modèle au cas où il existerait déjà ...
                                        foundAttributeDescriptor = (AttributeDescriptor)this.Context.ModelDescriptor.GetAttributeDescriptor(itemId);
                                    } // if (false == isTemplateAttribute)

                                    else
                                    {
                                        // Recherche de l'attribut dans le modèle au cas où il existerait déjà ...
                                        foundAttributeDescriptor = this.Context.ModelDescriptor.GetTemplateAttributeDescriptor(itemId);
                                    } // else : if (false == isTemplateAttribute)

                                    // Si l'attribut existe déjà ...
                                    if (null != foundAttributeDescriptor)
                                    {
                                        // Ne pas le créer ...
                                        createAttribute = false;
                                    } // if (null != foundAttributeDescriptor)

                                    // On lit la partition correspondante à l'attribut ...
                                    nodeReader = xmlReader.ReadSubtree();

                                    // Si on arrive à accéder à le partition ...
                                    bool result = nodeReader.Read();

                                    // The subtree reader starts before the element, so a first
                                    // Read is needed to place it on the attribute element that
                                    // CanLoad checks.
                                    if (true == result)
                                    {
                                        if (false == isTemplateAttribute)
                                        {
                                            // Et on charge les informations de l'attribut ...
                                            foundAttributeDescriptor = this.attributeLoader.LoadAttribute(foundAttributeDescriptor, nodeReader);
                                        } // if (false == isTemplateAttribute)

                                        else
                                        {
                                            // Et on charge les informations du template d'attribut ...
                                            foundAttributeDescriptor = this.templateAttributeLoader.LoadAttribute(foundAttributeDescriptor, nodeReader);
                                        } // else : if (false == isTemplateAttribute)
                                    } // if (true == result)

                                    // On ferme le lecteur sur la partition ...
                                    nodeReader.Close();

                                    // Si l'attribut est à créer ...
                                    if (true == createAttribute)
                                    {
                                        // A new descriptor is published even when LoadAttribute
                                        // returned null, for example when the data type is
                                        // unknown, and the Add call then receives null.
                                        if (false == isTemplateAttribute)
                                        {
                                            // Et on le publie dans le modèle descriptif ...
                                            this.Context.ModelDescriptor.AddAttributeDescriptor(foundAttributeDescriptor);
                                        } // if (false == isTemplateAttribute)

                                        else
                                        {
                                            // Et on publie le template dans le modèle descriptif ...
                                            this.Context.ModelDescriptor.AddTemplateAttributeDescriptor(foundAttributeDescriptor);
                                        } // else : if (false == isTemplateAttribute)
                                    } // if (true == createAttribute)
                                } // if (false == isAttributeIdEmpty)
                            } // if (null != itemId)
                            // After the subtree reader is closed, the main reader sits on the end
                            // of the element, and the next Read moves on to the next sibling.
                            break;
                    } // switch (matchingLoader.Name)
                } // if (null != matchingLoader)

                // Recherche de l'élement suivant du document XML ...
                canRead = xmlReader.Read();
            } // while (true == canRead)
        } // METHOD : AttributesLoader.LoadAttributesDatas

        #endregion

        #region Méthodes Statiques

        #endregion

        #region Méthodes Publiques

        /// <summary>
        /// 1.4.1 : Chargement des informations d'un bloc d'attributs.
        /// </summary>
        /// <param name="xmlReader">
        /// Moteur de lecture du document XML.
        /// </param>
        /// <LastChangeIn>1.4.1</LastChangeIn>
        public void LoadAttributes(XmlReader xmlReader)
        {
            // Nothing happens unless the current node is the "Attributes" block. The loop then
            // reads the rest of the reader.
            lock (this.lockObject)
            {
                // Si le chargeur de ce document XML est susceptible de charger de la donnée ...
                if (null != xmlReader)
                {
                    bool canLoad = this.CanLoad(xmlReader);

                    // Si le chargeur est susceptible de charger le contenu ...
                    if (true == canLoad)
                    {
                        // This loop reads until the end of the reader it was given, not just to
                        // the end of the block. Callers should pass a subtree reader.
                        LoadAttributesDatas(xmlReader);
                    } // if (true == canLoad)
                } // if (null != xmlReader)
            } // lock (this.lockObject)
        } // PUBLIC METHOD : AttributesLoader.LoadAttributes

        #endregion
    } // CLASS : AttributesLoader
} // NAMESPACE : ParametersManager.Descriptors.Loaders
