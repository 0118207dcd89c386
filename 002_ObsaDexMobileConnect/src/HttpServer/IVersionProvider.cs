/*
 * Supplies the current and minimum version numbers that VersionController returns.
 */
namespace ObsaDex.MobileConnect.HttpServer
{
    public interface IVersionProvider
    {
        int GetCurrent();
        int GetMinimum();
    }
}
