namespace ParametersManager.Descriptors.Loaders
{
    using System;
    using System.Collections.Generic;
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Descriptors.DataTypes.Mixed;
    using System.Xml;


    /// <summary>
    /// Définit la classe standard d'un chargeur des types de données utilisés dans les habillages de référence.
    /// </summary>
    /// <LastChangeIn>1.5.2</LastChangeIn>
    internal sealed class DataTypesLoader : Loader
    {
        #region Constantes

        /// <summary>
        /// Constante donnant le nom du chargeur.
        /// </summary>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        public const string _LOADER_NAME = "DataTypes";

        /// <summary>
        /// 1.4.2 : Constante donnant le nom du noeud.
        /// </summary>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        private const string _XML_DATA_TYPES_NODE_NAME = "DataTypes";

        /// <summary>
        /// 1.4.2 : Constante donnant le nom de l'attribut identificateur du nom du type de la donnée traitée.
        /// </summary>
        /// <LastChangeIn>1.4.2</LastChangeIn>
        private const string _XML_TYPE_NAME_ATTRIBUTE_NAME = "typeName";

        /// <summary>
        /// baseType is passed to the factory along with the id. GetAttribute returns an empty
        /// string, not null, when the attribute is absent.
        /// </summary>
        private const string _XML_BASE_TYPE_ATTRIBUTE_NAME = "baseType";

        /// <summary>
        /// The id becomes the key that attributes use to find this type through dataTypeId.
        /// </summary>
        private const string _XML_ID_ATTRIBUTE_NAME = "id";

        #endregion

        #region Accesseurs

        #endregion

        #region Attributs

        #endregion

        #region Constructeurs & Destructeurs

        /// <summary>
        /// Constructeur par défaut.
        /// </summary>
        /// <param name="myLoadingContext">
        /// 1.5.3 : contexte de chargement à utiliser.
        /// </param>
        /// <LastChangeIn>1.5.3</LastChangeIn>
        public DataTypesLoader(ILoadingContext myLoadingContext)
            : base("DataTypes", myLoadingContext)
        {
            // Only the node name is set, because this loader reads its block through an
            // XmlDocument and not through sub-loaders.
            lock (this.lockObject)
            {
                LoaderXmlNodeName = _XML_DATA_TYPES_NODE_NAME;
            } // lock (this.lockObject)
        } // CONSTRUCTOR : DataTypesLoader.DataTypesLoader

        #endregion

        #region Méthodes Protected

        #endregion

        #region Méthodes Privées

        #endregion

        #region Méthodes Statiques

        #endregion

        #region Méthodes Publiques

