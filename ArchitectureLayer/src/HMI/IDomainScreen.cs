using ArchitectureLayer.Services;
using KernelInterfaces.Architecture;

namespace ArchitectureLayer.HMI
{
    /// <summary>
    /// Screen hosted by a GraphicalService; Removing must be called before release.
    /// </summary>
    public interface IDomainScreen : IScreen
    {
        /// <summary>
        /// Initialize methode.
        /// </summary>
        /// <param name="graphicalService">Graphical service of the screen.</param>
        void Initialize(GraphicalService graphicalService);

        /// <summary>
        /// Unload methode.
        /// </summary>
        void Unload();

        /// <summary>
        /// Function which need to be call when removing the panel for release.
        /// </summary>
        void Removing();
    }
}
