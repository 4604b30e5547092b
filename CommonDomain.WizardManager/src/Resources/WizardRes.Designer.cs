namespace CommonDomain.WizardManager.Resources {
    
    
    /// <summary>
    ///   A strongly-typed resource class for the wizard's images: the banner's default image and the
    ///   arrows of the page sequence.
    /// </summary>
    internal class WizardRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("CommonDomain.WizardManager.Resources.WizardRes", typeof(WizardRes).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap WizardTemp {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("WizardTemp"); }
        }
        
        internal static System.Drawing.Bitmap uparrowblack {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("uparrowblack"); }
        }
        
        internal static System.Drawing.Bitmap nextarrowgrey {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("nextarrowgrey"); }
        }
    }
}
