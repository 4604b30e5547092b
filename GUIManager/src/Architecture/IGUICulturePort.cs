using System.Globalization;

namespace GUIManager.Architecture
{
    /// <summary>
    /// Port "GUICulturePort": suspends and resumes the screens around a change of their culture.
    /// </summary>
    public interface IGUICulturePort
    {
        void SupendUI();

        void ResumeUI();

        void ChangeUICulture(CultureInfo newCulture);
    }
}
