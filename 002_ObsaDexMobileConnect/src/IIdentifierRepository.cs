/*
 * Stores identifier strings, checks whether one was added, and clears all of them.
 */
namespace ObsaDex.MobileConnect
{
    public interface IIdentifierRepository
    {
        void Add(string id);
        bool Verify(string id);
        void ClearAll();
    }
}
