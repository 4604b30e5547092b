/*
 * Provided port for suspending and resuming the user interface and for changing its culture. Every
 * call goes straight to the GUIManagerBrick that owns the port.
 */
using System.Globalization;
using ArchitectureLayer.Architecture;

namespace GUIManager.Architecture
{
    /// <summary>
    /// Provided port that forwards every call to its owning brick.
    /// </summary>
    public class GUICulturePort : FunctionalPort, IGUICulturePort
    {
        private readonly GUIManagerBrick guiManagerBrick;

        public GUICulturePort(GUIManagerBrick owner)
            : base(owner)
        {
            guiManagerBrick = owner;
        }

        public void SupendUI()
        {
            guiManagerBrick.SupendUI();
        }

        public void ResumeUI()
        {
            guiManagerBrick.ResumeUI();
        }

        public void ChangeUICulture(CultureInfo newCulture)
        {
            guiManagerBrick.ChangeUICulture(newCulture);
        }

        /// <summary>
        /// The port holds nothing of its own, so releasing it has nothing to free.
        /// </summary>
        protected override void DoRelease()
        {
        }
    }
}
