/*
 * Describes one unit within an array: its type, position and angles, delay, gain, preset and mode
 * strings, and a rear flag. The constructor gives PosY and HAngle 0 and fills ABC, while all other
 * nullable values remain null until set.
 */
using Newtonsoft.Json;

namespace LACModel.UCFData
{
    public class UCFUnitsRelativeInput
    {
        #region members

        private readonly string ABC_DESCRIPTOR = "1U1";

        #endregion members

        #region properties

        [JsonProperty("id")]
        public string Id { get; set; }

        public string Type { get; set; }
        public double? PosX { get; set; }
        public double? PosY { get; set; }
        public double? PosZ { get; set; }
        public double? HAngle { get; set; }
        public double? VAngle { get; set; }
        public double? RollAngle { get; set; }
        public string ABC { get; set; }
        public double? Cgroup { get; set; }
        public double? Delay { get; set; }
        public double? Gain { get; set; }
        public string Preset { get; set; }

        [JsonProperty("amplificationMode")]
        public string AmplificationMode { get; set; }

        [JsonProperty("CGMode")]
        public string CGMode { get; set; }

        [JsonProperty("isRear")]
        public bool IsRear { get; set; }
        #endregion properties

        #region constructors

        /// <summary>
        /// Because Newtonsoft calls this constructor before reading properties, these defaults
        /// remain when the JSON omits those keys, but an explicit null in the JSON overwrites them.
        /// </summary>
        public UCFUnitsRelativeInput()
        {
            PosY = 0;
            HAngle = 0;
            ABC = ABC_DESCRIPTOR;
        }

        #endregion constructors
    }
}
