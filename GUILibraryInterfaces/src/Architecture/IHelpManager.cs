using System.Windows.Forms;
using ArchitectureLayer.Architecture;

namespace GUILibraryInterfaces.Architecture
{
    /// <summary>
    /// Interface to implement Help Manager in order to show custom help content
    /// </summary>
    public interface IHelpManager
    {                
        
        /// <summary>
        /// Show help topic via web browser application
        /// </summary>
        void ShowHelp(string deviceID);

        /// <summary>
        /// Show help topic via web browser application
        /// </summary>
        void ShowHelp(Control control, string deviceID);

        /// <summary>
        /// Show help topic via web browser application
        /// </summary>
        bool ShowHelp2(Control control, string deviceID);


        /// <summary>
        /// Enable to get custom attributes
        /// </summary>
        /// <param name="attributeFullPath"></param>
        /// <returns></returns>
        object GetFromExtraDataPM(string attributeFullPath);
    }
}
