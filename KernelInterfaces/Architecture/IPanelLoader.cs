namespace KernelInterfaces.Architecture
{
    /// <summary>
    /// Loads the screen that answers a function call, on the view side.
    /// </summary>
    public interface IPanelLoader
    {
        void SetHelpFilter();

        void RemoveHelpFilter();

        IScreen RetreiveUseOfScreen(string functionCallBufferXml);

        void Release();
    }
}
