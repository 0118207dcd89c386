/*
 * Accepts a file name only when its lowercased extension is in a fixed list of image and video
 * types.
 */
namespace ObsaDex.MobileConnect.HttpServer
{
    using System.Linq;

    public interface IFileWhitelist
    {
        bool IsValid(string fileName);
    }

    public class FileWhitelist : IFileWhitelist, IFileAllowList
    {
        private static readonly string[] _validFileTypes = GetValidFileTypes();

        public bool IsValid(string fileName)
        {
            // Null or empty names are rejected before any extension lookup.
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            // Lowercasing lets "Clip.MP4" match ".mp4"; a name with no extension yields "" and
            // fails.
            var extension = System.IO.Path.GetExtension(fileName).ToLower();
            return _validFileTypes.Any(ext => ext == extension);
        }

        private static string[] GetValidFileTypes()
        {
            return new string[] { ".jpg", ".jpeg", ".png", ".mov", ".mp4", ".m4v" };
        }
    }

}
