namespace ArchitectureLayer.Properties {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ArchitectureLayer.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Closure application.
        /// </summary>
        internal static string CLOSURE_BOX_TITLE {
            get {
                return ResourceManager.GetString("CLOSURE_BOX_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à The ATT is going to close.
        ///Are you sure you want to quit?.
        /// </summary>
        internal static string CLOSURE_WARNING_MESSAGE {
            get {
                return ResourceManager.GetString("CLOSURE_WARNING_MESSAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à An error occurred during loading of Data &lt;%1&gt;.
        /// </summary>
        internal static string ERROR_DURING_LOADING_OF_DATA {
            get {
                return ResourceManager.GetString("ERROR_DURING_LOADING_OF_DATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à An error occurred during loading of FullId &lt;%1&gt;.
        /// </summary>
        internal static string ERROR_DURING_LOADING_OF_DATA_FULLID {
            get {
                return ResourceManager.GetString("ERROR_DURING_LOADING_OF_DATA_FULLID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Uncompatible version number between the saved data version(%1) and the generated version(%2).
        /// </summary>
        internal static string EXCEPTION_DATA_VERSION_GREATER {
            get {
                return ResourceManager.GetString("EXCEPTION_DATA_VERSION_GREATER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Saved data version(%1) is bigger than generated version(%2).
        /// </summary>
        internal static string EXCEPTION_SAVEDDATA_VERSION_TOO_BIG {
            get {
                return ResourceManager.GetString("EXCEPTION_SAVEDDATA_VERSION_TOO_BIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Please download the DTM file linked to this DT.
        /// </summary>
        internal static string PLEASE_DOWNLOAD_DTM_MESSAGE {
            get {
                return ResourceManager.GetString("PLEASE_DOWNLOAD_DTM_MESSAGE", resourceCulture);
            }
        }
    }
}
