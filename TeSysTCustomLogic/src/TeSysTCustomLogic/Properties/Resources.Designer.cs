namespace TeSysTCustomLogic.Properties
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.CompilerServices;

    [DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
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

        internal static Bitmap Close
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("Close", resourceCulture);
            }
        }

        internal static Bitmap Compile
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("Compile", resourceCulture);
            }
        }

        internal static Bitmap Download
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("Download", resourceCulture);
            }
        }

        internal static Bitmap NewFile
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("NewFile", resourceCulture);
            }
        }

        internal static Bitmap OpenFile
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("OpenFile", resourceCulture);
            }
        }

        internal static Bitmap SaveAs
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("SaveAs", resourceCulture);
            }
        }

        internal static Bitmap SaveFile
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("SaveFile", resourceCulture);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager manager = new ResourceManager("TeSysTCustomLogic.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        internal static Bitmap Upload
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("Upload", resourceCulture);
            }
        }
    }
}
