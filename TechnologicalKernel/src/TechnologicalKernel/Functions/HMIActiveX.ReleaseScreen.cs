using KernelInterfaces.Architecture;

namespace TechnologicalKernel.Functions
{
    public partial class HMIActiveX
    {
        /// <summary>
        /// Asks the displayed screen whether it may be released; true when none is displayed.
        /// </summary>
        private bool ReleaseScreen()
        {
            IScreen screen = embeddedScreen as IScreen;
            return screen == null || screen.Releasing();
        }
    }
}
