/*
 * Stores pairing identifiers as a set of exact strings. Adding a duplicate has no effect, and
 * Verify is a case-sensitive membership check. Each method locks the set, so request threads can
 * verify while the host adds or clears identifiers.
 */
using System.Collections.Generic;

namespace ObsaDex.MobileConnect
{
    /// <summary>
    /// Keeps the identifiers in memory for the life of the process.
    /// </summary>
    public class IdentifierRepository : IIdentifierRepository
    {
        private readonly HashSet<string> _ids = new HashSet<string>();

        public void Add(string id)
        {
            lock (_ids)
            {
                _ids.Add(id);
            }
        }

        public bool Verify(string id)
        {
            lock (_ids)
            {
                return _ids.Contains(id);
            }
        }

        public void ClearAll()
        {
            lock (_ids)
            {
                _ids.Clear();
            }
        }
    }
}
