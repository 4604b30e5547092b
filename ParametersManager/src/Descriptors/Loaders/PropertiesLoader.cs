using System;
using System.Xml;

using ParametersManager.Descriptors.Attributes;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Fichier de gestion des propriétés.
    /// </summary>
    internal sealed class PropertiesLoader : Loader
    {
        /// <summary>
        /// Identifiant du loader
        /// </summary>
        public const String _LOADER_NAME = "Properties";
        /// <summary>
        /// Nom du noeud XML des propriétés.
        /// </summary>
        private const String _XML_PROPERTIES_NODE_NAME = "Properties";
        /// <summary>
        /// La classe interne du loader gérant les propriétés.
        /// </summary>
        private readonly PropertyLoader propertyLoader = null;

        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="myLoadingContext">Contexte de chargement.</param>
        public PropertiesLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {            
            // Only "Property" children are registered, so other elements under Properties are
            // ignored.
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_PROPERTIES_NODE_NAME;

                //
                // Chargement des propriétés spécifiques.
                //
                propertyLoader = new PropertyLoader(myLoadingContext);

                //
                // Ajoute les loaders associés.
                //
                RegisterLoader(propertyLoader);				// propriétés utilisables.
            }}

        /// <summary>
        /// Charge des descripteurs du fichier XML.
        /// </summary>
        /// <param name="xmlReader">Flux de lecture.</param>
        public void LoadProperties(XmlReader xmlReader)
        {
            // Does nothing unless the reader is on a "Properties" node.
            lock (lockObject)
            {
                //
                // Controle les pre-conditions.
                //
                if (xmlReader != null)
                {
                    if (CanLoad(xmlReader))
                    {
                        // 
                        // Gère les informations contenus en fonction du type.
                        //
                        LoadPropertiesDatas(xmlReader);
                    }
                }
            }}

        /// <summary>
        /// Charge les informations des descripteurs du model.
        /// </summary>
        /// <param name="xmlReader">Flux de lecture.</param>
        private void LoadPropertiesDatas(XmlReader xmlReader)
        {
            //
            // Variables processing.
            //
            Loader registeredLoader;
            XmlReader xmlSubTreeReader = null;
            String loaderName, propertyId;
            Boolean adding;

            //
            // Lit le fichier.
            //
            while (xmlReader.Read())
            {
                //
                // Recherche un loader correspondant.
                //
                registeredLoader = FindMatchingRegisteredLoader(xmlReader);
                if (registeredLoader != null)
                {
                    //
                    // On ajout l'élément à moins qu'il n'existe déjà.
                    //
                    adding = true;
                    
                    //
                    // Recupère le nom du loader concerné.
                    //
                    loaderName = registeredLoader.Name;

                    //
                    // Gère les donnés du mode.
                    //

                    switch (loaderName)
                    {
                        case PropertyLoader._LOADER_NAME :
                        {
                            //
                            // Get identifier
                            //
                            propertyId = propertyLoader.ReadItemId(xmlReader);
                            if (propertyId != null)
                            {
                                if (!String.IsNullOrEmpty(propertyId))
                                {
                                    //
                                    // Get property.
                                    //
                                    AttributeDescriptor attributeDescriptor;
                                    // Properties live in the model, keyed by the "id" read by
                                    // PropertyLoader.
                                    attributeDescriptor = (AttributeDescriptor)Context.ModelDescriptor.GetPropertyDescriptor(propertyId);
                                    if (attributeDescriptor != null)
                                    {
                                        // An existing property is not replaced: LoadProperty
                                        // returns null when given a descriptor, and the add below
                                        // is skipped.
                                        adding = false;
                                    }

                                    //
                                    // Sous fichier XML à charger Properties du champ Property
                                    //
                                    xmlSubTreeReader = xmlReader.ReadSubtree();
                                    // The Read places the subtree reader on the Property element
                                    // so that CanLoad can match it.
                                    if (xmlSubTreeReader.Read())
                                    {
                                        attributeDescriptor = propertyLoader.LoadProperty(attributeDescriptor, xmlSubTreeReader);
                                    }
                                    // Closing advances the outer reader past the whole Property
                                    // element.
                                    xmlSubTreeReader.Close();

                                    //
                                    // Add property to the model if it not exist.
                                    //
                                    if (adding)
                                    {
                                        // The result can be null when "dataTypeId" is missing or
                                        // unknown, and it is passed to the model as is.
                                        Context.ModelDescriptor.AddPropertyDescriptor(attributeDescriptor);
                                    }
                                }
                            }  break;
                        }
                    }
                }
            }
        }       
    }
}
