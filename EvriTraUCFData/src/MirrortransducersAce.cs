/*
 * Describes one mirror transducer entry: an id, optional position, aim and top coordinates, and a
 * CoveragePoints object that is created when the entry is built.
 */
using Newtonsoft.Json;

namespace LACModel.UCFData
{
    public class MirrortransducersAce
    {
        #region properties

        /// <summary>
        /// Created eagerly so callers can add coverage values without a null check, though an
        /// explicit JSON null would still replace it with null.
        /// </summary>
        [JsonProperty("coverage_points")]
        public CoveragePoints CoveragePoints { get; set; } = new CoveragePoints();

        [JsonProperty("id")]
        public string Id { get; set; }

        public double? PosX { get; set; }
        public double? PosY { get; set; }
        public double? PosZ { get; set; }
        public double? AimX { get; set; }
        public double? AimY { get; set; }
        public double? AimZ { get; set; }
        public double? TopX { get; set; }
        public double? TopY { get; set; }
        public double? TopZ { get; set; }
        #endregion properties
    }
}
