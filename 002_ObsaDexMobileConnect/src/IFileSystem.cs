/*
 * File-system operations by full path: directory check and creation, text append, length, delete
 * and existence.
 */
namespace ObsaDex.MobileConnect
{
    public interface IFileSystem
    {
        bool DirectoryExists(string directory);
        void CreateDirectory(string directory);
        void AppendAllText(string fullPath, string text);
        long GetFileLength(string fullPath);
        void DeleteFile(string fullPath);
        bool FileExists(string fullPath);
    }
}
