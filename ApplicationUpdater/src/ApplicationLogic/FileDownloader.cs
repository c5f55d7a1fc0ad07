using System;
using System.Net;

namespace ApplicationUpdater.ApplicationLogic
{
    /// <summary>
    /// A WebClient whose requests take a configurable timeout.
    /// </summary>
    internal class FileDownloader : WebClient
    {
        // Declare properties.
        #region Properties
        /// <summary>
        /// Gets or sets the timeout.
        /// </summary>
        public int Timeout { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the web request.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns>
        /// The <see cref="System.Net.WebRequest" />.
        /// </returns>
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest download = base.GetWebRequest(address);
            // A Timeout of 0 keeps the request's default. Other values are in milliseconds, as
            // WebRequest.Timeout expects.
            if (download != null && this.Timeout != 0)
            {
                download.Timeout = Timeout;
            }

            return download;
        }
        #endregion
    }
}
