namespace Communication
{
    /// <summary>
    /// Connection settings handed to ICommunication.OpenConnection; each service casts them to its own kind.
    /// </summary>
    public interface ICommunicationParameters
    {
    }
}