        /// <summary>
        /// 1.4.1 : Chargement des informations de types de données.
        /// </summary>
        /// <param name="xmlReader">
        /// Moteur de lecture du document XML.
        /// </param>
        /// <LastChangeIn>1.4.1</LastChangeIn>
        public void LoadDataTypes(XmlReader xmlReader)
        {
            // The block is read into an XmlDocument, so each type's Initialize receives a whole
            // element and not a streaming reader.
            lock (this.lockObject)
            {
                // Si le chargeur de ce document XML est susceptible de charger de la donnée ...
                if (null != xmlReader)
                {
                    // On détermine si on arrive à charger les informations de types de données ...
                    bool canLoad = this.CanLoad(xmlReader);

                    // Si on arrive à charger ce bloc ...
                    if (true == canLoad)
                    {
                        // On détermine si on peut lire les informations ...
                        XmlReader subtreeReader = xmlReader.ReadSubtree();

                        // On détermine si on arrive à accéder à la première information du bloc ...
                        bool canReadChildDataType = subtreeReader.Read();

                        // Si on trouve des types de données à décrire ...
                        if (true == canReadChildDataType)
                        {
                            // On crée un document XML ...
                            XmlDocument xmlDocument = new XmlDocument();

                            // On y charge les informations de type de données ...
                            xmlDocument.Load(subtreeReader);

                            // On lit la première balise qui doit correspondre au type de données ...
                            XmlElement xmlElement = xmlDocument.DocumentElement;

                            // On récupère l'ensemble des noeuds enfants ...
                            XmlNodeList xmlDataTypesList = xmlElement.ChildNodes;

                            // On lit l'ensemble ...
                            foreach (XmlNode xmlNode in xmlDataTypesList)
                            {
                                // Cast ...
                                XmlElement childNode = xmlNode as XmlElement;

                                // Si on arrive à caster ...
                                if (null != childNode)
                                {
                                    // Obtention de l'identificateur du type de données ...
                                    string dataTypeName = childNode.GetAttribute(DataTypesLoader._XML_TYPE_NAME_ATTRIBUTE_NAME);
                                    // A missing typeName yields an empty string, which falls to
                                    // the default case and throws.
                                    string baseTypeName = childNode.GetAttribute(DataTypesLoader._XML_BASE_TYPE_ATTRIBUTE_NAME);
                                    // Neither the id nor the baseType is checked before the
                                    // factory call, so an absent id reaches the factory as an
                                    // empty string.
                                    string dataTypeId = childNode.GetAttribute(DataTypesLoader._XML_ID_ATTRIBUTE_NAME);

                                    // On vérifie le type de données à traiter ...
                                    switch (dataTypeName)
                                    {
                                        // Each case casts the registered factory to its concrete
                                        // type. A missing key in DataTypeFactories throws before
                                        // any type is built.
                                        case "Enum":
                                            // Obtention de la factory associée ...
                                            EnumTypeFactory enumTypeFactory = (EnumTypeFactory)this.Context.DataTypeFactoriesManager.DataTypeFactories["Enum"];

                                            // Instanciation du type de données à charger ...
                                            IDataType dataType = enumTypeFactory.InstantiateDataType(dataTypeId, baseTypeName);

                                            // Initialisation du nouveau type ...
                                            dataType.Initialize(childNode);

                                            // Ajout au descripteur associé ...
                                            this.Context.ModelDescriptor.AddDataType(dataType);
                                            // Every type is added in the order its element
                                            // appears. Types used by attributes must be loaded
                                            // before the attributes themselves.
                                            break;

                                        // List elements are accepted without error and produce no
                                        // data type.
                                        case "List":
                                            break;

                                        // Same steps as Enum, using the "Register" factory.
                                        case "Register":
                                            // Obtention de la factory associée ...
                                            RegisterTypeFactory registerTypeFactory = (RegisterTypeFactory)this.Context.DataTypeFactoriesManager.DataTypeFactories["Register"];

                                            // Instanciation du type de données à charger ...
                                            IDataType registerType = registerTypeFactory.InstantiateDataType(dataTypeId, baseTypeName);

                                            // Initialisation du nouveau type ...
                                            registerType.Initialize(childNode);

                                            // Ajout au descripteur associé ...
                                            this.Context.ModelDescriptor.AddDataType(registerType);
                                            // Initialize runs before AddDataType, so the model
                                            // only ever receives fully initialized types.
                                            break;

                                        // Same steps as Enum, using the "Mixed" factory.
                                        case "Mixed":
                                            // Obtention de la factory associée ...
                                            MixedTypeFactory mixedTypeFactory = (MixedTypeFactory)this.Context.DataTypeFactoriesManager.DataTypeFactories["Mixed"];

                                            // Instanciation du type de données à charger ...
                                            IDataType mixedType = mixedTypeFactory.InstantiateDataType(dataTypeId, baseTypeName);

                                            // Initialisation du nouveau type ...
                                            mixedType.Initialize(childNode);

                                            // Ajout au descripteur associé ...
                                            this.Context.ModelDescriptor.AddDataType(mixedType);
                                            // Non-element child nodes, such as comments or
                                            // whitespace, are skipped by the earlier cast check,
                                            // so they never reach this switch.
                                            break;

                                        // Any other typeName stops the whole load with an
                                        // exception, leaving earlier types already added to the
                                        // model.
                                        default:
                                            // The message includes the type name that was not
                                            // recognised. An empty name means the typeName
                                            // attribute was missing.
                                            throw new Exception("CD.PM.LoadDataTypes : unknown data type => " + dataTypeName);
                                    } // switch (dataTypeName)
                                } // if (null != childNode)
                            } // foreach (XmlNode xmlNode in xmlDataTypesList)
                        } // if (true == canReadChildDataType)

                        // The subtree reader is closed even when the block was empty.
                        subtreeReader.Close();

                        // On se replace sur le bloc ...
                        xmlReader.Read();
                    } // if (true == canLoad)
                } // if (null != xmlReader)
            } // lock (this.lockObject)
        } // PUBLIC METHOD : DataTypesLoader.LoadDataTypes

        #endregion
    } // CLASS : DataTypesLoader
} // NAMESPACE : ParametersManager.Descriptors.Loaders
