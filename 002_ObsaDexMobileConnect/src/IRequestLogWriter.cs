/*
 * Writes one piece of request log text.
 */
namespace ObsaDex.MobileConnect
{
    public interface IRequestLogWriter
    {
        void Write(string dataToLog);
    }
}
