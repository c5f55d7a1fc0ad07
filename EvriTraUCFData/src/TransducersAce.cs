/*
 * Describes one transducer entry with an id, a name, optional position, aim and top coordinates,
 * an optional headroom value, and its own coverage point lists.
 */
using Newtonsoft.Json;

namespace LACModel.UCFData
{
    public class TransducersAce
    {
        #region properties

        [JsonProperty("id")]
        public string Id { get; set; }

        public string Name { get; set; }
        public double? PosX { get; set; }
        public double? PosY { get; set; }
        public double? PosZ { get; set; }
        public double? AimX { get; set; }
        public double? AimY { get; set; }
        public double? AimZ { get; set; }
        public double? TopX { get; set; }
        public double? TopY { get; set; }
        public double? TopZ { get; set; }
        public double? Headroom { get; set; }

        /// <summary>
        /// Starts as an empty CoveragePoints, so a transducer read without this key still exposes
        /// empty lists.
        /// </summary>
        [JsonProperty("coverage_points")]
        public CoveragePoints CoveragePoints { get; set; } = new CoveragePoints();

        #endregion properties
    }
}
