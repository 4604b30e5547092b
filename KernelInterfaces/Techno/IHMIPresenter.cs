namespace KernelInterfaces.Techno
{
    /// <summary>
    /// View-side presenter of a panel.
    /// </summary>
    public interface IHMIPresenter
    {
        void SetInfo(string infoId, object value);

        bool SetPSProperty(string propertyName, object propertyValue);
    }
}
