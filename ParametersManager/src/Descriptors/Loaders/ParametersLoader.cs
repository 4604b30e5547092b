using System;
using System.Xml;

using ParametersManager.Descriptors.Parameters;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Fichier de gestion des paramètres.
    /// </summary>
    internal sealed class ParametersLoader : Loader
    {
        /// <summary>
        /// Identifiant du loader
        /// </summary>
        public const String _LOADER_NAME = "Parameters";
        /// <summary>
        /// Nom du noeud XML des paramètres.
        /// </summary>
        private const String _XML_PARAMETERS_NODE_NAME = "Parameters";
        /// <summary>
        /// La classe interne du loader gérant les paramètres.
        /// </summary>
        private readonly ParameterLoader parameterLoader = null;
        /// <summary>
        /// La classe interne du loader gérant les paramètres template.
        /// </summary>
        private readonly TemplateParameterLoader templateParameterLoader = null;

        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="myLoadingContext">Contexte de chargement.</param>
        public ParametersLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            // Both child loaders receive the same context, so parameters and templates are stored
            // in the same model.
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_PARAMETERS_NODE_NAME;

                //
                // Chargement des paramètres spécifiques.
                //
                parameterLoader = new ParameterLoader(myLoadingContext);
                templateParameterLoader = new TemplateParameterLoader(myLoadingContext);
                
                //
                // Ajoute les loaders associés.
                //
                RegisterLoader(parameterLoader);
                RegisterLoader(templateParameterLoader);
            }}

        // chargement du fichier xml, point d'entré pour chargement des descripteurs
        /// <summary>
        /// Charge des paramètres du fichier XML.
        /// </summary>
        /// <param name="xmlReader">Flux de lecture.</param>
        public void LoadParameters(XmlReader xmlReader)
        {
            // Does nothing when the reader is null or not on a "Parameters" node.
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
                        LoadParametersDatas(xmlReader);
                    }
                }
            }}

        /// <summary>
        /// Charge les informations des descripteurs du model.
        /// </summary>
        /// <param name="xmlReader">Flux de lecture.</param>
        private void LoadParametersDatas(XmlReader xmlReader)
        {
            //
            // Variables processing.
            //
            Loader registeredLoader;
            // Each parameter gets its own subtree reader, created and closed inside the loop.
            XmlReader xmlSubTreeReader = null;
            String loaderName, parameterId;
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
                    // Gère les données du paramètre.
                    //
                    switch (loaderName)
                    {
                        // Both loaders go through one path; isTemplate selects the model
                        // collection used for lookup and insertion.
                        case ParameterLoader._LOADER_NAME :
                        case TemplateParameterLoader._LOADER_NAME :
                        {
                            Boolean isTemplate = loaderName.Equals(TemplateParameterLoader._LOADER_NAME);

                            //
                            // Get identifier
                            //
                            parameterId = registeredLoader.ReadItemId(xmlReader);
                            if (parameterId != null)
                            {
                                // An empty id is skipped, and the element's children are then read
                                // by this loop, where they normally match no loader.
                                if (!String.IsNullOrEmpty(parameterId))
                                {
                                    //
                                    // Get parameter.
                                    //
                                    ParameterDescriptor parameterDescriptor = null;
                                    if (!isTemplate)
                                    {
                                        parameterDescriptor = (ParameterDescriptor)Context.ModelDescriptor.GetParameterDescriptor(parameterId);
                                    }
                                    else
                                    {
                                        parameterDescriptor = Context.ModelDescriptor.GetTemplateParameterDescriptor(parameterId);
                                    }

                                    // An id already in the model means its descriptor is updated
                                    // in place instead of added again.
                                    if (parameterDescriptor != null)
                                    {
                                        adding = false;
                                    }

                                    //
                                    // Sous fichier XML à charger Properties du champ Parameter
                                    //
                                    xmlSubTreeReader = xmlReader.ReadSubtree();
                                    // The Read places the subtree reader on the Parameter element
                                    // so that CanLoad can match it.
                                    if (xmlSubTreeReader.Read())
                                    {
                                        if (!isTemplate)
                                        {
                                            parameterDescriptor = parameterLoader.LoadParameter(parameterDescriptor, xmlSubTreeReader);
                                        }
                                        else
                                        {
                                            parameterDescriptor = templateParameterLoader.LoadParameter(parameterDescriptor, xmlSubTreeReader);
                                        }
                                    }
                                    // Closing advances the outer reader past this element, so
                                    // nested Parameter nodes are not seen again as top-level ones.
                                    xmlSubTreeReader.Close();

                                    //
                                    // Add parameter to the model if it not exist.
                                    //
                                    if (adding)
                                    {
                                        if (!isTemplate)
                                        {
                                            Context.ModelDescriptor.AddParameterDescriptor(parameterDescriptor);
                                        }
                                        else
                                        {
                                            Context.ModelDescriptor.AddTemplateParameterDescriptor(parameterDescriptor);
                                        }
                                    }
                                }
                            } break;
                        }
                    }
                }
            }
        }
    }
}
