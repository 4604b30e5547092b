using System.Globalization;

namespace GUILibraryInterfaces.Architecture
{
    /// <summary>
    /// Interface to specify UI Language
    /// </summary>
    public interface IUICulture
    {
        /// <summary>
        /// Change the UI Culture
        /// </summary>
        /// <param name="newCulture"></param>
        void ChangeUICulture(CultureInfo newCulture);
        /// <summary>
        /// Suspend UI
        /// </summary>
        void SuspendUI();
        /// <summary>
        /// Resume front-end after a suspend
        /// </summary>
        void ResumeUI();
    }
}
