/*
 * Represents a group of arrays with an id, colour and name plus three linking flags. Both
 * constructors set the same fixed defaults and turn on all three flags.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LACModel.UCFData
{
    public class UCFGroup
    {
        #region member variables

        /// <summary>
        /// These private fields are not serialized; they only supply the constructor defaults.
        /// </summary>
        private readonly string GROUP_ID = "Group_1";
        private readonly string GROUP_COLOR = "#5FEB5C";
        private readonly string GROUP_NAME = "Group_1";

        #endregion member variables

        #region properties

        [JsonProperty("id")]
        public string ID { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("arrays")]
        public List<UCFArray> Arrays { get; set; } = new List<UCFArray>();

        [JsonProperty("isDelayLinked")]
        public bool IsDelayLinked { get; set; }

        [JsonProperty("isCalibrationLinked")]
        public bool IsCalibrationLinked { get; set; }

        [JsonProperty("isGainLinked")]
        public bool IsGainLinked { get; set; }

        #endregion properties

        #region constructors
        public UCFGroup()
        {
            ID = GROUP_ID;
            Color = GROUP_COLOR;
            Name = GROUP_NAME;
            IsCalibrationLinked = true;
            IsDelayLinked = true;
            IsGainLinked = true;
        }
        /// <summary>
        /// Chaining to this() applies the defaults first, so the new group holds exactly the given
        /// array, with a null argument stored as a null entry.
        /// </summary>
        public UCFGroup(UCFArray array) : this()
        {
            Arrays.Add(array);
        }
        #endregion constructors
    }
}
