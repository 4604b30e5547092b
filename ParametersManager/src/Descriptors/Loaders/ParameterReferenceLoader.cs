using System;
using System.Diagnostics;
using System.Globalization;
using System.Xml;

using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.RemoteAccess;
using ParametersManager.Valorizations;
using ParametersManager.Descriptors.Parameters;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Fichier de gestion des références d'un paramètre.
    /// </summary>
    internal class ParameterReferenceLoader : Loader
    {
        /// <summary>
        /// Identifiant du loader
        /// </summary>
        public const String _LOADER_NAME = "ParameterReference";

        // xml specific fields
        /// <summary>
        /// Attribut du noeud XML definissant l'identifiant du paramètre [paramètre obligatoire].
        /// </summary>
        private const String _XML_PARAMETER_ID_ATTRIBUTE_NAME = "parameterId";
        /// <summary>
        /// Nom du noeud XML du paramètre.
        /// </summary>
        private const String _XML_PARAMETER_NODE_NAME = "Parameter";
        /// <summary>
        /// Message de debug en cas de type de lien externe inattendu.
        /// </summary>
        protected const String _DebugErrorMsgUnexpectedExternalLinkType = "{0}-{1} : can not manage the external link type \"{2}\".";
        /// <summary>
        /// Nom de la fonction de chargement des informations du paramètre.
        /// </summary>
        protected const String _FunctionNameLoadParameterDatas = "LoadParameterDatas";
        /// <summary>
        /// La classe interne du loader gérant les attributs.
        /// </summary>
        private readonly AttributeReferenceLoader attributeReferenceLoader = null;
        /// <summary>
        /// La classe interne du loader gérant les liens vers les attributs.
        /// </summary>
        private readonly AttributeLinkLoader attributeLinkLoader;
        /// <summary>
        /// L'objet en charge de définir les informations relatives aux attributs.
        /// </summary>
        private IAttributeDatasSetter attributeDatasSetter = null;

        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="myLoadingContext">Contexte de chargement.</param>
        public ParameterReferenceLoader(Loader.ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {            
            // The node name "Parameter" is shared with ParameterLoader, but here the id attribute
            // is "parameterId", so a reference points to an existing parameter instead of defining
            // one.
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_PARAMETER_NODE_NAME;
                ItemXmlAttributeName = _XML_PARAMETER_ID_ATTRIBUTE_NAME;

                //
                // Chargement des paramètres non spécifiques.
                //
                attributeReferenceLoader = new AttributeReferenceLoader(Context);
                // Both nested loaders share this Context, which carries the current attribute
                // during LoadParameterDatas.
                attributeLinkLoader = new AttributeLinkLoader(Context);

                //
                // Ajoute les loaders associés.
                //
                RegisterLoader(attributeReferenceLoader);					// référence vers un attribut
                RegisterLoader(attributeLinkLoader);					// référence pour créer des liens
            }}

        /// <summary>
        /// Ecrit les informations d'un attribut.
        /// </summary>
        public IAttributeDatasSetter AttributeDatasSetter
        {
            // Write-only. Default value, range, external link data and link creation are skipped
            // while it is null.
            set
            {
                lock (lockObject)
                {
                    attributeDatasSetter = value;
                }
            }
        }

        /// <summary>
        /// Charge un paramètre.
        /// </summary>
        /// <param name="parameterDescriptor">Descripteur du paramètre en cours de chargement.</param>
        /// <param name="xmlReader">Flux de lecture.</param>
        /// <returns>L'descripteur du nouveau paramètre.</returns>
        public ParameterDescriptor LoadParameter(ParameterDescriptor parameterDescriptor, XmlReader xmlReader)
        {
            // Never creates a parameter: it uses the given descriptor or looks one up by
            // "parameterId", and returns null when neither exists.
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
                        // Gestion du descripteur.
                        //
                        if (parameterDescriptor == null)
                        {
                            String itemId = ReadItemId(xmlReader);
                            if (itemId != null)
                            {
                                // The id is read only when no descriptor was given; an unknown id
                                // leaves the result null and nothing is read.
                                parameterDescriptor = (ParameterDescriptor) Context.ModelDescriptor.GetParameterDescriptor(itemId);
                            }
                        }

                        if (parameterDescriptor != null)
                        {
                            //
                            // Gère les informations contenues en fonction du type.
                            //
                            LoadParameterDatas(parameterDescriptor, xmlReader);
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
        private void LoadParameterDatas(ParameterDescriptor parameterDescriptor,
                                        XmlReader xmlReader)
        {
            //
            // Variables processing.
            //
            Loader registeredLoader;
            // Reads until the reader ends; the caller has to pass a reader scoped to the
            // referenced Parameter element.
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
                        case AttributeReferenceLoader._LOADER_NAME :
                            {
                                String itemId = attributeReferenceLoader.ReadItemId(xmlReader);
                                if (itemId != null)
                                {
                                    if (!String.IsNullOrEmpty(itemId))
                                    {										
                                        //
                                        // Get attribute.
                                        //
                                        AttributeDescriptor attributeDescriptor = (AttributeDescriptor)parameterDescriptor.GetAttributeDescriptor(itemId);
                                        if (attributeDescriptor != null)
                                        {
                                            //
                                            // Update context for behavior execution
                                            //
                                            Context.AttributeDescriptor = attributeDescriptor;

                                            //
                                            // Gere la valeur par défaut.
                                            //
                                            String defaultValue = attributeReferenceLoader.ReadDefaultValue(xmlReader);
                                            // Only present values are forwarded; an empty string
                                            // still counts as a value.
                                            if (defaultValue != null)
                                            {
                                                if (attributeDatasSetter != null)
                                                {
                                                    attributeDatasSetter.SetParameterAttributeDefaultValue(itemId, defaultValue);
                                                }
                                            }

                                            //
                                            // Gere la plage.
                                            //
                                            String range = attributeReferenceLoader.ReadRange(xmlReader);
                                            if (range != null)
                                            {
                                                if (attributeDatasSetter != null)
                                                {
                                                    attributeDatasSetter.SetParameterAttributeRange(itemId, range);
                                                }
                                            }

                                            //
                                            // Gère les liens externes.
                                            //
                                            String externalLinkType = attributeReferenceLoader.ReadExternalLinkType(xmlReader);
                                            // The enum is derived from the raw attribute value,
                                            // which may be null when "externalLinkType" is
                                            // missing.
                                            ExternalLinkData.LinkType externalLinkTypeEnum = ExternalLinkData._GetLinkTypeFromString(externalLinkType);
                                            ExternalLinkData externalLinkData = null;
                                            switch (externalLinkTypeEnum)
                                            {
                                                case ExternalLinkData.LinkType.None:
                                                    {
                                                        break; // default
                                                    }
                                                case ExternalLinkData.LinkType.Public:
                                                    {
                                                        //
                                                        // Retrieve or generate public link path
                                                        //
                                                        String linkPath = xmlReader.GetAttribute("publicLinkPath");
                                                        if (linkPath == null)
                                                        {
                                                            // With no explicit path one is built from five nodes
                                                            // in fixed order: PMM owner, MDL model, CFG
                                                            // configuration, PRM parameter, ATB attribute.
                                                            // Context must carry the port owner, model and
                                                            // configuration at this point.
                                                            String pmmNode = ElementPath._CreateNode("PMM", Context.ParameterManagerPort.Owner.Id);
                                                            String modelNode = ElementPath._CreateNode("MDL", Context.ModelDescriptor.Id);
                                                            String configurationNode = ElementPath._CreateNode("CFG", Context.ConfigurationDescriptor.Id);
                                                            String parameterNode = ElementPath._CreateNode("PRM", parameterDescriptor.Id);
                                                            String attributeNode = ElementPath._CreateNode("ATB", itemId);
                                                            linkPath = ElementPath._CreatePathFromNodes(new String[] { pmmNode, modelNode, configurationNode, parameterNode, attributeNode });
                                                        }
                                                        //
                                                        // Create public external link
                                                        //
                                                        externalLinkData = new ExternalLinkDataPublic(Context.DomainId, linkPath);
                                                        break;
                                                    }
                                                case ExternalLinkData.LinkType.Remote:
                                                    {
                                                        //
                                                        // Create remote external link
                                                        //
                                                        String remoteLinkPath = attributeReferenceLoader.ReadRemoteLinkPathType(xmlReader);
                                                        externalLinkData = new ExternalLinkDataRemote(remoteLinkPath);
                                                        break;
                                                    }
                                                default:
                                                    {
                                                        // Link types other than None, Public and Remote stop
                                                        // in debug builds only; in release builds the
                                                        // attribute is left without link data.
                                                        Debug.Fail(String.Format(CultureInfo.InvariantCulture, _DebugErrorMsgUnexpectedExternalLinkType, GetType().FullName, _FunctionNameLoadParameterDatas, Enum.GetName(typeof(ExternalLinkData.LinkType), externalLinkTypeEnum)));
                                                        break;
                                                    }
                                            }
                                            // Only Public and Remote produce link data, so None
                                            // adds nothing.
                                            if ((externalLinkData != null) && (attributeDatasSetter != null))
                                            {
                                                attributeDatasSetter.SetAttributeExternalLinkData(itemId, externalLinkData);
                                            }

                                            //
                                            // Remove attribute acces
                                            //
                                            Context.AttributeDescriptor = null;
                                        }
                                    }
                                }  break;
                            }

                        case AttributeLinkLoader._LOADER_NAME :
                            {
                                String id = attributeLinkLoader.ReadItemId(xmlReader);
                                String path = attributeLinkLoader.ReadPath(xmlReader);

                                // A link needs both an id and a path; otherwise it is dropped.
                                if ((!String.IsNullOrEmpty(id)) && (!String.IsNullOrEmpty(path)) && (attributeDatasSetter != null))
                                {
                                    // mise à jour du lien
                                    attributeDatasSetter.SetParameterLinkToAttribute(id, path);
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Interface permettant de définir les informations relatives aux attributs.
        /// </summary>
        public interface IAttributeDatasSetter
        {
            /// <summary>
            /// Positionne la valeur par defaut d'un attribut.
            /// </summary>
            /// <param name="attributeId">Identifiant de l'attribut.</param>
            /// <param name="attributeValue">Valeur de l'attribut.</param>
            void SetAttributeDefaultValue(String attributeId, String attributeValue);

            /// <summary>
            /// Positionne la plage de valeur possible de l'attribut.
            /// </summary>
            /// <param name="attributeId">Identifiant de l'attribut.</param>
            /// <param name="attributeRange">Plage de valeur possible.</param>
            void SetAttributeRange(String attributeId, String attributeRange);

            /// <summary>
            /// Positionne les données externes du parametre.
            /// </summary>
            /// <param name="attributeId">Identifiant du parametre.</param>
            /// <param name="linkData">Données externes du parametre.</param>
            void SetAttributeExternalLinkData(String attributeId, ExternalLinkData linkData);

            /// <summary>
            /// Crée le lien vers un attribut local.
            /// </summary>
            /// <param name="localId">Identifiant de l'attribut.</param>
            /// <param name="path">Chemin de l'attribut cible.</param>
            void SetParameterLinkToAttribute(String localId, String path);

            /// <summary>
            /// Positionne la valeur par defaut d'un attribut d'un parametre.
            /// </summary>
            /// <param name="itemId">Identifiant du parametre.</param>
            /// <param name="value">Valeur de l'attribut.</param>
            void SetParameterAttributeDefaultValue(String itemId, String value);

            /// <summary>
            /// Positionne la plage de valeur des attributs d'un parametre.
            /// </summary>
            /// <param name="itemId">Identifiant du parametre.</param>
            /// <param name="range">Valeur de l'attribut.</param>
            void SetParameterAttributeRange(String itemId, String range);
        }
    }
}
