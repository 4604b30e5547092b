using System;
using System.Xml;

using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Parameters;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Fichier de base de gestion des paramètres générique.   
    /// </summary>
    internal class ParameterBaseLoader : Loader, AttributeReferenceLoader.IPropertyDatasSetter
    {
        /// <summary>
        /// Attribut du noeud XML definissant l'identifiant du paramètre [paramètre obligatoire].
        /// </summary>
        private const String _XML_PARAMETER_ID_ATTRIBUTE_NAME = "id";
        /// <summary>
        /// Attribut du noeud XML definissant l'identifiant du paramètre template [paramètre obligatoire].
        /// </summary>
        private const String _XML_PARAMETER_TEMPLATE_ID_ATTRIBUTE_NAME = "templateId";
        /// <summary>
        /// Attribut du noeud XML definissant le type de persistance [paramètre obligatoire].
        /// </summary>
        private const String _XML_PARAMETER_PERSISTENT_ATTRIBUTE_NAME = "isPersistent";
        /// <summary>
        /// La classe du loader gérant les attributs.
        /// </summary>
        private readonly AttributeLinkLoader attributeLinkLoader;
        /// <summary>
        /// La classe interne du loader gérant les attributs.
        /// </summary>
        private readonly AttributeReferenceLoader attributeReferenceLoader;

        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="myLoaderName">Nom du loader.</param>
        /// <param name="myLoadingContext">Contexte de chargement.</param>
        public ParameterBaseLoader(String myLoaderName, ILoadingContext myLoadingContext)
            : base(myLoaderName, myLoadingContext)
        {
            // The id attribute is "id", and the node name is left for the subclass to set.
            lock (lockObject)
            {
                ItemXmlAttributeName = _XML_PARAMETER_ID_ATTRIBUTE_NAME;

                //
                // Chargement des propriétés non spécifiques.
                //
                attributeReferenceLoader = new AttributeReferenceLoader(Context);
                // Both nested loaders get this loader's Context, so they share the parameter and
                // attribute descriptors that LoadParameter places there.
                attributeLinkLoader = new AttributeLinkLoader(Context);

                // abonnement à attributeReferenceLoader pour la gestion des propriétés
                attributeReferenceLoader.PropertyDatasSetter = this;

                //
                // Ajoute les loaders associés.
                //
                RegisterLoader(attributeReferenceLoader); // référence vers une propriété		
                // Registration order decides which loader FindMatchingRegisteredLoader meets first
                // when several could match one node.
                RegisterLoader(attributeLinkLoader); // référence pour créer les liens avec une propriété.
            }}

        /// <summary>
        /// Méthode de l'interface AttributeReferenceLoader.IPropertyDatasSetter.
        /// </summary>
        /// <param name="propertyId">Identifiant de la propriété.</param>
        /// <param name="propertyValue">Valeur par défaut de la propriété.</param>
        public void SetPropertyDefaultValue(String propertyId, String propertyValue)
        {
            // Only valid during LoadParameterDatas, while Context holds both the parameter and the
            // attribute; outside that window either could be null.
            lock (lockObject)
            {
                // The value is stored on the parameter under the pair (current attribute id,
                // property id), not on the shared property descriptor.
                Context.ParameterDescriptor.SetPropertyDefaultValue(Context.AttributeDescriptor.Id, propertyId, propertyValue);
            }}

        /// <summary>
        /// Méthode de l'interface AttributeReferenceLoader.IPropertyDatasSetter.
        /// </summary>
        /// <param name="propertyId">Identifiant de la propriété.</param>
        /// <param name="propertyRange">Plage de valeur.</param>
        public void SetPropertyRange(String propertyId, String propertyRange)
        {
            // Same context requirement as SetPropertyDefaultValue; the range is kept per parameter
            // and attribute.
            lock (lockObject)
            {
                Context.ParameterDescriptor.SetPropertyRange(Context.AttributeDescriptor.Id, propertyId, propertyRange);
            }}
        /// <summary>
        /// Charge un paramètre.
        /// </summary>
        /// <param name="parameterDescriptor">Descripteur du paramètre en cours de chargement.</param>
        /// <param name="xmlReader">Flux de lecture.</param>
        /// <returns>L'descripteur du nouveau paramètre.</returns>
        public ParameterDescriptor LoadParameter(ParameterDescriptor parameterDescriptor, XmlReader xmlReader)
        {
            // Returns the descriptor it was given, a new one built from "id", or null when the
            // reader is null, the node does not match, or the id is missing or empty.
            lock (lockObject)
            {
                //
                // Controle les pre-conditions.
                //
                if (xmlReader != null)
                {
                    // The node name has to match before any attribute is read.
                    if (CanLoad(xmlReader))
                    {
                        //
                        // Récupère l'identifiant du paramètre.
                        //
                        String itemId = ReadItemId(xmlReader);
                        if (itemId != null)
                        {
                            //
                            // Récupère l'identifiant du parent.
                            //
                            ParameterDescriptor templateDescriptor = null;
                            // Persistence defaults to true: with "isPersistent" absent, or not
                            // "true"/"false" (case-insensitive for TryParse), the parameter stays
                            // persistent.
                            Boolean persistence = true;
                            // With an empty id, template and persistence are not read, so a
                            // passed-in descriptor gets IsPersistent = true.
                            if (!String.IsNullOrEmpty(itemId))
                            {
                                String templateId = ReadAttributeValue(_XML_PARAMETER_TEMPLATE_ID_ATTRIBUTE_NAME, xmlReader);
                                if (templateId != null)
                                {
                                    // An unknown "templateId" leaves templateDescriptor null, and
                                    // the parameter is then built without a template.
                                    templateDescriptor = Context.ModelDescriptor.GetTemplateParameterDescriptor(templateId);
                                }
                                String persistenceValue = ReadAttributeValue(_XML_PARAMETER_PERSISTENT_ATTRIBUTE_NAME, xmlReader);
                                if (persistenceValue != null)
                                {
                                    if (!Boolean.TryParse(persistenceValue, out persistence))
                                    {
                                        // TryParse sets the out value to false on failure, so it
                                        // has to be put back to true here.
                                        persistence = true;
                                    }
                                }
                            }

                            //
                            // Gestion du descripteur.
                            //
                            if (parameterDescriptor == null)
                            {
                                //
                                // Initialise le descripteur.
                                //                            
                                if (!String.IsNullOrEmpty(itemId))
                                {
                                    // A new descriptor is only created when none was passed in;
                                    // the caller adds it to the model.
                                    parameterDescriptor = new ParameterDescriptor(itemId, templateDescriptor);
                                }
                            }

                            // Update context.
                            if (parameterDescriptor != null)
                            {
                                //
                                // Positionne l'acces au parametre dans le contexte
                                //
                                Context.ParameterDescriptor = parameterDescriptor;

                                // Update default value
                                parameterDescriptor.IsPersistent = persistence;

                                //
                                // Gère les informations contenues en fonction du type.
                                //
                                LoadParameterDatas(parameterDescriptor, xmlReader);

                                //
                                // Supprime l'acces au parametre dans le contexte
                                //
                                Context.ParameterDescriptor = null;
                            }
                        }
                    }
                }

                //
                // Retourne le résultat.
                //
                return parameterDescriptor;
            }}

        /// <summary>
        /// Charge les informations du paramètre.
        /// </summary>
        /// <param name="parameterDescriptor">Descripteur du paramètre en cours de chargement.</param>
        /// <param name="xmlReader">Flux de lecture.</param>
        private void LoadParameterDatas(ParameterDescriptor parameterDescriptor, XmlReader xmlReader)
        {
            //
            // Variables processing.
            //
            Loader registeredLoader;
            // Reads until the reader ends; the caller must pass a subtree reader scoped to the
            // parameter element.
            String loaderName;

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
                    // Recupère le nom du loader concerné.
                    //
                    loaderName = registeredLoader.Name;

                    //
                    // Gère les donnés de l'attribut.
                    //
                    switch (loaderName)
                    {
                        // Attributes are resolved against the model, not the parameter, because
                        // the parameter is being populated here.
                        case AttributeReferenceLoader._LOADER_NAME :
                        {
                            String attributeId = attributeReferenceLoader.ReadItemId(xmlReader);
                            if (attributeId != null)
                            {
                                if (!String.IsNullOrEmpty(attributeId))
                                {
                                    //
                                    // Get attribute.
                                    //
                                    AttributeDescriptor attributeDescriptor = (AttributeDescriptor)Context.ModelDescriptor.GetAttributeDescriptor(attributeId);
                                    if (attributeDescriptor != null)
                                    {
                                        //
                                        // Update attribute datas
                                        //
                                        Context.AttributeDescriptor = attributeDescriptor;

                                        //
                                        // Create attribute if not exists.
                                        //
                                        IDataType attributeDataType = null;
                                        String dataType = attributeReferenceLoader.ReadDataType(xmlReader);
                                        if (dataType != null)
                                        {
                                            // A missing or unknown "dataTypeId" passes a null data
                                            // type to AddAttribute.
                                            attributeDataType = Context.ModelDescriptor.GetDataType(dataType);
                                        }
                                        // The attribute is added before the default and range are
                                        // set, because both are addressed by attributeId on this
                                        // parameter.
                                        parameterDescriptor.AddAttribute(attributeId, attributeDescriptor, attributeDataType);

                                        //
                                        // Gere la valeur par défaut.
                                        //
                                        String defaultValue = attributeReferenceLoader.ReadDefaultValue(xmlReader);
                                        if (defaultValue != null)
                                        {
                                            parameterDescriptor.SetAttributeDefaultValue(attributeId, defaultValue);
                                        }

                                        //
                                        // Gere la plage.
                                        //
                                        String range = attributeReferenceLoader.ReadRange(xmlReader);
                                        if (range != null)
                                        {
                                            parameterDescriptor.SetAttributeRange(attributeId, range);
                                        }

                                        //
                                        // Sous fichier XML à charger Properties du champ Attribute
                                        //
                                        XmlReader xmlSubTreeReader = xmlReader.ReadSubtree();
                                        // The subtree reader starts before the element; this Read
                                        // places it on the Attribute element so CanLoad can match
                                        // it.
                                        if (xmlSubTreeReader.Read())
                                        {
                                            attributeReferenceLoader.LoadAttribute(attributeDescriptor, xmlSubTreeReader);
                                        }
                                        // Closing the subtree moves the outer reader to the end of
                                        // the Attribute element, so its children are not read
                                        // again by this loop.
                                        xmlSubTreeReader.Close();

                                        //
                                        // Remove attribute acces
                                        //
                                        Context.AttributeDescriptor = null;
                                    }
                                }
                            } break;
                        }

                        case AttributeLinkLoader._LOADER_NAME:
                        {
                            String id = attributeLinkLoader.ReadItemId(xmlReader);
                            // A link with an empty or missing id is dropped; the path passed on is
                            // always empty here.
                            if (!String.IsNullOrEmpty(id))
                            {
                                parameterDescriptor.AddLinkToAttribute(id, String.Empty);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }
}
