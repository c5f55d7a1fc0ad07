using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LACModel.SGFData
{
    /// <summary>
    /// One speaker group with its arrays. The id is kept in the project (LAC.sgfGuidCache), so it
    /// stays the same across exports of one project.
    /// </summary>
    public class SGFGroup
    {
        #region properties

        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("symmetry")]
        public CommonEnums.Symmetry Symmetry { get; set; }

        [JsonProperty("isLinkHardwareConfiguration")]
        public bool IsLinkHardwareConfiguration { get; set; }

        [JsonProperty("productType")]
        public CommonEnums.ProductType ProductType { get; set; }

        [JsonProperty("arrayType")]
        public CommonEnums.ArrayType ArrayType { get; set; }

        [JsonProperty("arrays")]
        public List<SGFArray> Arrays { get; set; } = new List<SGFArray>();

        #endregion properties

        #region constructors

        /// <summary>
        /// Used by the serializer when loading.
        /// </summary>
        public SGFGroup() { }

        public SGFGroup(Guid id, string color, string name, CommonEnums.Symmetry symmetry, bool isLinkHardwareConfiguration,
            CommonEnums.ProductType productType, CommonEnums.ArrayType arrayType, IEnumerable<SGFArray> arrays)
        {
            Id = id;
            Color = color;
            Name = name;
            Symmetry = symmetry;
            IsLinkHardwareConfiguration = isLinkHardwareConfiguration;
            ProductType = productType;
            ArrayType = arrayType;
            Arrays = new List<SGFArray>(arrays);
        }

        #endregion constructors
    }
}
