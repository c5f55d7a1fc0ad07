using System.Collections.Generic;
using Newtonsoft.Json;

namespace LACModel.SGFData
{
    /// <summary>
    /// Root of the SGF file: file info followed by the groups.
    /// </summary>
    public class SGFModel
    {
        #region properties

        [JsonProperty("fileinfo")]
        public SGFFileInfo FileInfo { get; set; } = new SGFFileInfo();

        [JsonProperty("groups")]
        public List<SGFGroup> Groups { get; set; } = new List<SGFGroup>();

        #endregion properties

        #region constructors

        /// <summary>
        /// Used by the serializer when loading.
        /// </summary>
        public SGFModel() { }

        public SGFModel(string cultureInfo, SGFGroup group)
        {
            FileInfo.CultureInfo = cultureInfo;
            Groups.Add(group);
        }

        #endregion constructors
    }
}
