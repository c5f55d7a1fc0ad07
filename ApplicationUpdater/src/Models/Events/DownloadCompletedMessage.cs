namespace ApplicationUpdater.Models.Events
{
    /// <summary>
    /// Carries no data. Only its arrival on the aggregator signals that the download finished.
    /// </summary>
    internal class DownloadCompletedMessage
    {
        // Create and initialize new instances.
        #region Constructors
        /// <summary>
        /// Initializes a new instance of this type.
        /// </summary>
        public DownloadCompletedMessage()
        {
        }
        #endregion
    }
}
