/*
 * Pairs the running application's version with the latest version info from the update check, for
 * the shell to compare.
 */
using System;
using ApplicationUpdater.Utilities;

namespace ApplicationUpdater.Models
{
    public class UpdateInfo
    {
        public UpdateInfo(Version currentVersion, VersionInfo latestVersionInfo)
        {
            CurrentVersion = currentVersion;
            this.LatestVersionInfo = latestVersionInfo;
        }


        public Version CurrentVersion { get; }

        public VersionInfo LatestVersionInfo
        {
            get;
            set;
        }
    }
}
