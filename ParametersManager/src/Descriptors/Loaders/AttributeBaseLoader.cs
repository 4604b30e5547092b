namespace ParametersManager.Descriptors.Loaders
{
    using ParametersManager.Descriptors.Attributes;
    using ParametersManager.Descriptors.DataTypes;
    using System.Xml;


    /// <summary>
    /// Définit la classe standard d'un chargeur de déclaration d'un attribut.
    /// </summary>
    /// <LastChangeIn>1.5.2</LastChangeIn>
    internal class AttributeBaseLoader : Loader
    {
        #region Constantes

        /// <summary>
        /// 1.4.2 : Constante donnant le nom de l'attribut identificateur du type de la donnée associée.
        /// </summary>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        private const string _XML_ATTRIBUTE_DATA_TYPE_ID_ATTRIBUTE_NAME = "dataTypeId";

        /// <summary>
        /// 1.4.2 : Constante donnant le nom de l'attribut donnant la valeur par défaut de l'attribut.
        /// </summary>
        /// <description>
        /// Optionnel, cet attribut représente souvent un gain en cas de synchronisation car le premier contrôle
        /// de la valorisation est assez contraignant en terme de charge dans l'implémentation du module de valorisation
        /// actuel : le parcourt du chemin complet.
        /// </description>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        private const string _XML_ATTRIBUTE_DEFAULT_VALUE_ATTRIBUTE_NAME = "defaultValue";

        /// <summary>
        /// 1.4.2 : Constante donnant le nom de l'attribut identificateur de l'élément déclaré.
        /// </summary>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        private const string _XML_ATTRIBUTE_ID_ATTRIBUTE_NAME = "id";

        /// <summary>
        /// 1.4.2 : Constante donnant le nom de l'attribut donnant la liste des valeurs autorisées pour la déclaration.
        /// </summary>
        /// <description>
        /// Optionnel, cet attribut représente souvent un gain en cas de synchronisation car le premier contrôle
        /// de la valorisation est assez contraignant en terme de charge dans l'implémentation du module de valorisation
        /// actuel : le parcourt du chemin complet.
        /// </description>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        private const string _XML_ATTRIBUTE_RANGE_ATTRIBUTE_NAME = "range";

        /// <summary>
        /// 1.4.2 : Constante donnant le nom de l'attribut booléen indiquant si l'attribut est statique ou pas.
        /// </summary>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        private const string _XML_ATTRIBUTE_IS_STATIC_ATTRIBUTE_NAME = "isStatic";

        /// <summary>
        /// 1.4.2 : Constante donnant le nom de l'attribut identifiant un test de range requis ou pas.
        /// </summary>
        /// <description>
        /// Ce flag précise si un test de valeur par rapport à une plage de valeurs autorisée est à faire si une
        /// telle plage existe pour l'attribut. Ainsi, il est préférable de ne pas faire le test de plage si une
        /// valeur est fixe alors qu'on est sûr que la valeur par défaut ou la valeur fixe imposera un test de plage
        /// lors de sa valorisation.
        /// </description>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        private const string _XML_ATTRIBUTE_RANGE_CHECK_REQUIRED_ATTRIBUTE_NAME = "rangeCheckRequired";

        /// <summary>
        /// 1.4.2 : Constante donnant le nom de l'attribut identificateur du template associé.
        /// </summary>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        private const string _XML_ATTRIBUTE_TEMPLATE_ID_ATTRIBUTE_NAME = "templateId";

        #endregion

        #region Accesseurs

        #endregion

        #region Attributs

        /// <summary>
        /// 1.5.2 : Attribut donnant le loader d'attributs internes.
        /// </summary>
        /// <description>
        /// 1.5.2 : Suppression de la possibilité de référencer des attributs via le loader associé.
        /// </description>
        /// <LastChangeIn>1.5.2</LastChangeIn>
        private readonly PropertyReferenceLoader attributePropertyLoader;

        #endregion

        #region Constructeurs & Destructeurs

        /// <summary>
        /// Constructeur à partir d'un masque.
        /// </summary>
        /// <param name="myLoaderName">
        /// Nom du chargeur.
        /// </param>
        /// <param name="myLoadingContext">
        /// Contexte de chargement à utiliser.
        /// </param>
        /// <LastChangeIn>1.5.2</LastChangeIn>
        public AttributeBaseLoader(string myLoaderName, ILoadingContext myLoadingContext)
            : base(myLoaderName, myLoadingContext)
        {
            // The lock guards the setup of the item attribute name and of the sub-loader, so that
            // no other call on this loader sees a half-registered state.
            lock (this.lockObject)
            {
                // Items handled by this loader are identified by their "id" XML attribute, and
                // ReadItemId reads that attribute.
                ItemXmlAttributeName = _XML_ATTRIBUTE_ID_ATTRIBUTE_NAME;

                // The property reference sub-loader is built from the inherited Context, so it
                // shares the same model descriptor as this loader.
                attributePropertyLoader = new PropertyReferenceLoader(Context);

                // Registration is what lets FindMatchingRegisteredLoader return this sub-loader
                // while LoadAttributeDatas walks the children.
                RegisterLoader(attributePropertyLoader);
            } // lock (this.lockObject)
        } // CONSTRUCTOR : AttributeBaseLoader.AttributeBaseLoader

        #endregion

        #region Méthodes Protected

        #endregion

        #region Méthodes Privées

        #endregion

        #region Méthodes Statiques

        #endregion

        #region Méthodes Publiques

        /// <summary>
        /// 1.5.2 : Chargement des informations d'un attribut.
        /// </summary>
        /// <param name="attributeDescriptor">
        /// Descripteur d'attribut à valoriser à coup sûr via la source de données ou pas (null) s'il doit être créé.
        /// </param>
        /// <param name="xmlReader">
        /// Moteur de lecture du document XML.
        /// </param>
        /// <returns>
        /// Descripteur de l'attribut chargé.
        /// </returns>
        /// <LastChangeIn>1.5.2</LastChangeIn>
        public AttributeDescriptor LoadAttribute(AttributeDescriptor attributeDescriptor, XmlReader xmlReader)
        {
            // The whole load runs under the lock, because the same loader instance reads the
            // reader and then fills the descriptor.
            lock (this.lockObject)
            {
                // A null reader, a node this loader cannot load, or a missing id all fall through,
                // and the descriptor passed in is returned unchanged.
                if (null != xmlReader)
                {
                    bool canLoad = this.CanLoad(xmlReader);

                    // Si le chargeur est susceptible de charger le contenu ...
                    if (true == canLoad)
                    {
                        // A null id means the attribute is absent. An empty id still passes this
                        // test, but then the data type, template and defaults are never read.
                        string attributeId = this.ReadItemId(xmlReader);

                        if (null != attributeId)
                        {
                            // These defaults hold whenever the id is empty. The attribute is then
                            // non-static, range checking is forced, and it has no type, template,
                            // default value or range.
                            IDataType attributeDataType = null;
                            AttributeDescriptor attributeTemplateDescriptor = null;
                            string attributeDefaultValue = null;
                            string attributeRange = null;
                            bool attributeIsStatic = false;
                            // Range checking is on by default. TryParse below resets it to false
                            // on failure, so it is restored to true explicitly.
                            bool attributeRangeCheckRequired = true;
                            bool isAttributeIdEmpty = string.IsNullOrEmpty(attributeId);

                            // Si l'identifiant n'est pas vide ...
                            if (false == isAttributeIdEmpty)
                            {
                                // Obtention du type de la donnée associée ...
                                string dataTypeId = this.ReadAttributeValue(_XML_ATTRIBUTE_DATA_TYPE_ID_ATTRIBUTE_NAME, xmlReader);

                                // An unknown dataTypeId is passed to GetDataType as is. Whatever
                                // that lookup returns decides whether a new descriptor can be
                                // created.
                                if (null != dataTypeId)
                                {
                                    attributeDataType = this.Context.ModelDescriptor.GetDataType(dataTypeId);
                                } // if (null != dataTypeId)

                                // Obtention du template associé ...
                                string attributeTemplateId = this.ReadAttributeValue(_XML_ATTRIBUTE_TEMPLATE_ID_ATTRIBUTE_NAME, xmlReader);

                                // The template is only looked up when templateId is present. A
                                // missing template leaves the default value and range with no
                                // fallback.
                                if (null != attributeTemplateId)
                                {
                                    attributeTemplateDescriptor = this.Context.ModelDescriptor.GetTemplateAttributeDescriptor(attributeTemplateId);
                                } // if (null != attributeTemplateId)

                                // Lecture de la valeur par défaut de l'attribut déclaré ...
                                attributeDefaultValue = this.ReadAttributeValue(_XML_ATTRIBUTE_DEFAULT_VALUE_ATTRIBUTE_NAME, xmlReader);

                                // Lecture de la plage de valeur autorisée ...
                                attributeRange = this.ReadAttributeValue(_XML_ATTRIBUTE_RANGE_ATTRIBUTE_NAME, xmlReader);

                                // Lecture de l'information identifiant un attribut statique ou dynamique ...
                                bool.TryParse(this.ReadAttributeValue(_XML_ATTRIBUTE_IS_STATIC_ATTRIBUTE_NAME, xmlReader), out attributeIsStatic);

                                // Lecture de l'information identifiant le test de range requis ou pas ...
                                if (false == bool.TryParse(this.ReadAttributeValue(_XML_ATTRIBUTE_RANGE_CHECK_REQUIRED_ATTRIBUTE_NAME, xmlReader), out attributeRangeCheckRequired))
                                {
                                    // Valeur par défaut = forcer le test de plage ...
                                    attributeRangeCheckRequired = true;
                                } // if (false == bool.TryParse(this.ReadAttributeValue(_XML_ATTRIBUTE_RANGE_CHECK_REQUIRED_ATTRIBUTE_NAME, xmlReader), out attributeRangeCheckRequired))
                            } // if (false == isAttributeIdEmpty)

                            // Si le descripteur n'est pas encore créé, on le fait dno le cas est problématique ...
                            if (null == attributeDescriptor)
                            {
                                // Si l'identifiant n'est pas vide ...
                                if (false == isAttributeIdEmpty)
                                {
                                    // Si le type de donnée est indiqué ...
                                    if (null != attributeDataType)
                                    {
                                        // Instanciation du descripteur d'attribut simple ...
                                        attributeDescriptor = new AttributeDescriptor(attributeId,
                                                                                      attributeDataType,
                                                                                      attributeIsStatic,
                                                                                      false,
                                                                                      attributeTemplateDescriptor,
                                                                                      attributeRangeCheckRequired);
                                    } // if (null != attributeDataType)
                                } // if (false == isAttributeIdEmpty)
                            } // if (null == attributeDescriptor)

                            // Si le descripteur est disponible ...
                            if (null != attributeDescriptor)
                            {
                                // Si aucune valeur par défaut n'est indiquée ...
                                if (null == attributeDefaultValue)
                                {
                                    // Si une valeur par défaut existe dans le template, on l'utilise ...
                                    if (null != attributeTemplateDescriptor)
                                    {
                                        // An explicit defaultValue in the XML always wins over the
                                        // template, which is used only when the attribute is
                                        // absent (null). An empty defaultValue is still applied as
                                        // is.
                                        attributeDefaultValue = attributeTemplateDescriptor.GetValue();
                                    } // if (null != attributeTemplateDescriptor)
                                } // if (null == attributeDefaultValue)

                                // Si une valeur par défaut est indiquée ...
                                if (null != attributeDefaultValue)
                                {
                                    // Positionnement de la valeur par défaut ...
                                    attributeDescriptor.SetValue(attributeDefaultValue);
                                } // if (null != attributeDefaultValue)

                                // Si aucune plage de valeurs n'est indiquée ...
                                if (true == string.IsNullOrEmpty(attributeRange))
                                {
                                    // Si une plage de valeurs du template est disponible, on l'utilise ...
                                    if (null != attributeTemplateDescriptor)
                                    {
                                        // The range fallback differs from the default value
                                        // fallback: an empty range in the XML counts as missing
                                        // and the template range is used.
                                        attributeRange = attributeTemplateDescriptor.GetRange();
                                    } // if (null != attributeTemplateDescriptor)
                                } // if (true == string.IsNullOrEmpty(attributeRange))

                                // Si une plage de valeurs est indiquée ...
                                if (false == string.IsNullOrEmpty(attributeRange))
                                {
                                    // SetRange is only called with a non-empty range, so an
                                    // attribute with no range, in both the XML and the template,
                                    // keeps whatever range it had before.
                                    attributeDescriptor.SetRange(attributeRange);
                                } // if (false == string.IsNullOrEmpty(attributeRange))

                                // Lancement du chargement des informations du dictionnaire de données de l'attribut ...
                                LoadAttributeDatas(attributeDescriptor, xmlReader);
                            } // if (null != attributeDescriptor)
                        } // if (null != attributeId)
                    } // if (true == canLoad)
                } // if (null != xmlReader)

                // This returns null when no descriptor was given and either the id is empty or the
                // data type could not be found, so the caller must check for null.
                return attributeDescriptor;
            } // lock (this.lockObject)
        } // PUBLIC METHOD : AttributeBaseLoader.LoadAttribute

        /// <summary>
        /// 1.5.2 : Chargement des informations de dictionnaire de données de l'attribut.
        /// </summary>
        /// <param name="attributeDescriptor">
        /// Descripteur d'attribut.
        /// </param>
        /// <param name="xmlReader">
        /// Moteur de lecture du document XML.
        /// </param>
        /// <LastChangeIn>1.5.2</LastChangeIn>
        private void LoadAttributeDatas(AttributeDescriptor attributeDescriptor, XmlReader xmlReader)
        {
            // Boucle de lecture sur le document XML pour trouver les données ...
            bool canRead = xmlReader.Read();

            // The walk runs until the reader ends. The caller hands in a subtree reader, so the
            // walk stops at the end of the attribute element.
            while (true == canRead)
            {
                // Recherche du chargeur capable de charger l'élément actuellement pointé ...
                Loader matchingLoader = FindMatchingRegisteredLoader(xmlReader);

                // Si un chargeur a été trouvé ...
                if (null != matchingLoader)
                {
                    // Test du type de chargeur pour déterminer l'action à mettre en oeuvre ...
                    switch (matchingLoader.Name)
                    {
                        // Only property references are handled here. Other registered loaders that
                        // match are ignored.
                        case "PropertyReference":
                            // The property loader, not this loader, reads the id, because the
                            // child element uses that loader's id attribute name.
                            string propertyReference = this.attributePropertyLoader.ReadItemId(xmlReader);

                            // An empty or unknown property reference is skipped without error, and
                            // the walk goes on with the next node.
                            if (null != propertyReference)
                            {
                                bool isAttributeReferenceEmpty = string.IsNullOrEmpty(propertyReference);

                                // Si l'identifiant est valide ...
                                if (false == isAttributeReferenceEmpty)
                                {
                                    // Recherche du descripteur de la propriété correspondante dans le modèle ...
                                    AttributeDescriptor adddedAttributeDescriptor = (AttributeDescriptor)this.Context.ModelDescriptor.GetPropertyDescriptor(propertyReference);

                                    // Si le descripteur est correct ...
                                    if (null != adddedAttributeDescriptor)
                                    {
                                        // Ajout de la propriété ...
                                        attributeDescriptor.AddSubAttribute(adddedAttributeDescriptor);

                                        // Lecture de la valeur par défaut ...
                                        string defaultValue = this.attributePropertyLoader.ReadDefaultValue(xmlReader);

                                        // The default value and range for a sub-attribute are
                                        // keyed by the reference string. The sub-attribute must
                                        // therefore be added first, as the step above does.
                                        if (null != defaultValue)
                                        {
                                            // Affectation de la valeur par défaut ...
                                            attributeDescriptor.SetSubAttributeDefaultValue(propertyReference, defaultValue);
                                        } // if (null != defaultValue)

                                        // Lecture de la plage de valeurs autorisée ...
                                        string range = this.attributePropertyLoader.ReadRange(xmlReader);

                                        if (null != range)
                                        {
                                            // Affectation de la plage de valeurs autorisée ...
                                            attributeDescriptor.SetSubAttributeRange(propertyReference, range);
                                        } // if (null != range)
                                    } // if (null != addedAttributeDescriptor)
                                } // if (false == isAttributeReferenceEmpty)
                            } // if (null != propertyReference)
                            // The sub-attribute is only added when the model already declares the
                            // property, so properties must be loaded before attributes that refer
                            // to them.
                            break;
                    } // switch (matchingLoader.Name)
                } // if (null != matchingLoader)

                // Recherche de l'élement suivant du document XML ...
                canRead = xmlReader.Read();
            } // while (true == canRead)
        } // METHOD : AttributeBaseLoader.LoadAttributeDatas

        #endregion
    } // CLASS : AttributeBaseLoader
} // NAMESPACE : ParametersManager.Descriptors.Loaders
