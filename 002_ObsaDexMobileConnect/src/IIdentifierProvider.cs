/*
 * Returns an identifier string.
 */
namespace ObsaDex.MobileConnect
{
    public interface IIdentifierProvider
    {
        string GetId();
    }
}
