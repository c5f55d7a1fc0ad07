namespace ApplicationUpdater.Utilities
{
    /// <summary>
    /// The update server's version file: the latest version and where its change log is.
    /// </summary>
    public class VersionInfo
    {
        public string LatestAvailableVersionString { get; set; }

        public string ProductInfoUriString { get; set; }
    }
}
