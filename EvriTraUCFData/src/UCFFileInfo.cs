/*
 * Holds the file header's version string and culture name; Version starts as 00.00.00 unless it is
 * set.
 */
using Newtonsoft.Json;

namespace LACModel.UCFData
{
    public class UCFFileInfo
    {
        #region properties
        [JsonProperty("version")]
        public string Version { get; set; } = "00.00.00";

        [JsonProperty("cultureinfo")]
        public string CultureInfo { get; set; }

        #endregion properties
    }
}
