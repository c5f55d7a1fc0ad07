using System;
using System.Net.Http;
using System.Threading.Tasks;
using ApplicationUpdater.Models;
using ApplicationUpdater.Properties;
using Newtonsoft.Json;

namespace ApplicationUpdater.Utilities
{
    /// <summary>
    /// Reads the update server (address in the UpdateServerUri setting): its version file and the setup of a version.
    /// </summary>
    public static class VersionUtilities
    {
        private static Uri ServerUri => new Uri(Settings.Default.UpdateServerUri);

        public static async Task<VersionInfo> GetVersionInfoAsync()
        {
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
            {
                var json = await client.GetStringAsync(new Uri(ServerUri, "version.json"));
                return JsonConvert.DeserializeObject<VersionInfo>(json);
            }
        }

        public static Uri GetSetupUri(UpdateInfo updateInfo)
        {
            return new Uri(ServerUri, "LAC3Setup_" + updateInfo.LatestVersionInfo.LatestAvailableVersionString + ".exe");
        }
    }
}
