/*
 * Holds one channel entry: an id, optional position, aim and preset values, and two lists of
 * transducer records, all read and written with Newtonsoft.Json. Properties without a JsonProperty
 * attribute keep their C# names under default serializer settings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LACModel.UCFData
{
    public class ChannelsAce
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

        public string PresetName { get; set; }
        public double? Wimag { get; set; }
        public double? Wreal { get; set; }

        /// <summary>
        /// Both lists start empty, so a channel read from JSON that lacks these keys still yields
        /// empty lists instead of null.
        /// </summary>
        [JsonProperty("transducers_ace")]
        public IList<TransducersAce> TransducersAce { get; set; } = new List<TransducersAce>();

        [JsonProperty("mirrortransducers_ace")]
        public IList<MirrortransducersAce> MirrorTransducersAce { get; set; } = new List<MirrortransducersAce>();

        #endregion properties
    }
}
