using System.Drawing;
using System.Windows.Forms;
using DeviceView.CommandPanel.Panels.Generic;

namespace DeviceView.CommandPanel.Commands.Generic
{
    /// <summary>
    /// The control of a command: its title, title picture, state and life cycle.
    /// </summary>
    public interface ICommandBaseGraphicalInterface
    {
        bool Enabled { get; set; }
        bool Visible { get; set; }
        string Title { get; set; }
        Color TitleBackColor { get; set; }
        Color TitleForeColor { get; set; }
        Image TitlePicture { get; set; }
        bool TitlePictureVisible { get; set; }
        bool TitlePictureAutoUpdate { get; set; }
        Control Control { get; }
        void Initialize();
        void Release();
    }

    /// <summary>
    /// A component that binds a command's interface data to the parameters model.
    /// </summary>
    public interface IInterfaceComponent : ICommandToolCustomer
    {
        void Initialize();
        void Release();
        void Update();
    }
}
