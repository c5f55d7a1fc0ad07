/*
 * Models one array as a flat JSON object: identity and type, environment values, placement and
 * angles, boundary coordinate lists, optional mean positions, filters, and two lists of units.
 * Each new instance gets a fixed default id and name from its constructor. Non-nullable doubles
 * serialize as 0 when never set, while the nullable ones serialize as null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LACModel.UCFData
{
    public class UCFArray
    {
        #region member variables

        /// <summary>
        /// Newtonsoft ignores private fields by default, so these values never appear in the JSON
        /// themselves; they only feed the constructor.
        /// </summary>
        private readonly string ARRAY_ID = "Array_1";
        private readonly string ARRAY_NAME = "Array_1";

        #endregion member variables

        #region properties

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("humidity")]
        public double Humidity { get; set; }

        [JsonProperty("temperature")]
        public double Temperature { get; set; }

        [JsonProperty("amplificationType")]
        public string AmplificationType { get; set; }

        /// <summary>
        /// Position and angles are non-nullable, unlike the aim, top and left values below, so an
        /// array that was never placed still writes 0 for each.
        /// </summary>
        public double PosX { get; set; }
        public double PosY { get; set; }
        public double PosZ { get; set; }

        public double HAngle { get; set; }

        public double VAngle { get; set; }

        public double RollAngle { get; set; }

        public string Boundary { get; set; }
        public double BoundaryOffset { get; set; }

        public double InputGain { get; set; }

        public double Predelay { get; set; }

        public Boolean LockPredelay { get; set; }

        public String DirectivityMethod { get; set; }

        public double? AimX { get; set; }
        public double? AimY { get; set; }
        public double? AimZ { get; set; }
        public double? TopX { get; set; }
        public double? TopY { get; set; }
        public double? TopZ { get; set; }
        public double? LeftX { get; set; }
        public double? LeftY { get; set; }
        public double? LeftZ { get; set; }

        /// <summary>
        /// Six separate coordinate lists that each start empty; nothing in this class ties their
        /// lengths to one another.
        /// </summary>
        public List<double> Boundary3Dxx { get; set; } = new List<double>();
        public List<double> Boundary3Dyy { get; set; } = new List<double>();
        public List<double> Boundary3Dzz { get; set; } = new List<double>();
        public List<double> BoundaryRelxx { get; set; } = new List<double>();
        public List<double> BoundaryRelyy { get; set; } = new List<double>();
        public List<double> BoundaryRelzz { get; set; } = new List<double>();

        #region public properties

        /// <summary>
        /// These stay null until something assigns them; nothing in this class computes them from
        /// the boundary lists.
        /// </summary>
        public double? MeanRelPosX { get; set; }

        public double? MeanRelPosY { get; set; }

        public double? MeanRelPosZ { get; set; }

        public double? MeanPosX { get; set; }

        public double? MeanPosY { get; set; }

        public double? MeanPosZ { get; set; }

        [JsonProperty("filters")]
        public UCFFilters UcfFilters { get; set; } = new UCFFilters();


        [JsonProperty("units_Rel")]
        public List<UCFUnitsRelativeInput> UnitsRelatives { get; set; } = new List<UCFUnitsRelativeInput>();

        [JsonProperty("units_ace")]
        public List<UCFUnitsAceOutput> UnitsAce { get; set; } = new List<UCFUnitsAceOutput>();

        #endregion public properties

        #endregion properties

        #region constructors
        /// <summary>
        /// Deserialization runs this constructor first, so any id or name present in the JSON
        /// overwrites these defaults.
        /// </summary>
        public UCFArray()
        {
            Id = ARRAY_ID;
            Name = ARRAY_NAME;
        }
        #endregion constructors
    }
}
