/*
 * Holds the SGF file header: a version text and a culture name, under short JSON keys.
 */
using Newtonsoft.Json;

namespace LACModel.SGFData
{
    public class SGFFileInfo
    {
        #region properties
        [JsonProperty("version")]
        public string Version { get; set; } = "00.00.00";

        [JsonProperty("cultureinfo")]
        public string CultureInfo { get; set; }

        #endregion properties
    }
}
