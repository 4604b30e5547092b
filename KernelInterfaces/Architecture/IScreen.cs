using KernelInterfaces.Techno;

namespace KernelInterfaces.Architecture
{
    /// <summary>
    /// A screen shown inside a container given by the techno layer.
    /// </summary>
    public interface IScreen
    {
        void Display(IScreenContainer container, string context);

        bool Releasing();

        void SetPresenterProperty(string type, string propertyValue, string propertyName);
    }
}
