/*
 * Contract for checking a request signature together with its timestamp string.
 */
namespace ObsaDex.MobileConnect.HttpServer
{
    public interface ICallSignature
    {
        bool IsValid(string signature, string requestTimestamp);
    }
}
