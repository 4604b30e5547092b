/*
 * Receives plain text log messages, such as those from the kernel stub.
 */
namespace LocalizationTools
{
    public interface ILog
    {
        void Log(string message);
    }
}
