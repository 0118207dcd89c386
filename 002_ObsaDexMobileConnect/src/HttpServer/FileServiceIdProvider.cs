/*
 * Gives each application id a service id that persists on disk. GetServiceId looks for a
 * per-app-id file under the user's ApplicationData folder and returns its text. When no such file
 * exists, it generates a new GUID, writes it there and returns it, so later calls for the same id
 * read the stored value.
 */
using System;
using System.IO;

namespace ObsaDex.MobileConnect.HttpServer
{
    public class FileServiceIdProvider : IServiceIdProvider
    {
        public string GetServiceId(string applicationId)
        {
            string serviceId;
            if(!TryGetServiceId(applicationId, out serviceId))
            {
                serviceId = GenerateServiceId(applicationId);
            }

            return serviceId;
        }

        private static bool TryGetServiceId(string appId, out string serviceId)
        {
            string filePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            filePath = Path.Combine(filePath, "ObsaDex\\SOLVOFENConnect");
            filePath = Path.Combine(filePath, $"SOLVOFENConnect_{appId}");

            if(File.Exists(filePath))
            {
                // The whole file text is returned as is, with no trimming or format check.
                serviceId = File.ReadAllText(filePath);
                return true;
            }

            serviceId = null;
            return false;
        }

        private static string GenerateServiceId(string appId)
        {
            string serviceId = Guid.NewGuid().ToString();

            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Must name the same folder as TryGetServiceId: one writes it as an escaped string and
            // the other as a verbatim string, which give the same value.
            path = Path.Combine(path, @"ObsaDex\SOLVOFENConnect");

            //Create the directory if it doesn't exist
            if(!Directory.Exists(path))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(path);
            }

            path = Path.Combine(path, $"SOLVOFENConnect_{appId}");
            File.WriteAllText(path, serviceId);

            return serviceId;
        }
    }
}
