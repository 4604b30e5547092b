namespace IDTMUIMessaging
{
    /// <summary>
    /// A message crossing the DTM/screen boundary as its serialised bytes.
    /// </summary>
    public interface IUIComMessage
    {
        object GetSerialisedData();
    }
}
