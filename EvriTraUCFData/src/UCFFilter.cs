/*
 * Defines the filter settings stored with an array. UCFFilters groups an array-size compensation,
 * an atmospheric compensation and a list of circuit groups; each circuit group owns one
 * throw-distance compensation plus a list of user filters. Both compensation types inherit the
 * isEnabled flag from UCFFilterBase.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LACModel.UCFData
{
    /// <summary>
    /// Every derived filter serializes this isEnabled flag beside its own fields.
    /// </summary>
    public class UCFFilterBase
    {
        #region properties
        [JsonProperty("isEnabled")]
        public bool IsEnabled { get; set; }

        #endregion properties
    }

    public class ArraySizeCompensation : UCFFilterBase
    {
        #region properties
        [JsonProperty("dbValue")]
        public int DbValue { get; set; }

        #endregion properties
    }

    public class UCFFilterCompensation : UCFFilterBase
    {
        #region properties
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("freq")]
        public int Frequency { get; set; }

        [JsonProperty("gain")]
        public double Gain { get; set; }

        [JsonProperty("qOrSlope")]
        public double QOrSlope { get; set; }

        #endregion properties
    }

    public class UCFCircuitGroup
    {
        #region properties

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Starts as a default compensation, so a new group always has an object here.
        /// </summary>
        [JsonProperty("tdc")]
        public UCFFilterCompensation ThrowDistanceCompensation { get; set; } = new UCFFilterCompensation();

        [JsonProperty("user")]
        public List<UCFFilterCompensation> User { get; set; } = new List<UCFFilterCompensation>();

        #endregion properties

        #region constructors
        /// <summary>
        /// Needed by Newtonsoft, which builds groups with this constructor and then fills in their
        /// properties.
        /// </summary>
        public UCFCircuitGroup() { }

        // ReSharper disable once SuggestBaseTypeForParameter
        public UCFCircuitGroup(int id, UCFFilterCompensation tds, IEnumerable<UCFFilterCompensation> user)
        {
            // For id 3 the group gets Id "3" and Name "Circuit 3".
            Id = id.ToString();
            Name = $"Circuit {id}";
            ThrowDistanceCompensation = tds;
            // The user filters are copied into a new list, so later changes to the caller's
            // sequence don't affect the group; a null sequence makes the List constructor throw.
            User = new List<UCFFilterCompensation>(user);
        }
        #endregion constructors
    }

    public class UCFFilters
    {
        #region properties
        [JsonProperty("asc")]
        public ArraySizeCompensation ArraySizeCompensation { get; set; } = new ArraySizeCompensation();

        [JsonProperty("aac")]
        public UCFFilterCompensation AtomosphericAbsorptionCompensation { get; set; } = new UCFFilterCompensation();

        [JsonProperty("cg")]
        public IList<UCFCircuitGroup> CircuitGroup { get; set; } = new List<UCFCircuitGroup>();

        #endregion properties
    }
}
