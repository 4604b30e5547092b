using GUIManager.Services;

namespace GUIManager.Common
{
    /// <summary>
    /// A loaded view: its id and the graphical service registered under it.
    /// </summary>
    public class ViewData
    {
        public readonly string Id;
        public readonly GUIGraphicalService Service;

        public ViewData(string viewId, GUIGraphicalService service)
        {
            Id = viewId;
            Service = service;
        }
    }
}
