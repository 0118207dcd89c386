/*
 * Decides whether an uploaded file name is accepted; rejected names get 415.
 */
namespace ObsaDex.MobileConnect.HttpServer
{
    public interface IFileAllowList
    {
        bool IsValid(string fileName);
    }
}
