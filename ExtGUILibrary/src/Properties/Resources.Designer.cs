using ExtGUILibrary.Common;

namespace ExtGUILibrary.Properties
{
    /// <summary>
    ///   Classe de ressource fortement typ‚e, destin‚e … la recherche de chaŒnes localis‚es, etc.
    /// </summary>
    // Cette classe a ‚t‚ g‚n‚r‚e automatiquement par la classe StronglyTypedResourceBuilder
    // via un outil comme ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis rex‚cutez ResGen
    // avec l'option /str ou recr‚ez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilis‚e par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CommonFmkHmiLib.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap Arrow_add
        {
            get
            {
                object obj = ResourceManager.GetObject("Arrow_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Arrow_Remove
        {
            get
            {
                object obj = ResourceManager.GetObject("Arrow_Remove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string CONFIRMATION_DIALOG_TITLE
        {
            get
            {
                return ResourceManager.GetString("CONFIRMATION_DIALOG_TITLE", resourceCulture);
            }
        }

        internal static string DELETE_CONFIRMATION_MSG
        {
            get
            {
                return ResourceManager.GetString("DELETE_CONFIRMATION_MSG", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap find_next
        {
            get
            {
                object obj = ResourceManager.GetObject("find_next", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Right1
        {
            get
            {
                object obj = ResourceManager.GetObject("Right1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap RightArrow
        {
            get
            {
                object obj = ResourceManager.GetObject("RightArrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Splitter_1_normal
        {
            get
            {
                object obj = ResourceManager.GetObject("Splitter_1_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Splitter_1_selected
        {
            get
            {
                object obj = ResourceManager.GetObject("Splitter_1_selected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }


        internal static System.Drawing.Bitmap Splitter_normal
        {
            get
            {
                object obj = ResourceManager.GetObject("Splitter_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Splitter_selected
        {
            get
            {
                object obj = ResourceManager.GetObject("Splitter_selected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
