/*
 * Defines the JSON shape of an array's filter settings for Newtonsoft.Json. Each filter type
 * inherits its enabled flag from SGFFilterBase. SGFFilters nests an array-size compensation, an
 * atmospheric compensation and a list of circuit groups. Each circuit group holds one minimum EQ
 * and a list of equalizer filters. Nested filters and lists start as empty instances, so a freshly
 * built object can be filled in without null checks on them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LACModel.SGFData
{
    public class SGFFilterBase
    {
        #region properties
        [JsonProperty("isEnabled")]
        public bool IsEnabled { get; set; }

        #endregion properties
    }

    public class ArraySizeCompensation : SGFFilterBase
    {
        #region properties
        [JsonProperty("dbValue")]
        public double DbValue { get; set; }

        #endregion properties
    }

    public class SGFFilterCompensation : SGFFilterBase
    {
        #region properties
        [JsonProperty("type")]
        public CommonEnums.EQFilterType Type { get; set; }

        [JsonProperty("freq")]
        public int Frequency { get; set; }

        [JsonProperty("gain")]
        public double Gain { get; set; }

        [JsonProperty("qOrSlope")]
        public double QOrSlope { get; set; }

        #endregion properties
    }

    /// <summary>
    /// Filters of one circuit: its minimum EQ and its two user equalizers.
    /// </summary>
    public class SGFCircuitGroup
    {
        #region properties

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("minEQ")]
        public SGFFilterCompensation MinEQ { get; set; } = new SGFFilterCompensation();

        [JsonProperty("equalizers")]
        public List<SGFFilterCompensation> Equalizers { get; set; } = new List<SGFFilterCompensation>();

        #endregion properties

        #region constructors
        /// <summary>
        /// Used by the serializer when loading.
        /// </summary>
        public SGFCircuitGroup() { }

        /// <summary>
        /// Builds the group for circuit number id: Id and Name both come from that number, e.g. id
        /// 2 gives Id "2" and Name "Circuit 2".
        /// </summary>
        public SGFCircuitGroup(int id, SGFFilterCompensation minEQ, IEnumerable<SGFFilterCompensation> equalizers)
        {
            Id = id.ToString();
            Name = $"Circuit {id}";
            // minEQ is stored as passed, so a null argument replaces the default instance.
            MinEQ = minEQ;
            // The equalizers are copied into a new list, so later changes to the passed sequence
            // do not reach the group; a null sequence throws.
            Equalizers = new List<SGFFilterCompensation>(equalizers);
        }
        #endregion constructors
    }

    public class SGFFilters
    {
        #region properties
        [JsonProperty("asc")]
        public ArraySizeCompensation ArraySizeCompensation { get; set; } = new ArraySizeCompensation();

        [JsonProperty("aac")]
        public SGFFilterCompensation AtomosphericAbsorptionCompensation { get; set; } = new SGFFilterCompensation();

        [JsonProperty("cg")]
        public IList<SGFCircuitGroup> CircuitGroup { get; set; } = new List<SGFCircuitGroup>();

        #endregion properties
    }
}
