/*
 * Holds one exported array as a JSON object whose keys are the camelCase names in the JsonProperty
 * attributes, with its filters and speakers nested beneath.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LACModel.SGFData
{
    /// <summary>
    /// One array (or, for distributed subwoofers, one container position) with its speakers.
    /// </summary>
    public class SGFArray
    {
        #region properties

        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("amplificationType")]
        public CommonEnums.AmplificationType AmplificationType { get; set; }

        [JsonProperty("subwooferOrientation")]
        public CommonEnums.SubWooferOrientation SubwooferOrientation { get; set; }

        [JsonProperty("humidity")]
        public float Humidity { get; set; }

        [JsonProperty("temperature")]
        public float Temperature { get; set; }

        /// <summary>
        /// Starts non-null, so an object loaded without a "filters" or "speakers" key still has an
        /// empty value to read.
        /// </summary>
        [JsonProperty("filters")]
        public SGFFilters Filters { get; set; } = new SGFFilters();

        [JsonProperty("speakers")]
        public List<SGFSpeaker> Speakers { get; set; } = new List<SGFSpeaker>();

        #endregion properties

        #region constructors

        /// <summary>
        /// Used by the serializer when loading.
        /// </summary>
        public SGFArray() { }

        /// <summary>
        /// Humidity, Temperature and SubwooferOrientation are not set here, so they stay 0, 0 and
        /// NA until assigned.
        /// </summary>
        public SGFArray(Guid id, string name, CommonEnums.AmplificationType amplificationType, SGFFilters filters, IEnumerable<SGFSpeaker> speakers)
        {
            Id = id;
            Name = name;
            AmplificationType = amplificationType;
            // Stored as passed, so a null argument replaces the empty default.
            Filters = filters;
            // Copies the sequence, so later changes to the caller's collection do not reach this
            // array.
            Speakers = new List<SGFSpeaker>(speakers);
        }

        #endregion constructors
    }
}
