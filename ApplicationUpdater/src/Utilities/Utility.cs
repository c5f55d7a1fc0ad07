using System;
using System.IO;
using System.Net;
using System.Reflection;

namespace ApplicationUpdater.Utilities
{
    public static class Utility
    {
        /// <summary>
        /// The version of LAC3, which is what gets updated: the running program's when that is LAC3, else
        /// that of LAC3.exe beside the updater.
        /// </summary>
        public static Version GetCurrentApplicationVersion()
        {
            var entry = Assembly.GetEntryAssembly()?.GetName();
            if (entry?.Name == "LAC3")
                return entry.Version;
            return AssemblyName.GetAssemblyName(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LAC3.exe")).Version;
        }

        public static float GetMegabytesFromBytes(long bytes)
        {
            return bytes / 1024f / 1024f;
        }

        /// <summary>
        /// Asks the server for the size of the file (a HEAD request).
        /// </summary>
        public static long GetFileSizeFromUri(Uri uri, int timeoutMilliseconds)
        {
            var request = WebRequest.Create(uri);
            request.Method = "HEAD";
            request.Timeout = timeoutMilliseconds;
            using (var response = request.GetResponse())
            {
                return response.ContentLength;
            }
        }

        public static string GetDownloadsFolderPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        }

        public static string GetFileNameFromUri(Uri uri)
        {
            return Path.GetFileName(uri.LocalPath);
        }

        /// <summary>
        /// Returns the path, or "name (n).ext" beside it when the file is already there.
        /// </summary>
        public static string ChangeFileNameIfAlreadyExists(string path)
        {
            var folder = Path.GetDirectoryName(path);
            var name = Path.GetFileNameWithoutExtension(path);
            var extension = Path.GetExtension(path);
            for (var i = 1; File.Exists(path); i++)
            {
                path = Path.Combine(folder, name + " (" + i + ")" + extension);
            }

            return path;
        }
    }
}
