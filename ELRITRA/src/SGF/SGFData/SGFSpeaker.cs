using Newtonsoft.Json;

namespace LACModel.SGFData
{
    /// <summary>
    /// One cabinet of an array; Cgroup is the 1-based circuit number that links it to an
    /// SGFCircuitGroup of the array's filters.
    /// </summary>
    public class SGFSpeaker
    {
        #region properties

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("type")]
        public CommonEnums.SpeakerType Type { get; set; }

        [JsonProperty("className")]
        public string ClassName { get; set; }

        [JsonProperty("cgroup")]
        public int Cgroup { get; set; }

        [JsonProperty("delay")]
        public double Delay { get; set; }

        [JsonProperty("gain")]
        public double Gain { get; set; }

        [JsonProperty("preset")]
        public SGFPreset Preset { get; set; } = new SGFPreset();

        [JsonProperty("amplificationMode")]
        public CommonEnums.AmplificationMode AmplificationMode { get; set; }

        [JsonProperty("CGMode")]
        public CommonEnums.CGMode CGMode { get; set; }

        [JsonProperty("isRear")]
        public bool IsRear { get; set; }

        #endregion properties
    }
}
