/*
 * Root of the document: a file header and a list of groups. Every constructor goes through the
 * private one, so FileInfo is never left null after construction.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LACModel.UCFData
{
    public class UCFModel
    {
        #region member variables

        private readonly string UCF_VERSION = "00.00.00";

        #endregion member variables

        #region properties

        [JsonProperty("fileinfo")]
        public UCFFileInfo FileInfo { get; set; }

        [JsonProperty("groups")]
        public List<UCFGroup> Groups { get; set; } = new List<UCFGroup>();

        #endregion properties

        #region constructors

        /// <summary>
        /// Used by deserialization; the header starts with an empty culture string until the JSON
        /// replaces it.
        /// </summary>
        public UCFModel() : this(string.Empty)
        {
        }

        public UCFModel(string cultureInfo, UCFGroup group) : this(cultureInfo)
        {
            Groups.Add(group);
        }

        private UCFModel(string cultureInfo)
        {
            this.FileInfo = new UCFFileInfo { Version = UCF_VERSION, CultureInfo = cultureInfo };
        }

        #endregion constructors
    }
}
