using System;
using System.Xml;

using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Fichier de gestion des attributs [partie attribut d'une référence].
    /// </summary>
    internal class AttributeReferenceLoader : Loader
    {
        /// <summary>
        /// Identifiant du loader
        /// </summary>
        public const String _LOADER_NAME = "AttributeReference";

        // xml specific fields
        /// <summary>
        /// Attribut du noeud XML définissant l'identifiant du type de donnée [paramètre obligatoire].
        /// </summary>
        private const String _XML_ATTRIBUTE_DATA_TYPE_ID_ATTRIBUTE_NAME = "dataTypeId";
        /// <summary>
        /// Attribut du noeud XML définissant la valeur par défaut de l'attribut [paramètre obligatoire].
        /// </summary>
        private const String _XML_ATTRIBUTE_DEFAULT_VALUE_ATTRIBUTE_NAME = "defaultValue";
        /// <summary>
        /// Attribut du noeud XML définissant la plage des valeurs [paramètre optionnel].
        /// </summary>
        private const String _XML_ATTRIBUTE_RANGE_ATTRIBUTE_NAME = "range";
        /// <summary>
        /// Attribut du noeud XML définissant le type de lien externe [paramètre optionnel].
        /// </summary>
        private const String _XML_ATTRIBUTE_EXTERNAL_LINK_TYPE_ATTRIBUTE_NAME = "externalLinkType";
        /// <summary>
        /// Attribut du noeud XML définissant le type du lien distant [paramètre optionnel].
        /// </summary>
        private const String _XML_ATTRIBUTE_REMOTE_LINK_PATH_ATTRIBUTE_NAME = "remoteLinkPath";
        /// <summary>
        /// Attribut du noeud XML définissant l'identifiant de l'attribut [paramètre obligatoire].
        /// </summary>
        private const String _XML_ATTRIBUTE_ID_ATTRIBUTE_NAME = "attributeId";
        /// <summary>
        /// Nom du noeud XML de l'attribut.
        /// </summary>
        private const String _XML_ATTRIBUTE_NODE_NAME = "Attribute";
        /// <summary>
        /// La classe interne du loader gérant les propriétés.
        /// </summary>
        private readonly PropertyReferenceLoader attributePropertyLoader = null;
        /// <summary>
        /// L'objet en charge de définir les informations relatives aux propriétés.
        /// </summary>
        private IPropertyDatasSetter propertyDatasSetter = null;
        
        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="myLoadingContext">Contexte de chargement.</param>
        public AttributeReferenceLoader(Loader.ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {            
            // Sets both names under the lock before the nested property loader is built and
            // registered, so CanLoad and ReadItemId match "Attribute" elements by their
            // "attributeId" attribute.
            lock (lockObject)
            {
                ItemXmlAttributeName = _XML_ATTRIBUTE_ID_ATTRIBUTE_NAME;
                LoaderXmlNodeName = _XML_ATTRIBUTE_NODE_NAME;

                // The nested loader shares this loader's Context, so it sees the attribute
                // descriptor that the parameter loader stores there.
                attributePropertyLoader = new PropertyReferenceLoader(Context);
                RegisterLoader(attributePropertyLoader);
            }}

        /// <summary>
        /// Ecrit les informations de propriété.
        /// </summary>
        public IPropertyDatasSetter PropertyDatasSetter
        {
            // Write-only; LoadAttributeDatas skips default value and range when no setter has been
            // assigned, so nothing is forwarded until a setter is set.
            set
            {
                lock (lockObject)
                {
                    propertyDatasSetter = value;
                }
            }
        }

        // lecture des attributs du noeud XML   
        /// <summary>
        /// Retourne l'identifiant du type de donnée.
        /// </summary>
        /// <param name="xmlReader">Flux de chargement.</param>
        /// <returns>L'identifiant du type de donnée [String] ou <c>null</c>.</returns>
        public virtual String ReadDataType(XmlReader xmlReader)
        {
            lock (lockObject)
            {
                return ReadAttributeValue(_XML_ATTRIBUTE_DATA_TYPE_ID_ATTRIBUTE_NAME, xmlReader);
            }}

        /// <summary>
        /// Retourne la valeur par défaut.
        /// </summary>
        /// <param name="xmlReader">Flux de chargement.</param>
        /// <returns>La valeur par défaut [String] ou <c>null</c>.</returns>
        public virtual String ReadDefaultValue(XmlReader xmlReader)
        {
            lock (lockObject)
            {
                return ReadAttributeValue(_XML_ATTRIBUTE_DEFAULT_VALUE_ATTRIBUTE_NAME, xmlReader);
            }}

        /// <summary>
        /// Notifie le type de lien externe.
        /// </summary>
        /// <param name="xmlReader">Flux de lecture.</param>
        /// <returns>Le type de lien externe [String].</returns>
        public virtual String ReadExternalLinkType(XmlReader xmlReader)
        {
            lock (lockObject)
            {
                return ReadAttributeValue(_XML_ATTRIBUTE_EXTERNAL_LINK_TYPE_ATTRIBUTE_NAME, xmlReader);
            }}

        /// <summary>
        /// Notifie le type de lien distant.
        /// </summary>
        /// <param name="xmlReader">Flux de lecture.</param>
        /// <returns>Le type de lien distant [String].</returns>
        public virtual String ReadRemoteLinkPathType(XmlReader xmlReader)
        {
            lock (lockObject)
            {
                return ReadAttributeValue(_XML_ATTRIBUTE_REMOTE_LINK_PATH_ATTRIBUTE_NAME, xmlReader);
            }}

        // chargement du fichier xml, point d'entré pour chargement d'un attribut
        /// <summary>
        /// Charge un attribut.
        /// </summary>
        /// <param name="attributeDescriptor">Descripteur de l'attribut en cours de chargement.</param>
        /// <param name="xmlReader">Flux de lecture.</param>
        /// <returns>L'descripteur du nouvel attribut.</returns>
        public AttributeDescriptor LoadAttribute(AttributeDescriptor attributeDescriptor,
                                                 XmlReader xmlReader)
        {
            // Returns the descriptor it was given, or the one looked up by id; it stays null when
            // the reader is null, the node does not match, or the id is unknown.
            lock (lockObject)
            {
                //
                // Controle les pre-conditions.
                //
                if (xmlReader != null)
                {
                    // CanLoad is checked before any attribute is read, so a reader on another node
                    // yields the input unchanged.
                    if (CanLoad(xmlReader))
                    {
                        //
                        // Gestion du descripteur.
                        //
                        if (attributeDescriptor == null)
                        {
                            // A passed-in descriptor takes priority; the model is only searched by
                            // "attributeId" when none was given.
                            String itemId = ReadItemId(xmlReader);
                            if (itemId != null)
                            {
                                attributeDescriptor = (AttributeDescriptor)Context.ModelDescriptor.GetAttributeDescriptor(itemId);
                            }
                        }

                        // Child elements are only consumed when a descriptor exists; otherwise the
                        // reader stays on the current node.
                        if (attributeDescriptor != null)
                        {
                            //
                            // Gère les informations contenues en fonction du type.
                            //
                            LoadAttributeDatas(xmlReader);
                        }
                    }
                }

                //
                // Retourne le résultat.
                //
                return attributeDescriptor;
            }}

        /// <summary>
        /// Charge les informations de l'attribut.
        /// </summary>
        /// <param name="xmlReader">Flux de lecture.</param>
        private void LoadAttributeDatas(XmlReader xmlReader)
        {
            //
            // Variables processing.
            //
            Loader registeredLoader;
            // Reads until the reader ends; the caller must pass a subtree reader, or this would
            // consume the rest of the document.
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
                // Child elements that match no registered loader are skipped silently.
                if (registeredLoader != null)
                {
                    //
                    // Recupère le nom du loader concerné.
                    //
                    loaderName = registeredLoader.Name;

                    //
                    // Gère les donnés de la propriété.
                    //
                    switch (loaderName)
                    {
                        // Only property references are handled here; any other registered loader
                        // name falls out of the switch.
                        case PropertyReferenceLoader._LOADER_NAME :
                        {
                            // The id is read through the nested loader, so it comes from
                            // "propertyId" and not "attributeId".
                            String propertyId = attributePropertyLoader.ReadItemId(xmlReader);
                            if (propertyId != null)
                            {
                                // An empty "propertyId" is ignored just like a missing one.
                                if (!String.IsNullOrEmpty(propertyId))
                                {
                                    //
                                    // Get property.
                                    //
                                    AttributeDescriptor propertyDescriptor = (AttributeDescriptor)Context.AttributeDescriptor.GetPropertyDescriptor(propertyId);
                                    // The lookup uses Context.AttributeDescriptor, so the caller
                                    // must set it to the current attribute first; a property
                                    // unknown to that attribute is skipped.
                                    if (propertyDescriptor != null)
                                    {
                                        //
                                        // Gere la valeur par défaut.
                                        //
                                        String defaultValue = attributePropertyLoader.ReadDefaultValue(xmlReader);
                                        // A missing "defaultValue" leaves the existing default as
                                        // it is; an empty string is still forwarded.
                                        if (defaultValue != null)
                                        {
                                            if (propertyDatasSetter != null)
                                            {
                                                propertyDatasSetter.SetPropertyDefaultValue(propertyId, defaultValue);
                                            }
                                        }

                                        //
                                        // Gere la plage.
                                        //
                                        String range = attributePropertyLoader.ReadRange(xmlReader);
                                        // Same rule for "range": it is forwarded only when
                                        // present.
                                        if (range != null)
                                        {
                                            if (propertyDatasSetter != null)
                                            {
                                                propertyDatasSetter.SetPropertyRange(propertyId, range);
                                            }
                                        }
                                    }
                                }
                            } break;
                        }
                    }
                }
            }
        }

        // accès aux informations
        /// <summary>
        /// Retourne la plage des valeurs possibles de l'attribut [attribut optionnel].
        /// </summary>
        /// <param name="xmlReader">Flux de chargement.</param>
        /// <returns>La plage des valeurs possibles de l'attribut [String] ou <c>null</c>.</returns>
        public String ReadRange(XmlReader xmlReader)
        {
            // Reads "range" from the current node; returns null when the attribute is absent.
            lock (lockObject)
            {
                return ReadAttributeValue(_XML_ATTRIBUTE_RANGE_ATTRIBUTE_NAME, xmlReader);
            }}

        /// <summary>
        /// Interface permettant de définir les informations relatives aux propriétés.
        /// </summary>
        public interface IPropertyDatasSetter
        {
            /// <summary>
            /// Assigne la valeur par défaut d'une propriété.
            /// </summary>
            /// <param name="propertyId">Identifiant de la propriété.</param>
            /// <param name="propertyValue">Valeur par défaut de la propriété.</param>
            void SetPropertyDefaultValue(String propertyId, String propertyValue);

            /// <summary>
            /// Assigne la plage de valeur correspondant à la propriété.
            /// </summary>
            /// <param name="propertyId">Identifiant de la propriété.</param>
            /// <param name="propertyRange">Plage de valeur.</param>
            void SetPropertyRange(String propertyId, String propertyRange);
        }
    }
}
