/*
 * Holds a speaker's preset, which is only its crossover, under the JSON key "crossover"; the
 * parameterless constructor serves loading and the other sets the crossover.
 */
using Newtonsoft.Json;

namespace LACModel.SGFData
{
    public class SGFPreset
    {
        #region properties

        [JsonProperty("crossover")]
        public CommonEnums.Crossover Crossover { get; set; }

        #endregion properties

        #region constructors

        /// <summary>
        /// Used by the serializer when loading.
        /// </summary>
        public SGFPreset() { }

        public SGFPreset(CommonEnums.Crossover crossover)
        {
            Crossover = crossover;
        }

        #endregion constructors
    }
}
