/*
 * Describes one unit entry with an id, optional position, aim and top coordinates, and the list of
 * channels that belong to it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LACModel.UCFData
{
    public class UCFUnitsAceOutput
    {
        #region properties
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

        /// <summary>
        /// Starts empty, so a unit read without this key still returns a usable list.
        /// </summary>
        [JsonProperty("channels_ace")]
        public IList<ChannelsAce> ChannelsAce { get; set; } = new List<ChannelsAce>();

        #endregion properties
    }
}
