/*
 * Stores three independent lists of doubles under short JSON keys. Each list starts empty, and
 * nothing here keeps their lengths equal.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LACModel.UCFData
{
    public class CoveragePoints
    {
        #region properties
        [JsonProperty("fba")]
        public List<double> Fba { get; set; } = new List<double>();

        [JsonProperty("rot")]
        public List<double> Rot { get; set; } = new List<double>();

        [JsonProperty("r")]
        public List<double> R { get; set; } = new List<double>();


        #endregion properties
    }
}
