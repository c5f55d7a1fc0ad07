using System.Collections.Generic;
using System.Linq;
using LACUtilities;

namespace LACModel
{
    /// <summary>
    /// The acoustic mapping settings (graph shown, the four mapping frequencies, signal, flown
    /// subwoofer options, product line and system) and the tables of the loudspeaker systems:
    /// which boxes each system offers, in its family order (subs above the full-range boxes,
    /// down-fills below), and the names the boxes are shown by.
    /// </summary>
    public class MappingModel : BaseVM
    {
        /// <summary>
        /// The graph of the mapping page. The first four follow the mapping-type list (0 ray
        /// plot, 1 SPL, 2 isobars, 3 attenuation); the other names are spellings used by parts of
        /// the program for the same graphs (PolarPlot: the colour map that Calculate works out
        /// with the polar plot beside it).
        /// </summary>
        public enum GraphType
        {
            SPLRay = 0,
            Raw = SPLRay,
            SPL = 1,
            spl = SPL,
            EQ_SPL = SPL,
            SPL_PLOT = SPL,
            Staircase = SPL,
            PolarPlot = SPL,
            Iso = 2,
            Isobaric = Iso,
            Contour = Iso,
            Atten = 3,
            Loss = Atten,
            Plane = Atten,
            SPLOverDistance = 4,
            SplOverDistance = SPLOverDistance,
            SPL_OD_MAX = SPLOverDistance,
            splOD = SPLOverDistance,
            Distance = SPLOverDistance,
            ManualProbes = SPLOverDistance,
            FrequencyRes = 5,
            Venue = 6,
        }

        /// <summary>
        /// Entries of the mapping-type list.
        /// </summary>
        public enum MappingType
        {
            Ray = 0,
            SPL = 1,
            Iso = 2,
            Atten = 3,
            Frequency = 4,
        }

        /// <summary>
        /// One of the four mapping frequencies: shown (checkbox), selected (radio), available.
        /// </summary>
        public class FrequencyInfo : BaseVM
        {
            private bool _checkbox, _radio, _enabled = true;

            public bool FrequencyCheckbox
            {
                get { return _checkbox; }
                set { if (_checkbox == value) return; _checkbox = value; OnPropertyChanged("FrequencyCheckbox"); }
            }

            public bool FrequencyRadio
            {
                get { return _radio; }
                set { if (_radio == value) return; _radio = value; OnPropertyChanged("FrequencyRadio"); }
            }

            public bool FrequencyEnabled
            {
                get { return _enabled; }
                set { if (_enabled == value) return; _enabled = value; OnPropertyChanged("FrequencyEnabled"); }
            }
        }

        private class SystemEntry
        {
            public SystemTypes System;
            public ProductType Product;
            public ClusterType[] Clusters;
            public BoxTypes[] Boxes;
        }

        private static SystemEntry Sys(SystemTypes system, ProductType product, ClusterType[] clusters, params BoxTypes[] boxes)
        {
            return new SystemEntry { System = system, Product = product, Clusters = clusters, Boxes = boxes };
        }

        private static readonly ClusterType[] FullRange = { ClusterType.Flown, ClusterType.GroundStack };
        private static readonly ClusterType[] Subs = { ClusterType.GSoE, ClusterType.FlownSubs, ClusterType.GroundStack };

        /// <summary>
        /// The systems, the first of each product and kind of array being the default.
        /// </summary>
        private static readonly SystemEntry[] Systems =
        {
            Sys(SystemTypes.VTX_25_II, ProductType.VTX, FullRange, BoxTypes.VTX_S28, BoxTypes.VTX_V25_II, BoxTypes.VTX_V20),
            Sys(SystemTypes.VTX_25_II_CS, ProductType.VTX, FullRange, BoxTypes.VTX_S28, BoxTypes.VTX_V25_II_CS, BoxTypes.VTX_V20),
            Sys(SystemTypes.VTX_V20, ProductType.VTX, FullRange, BoxTypes.VTX_S25, BoxTypes.VTX_V20),
            Sys(SystemTypes.VTX_A12, ProductType.VTX, FullRange, BoxTypes.VTX_B28, BoxTypes.VTX_A12, BoxTypes.VTX_A12W),
            Sys(SystemTypes.VTX_A8, ProductType.VTX, FullRange, BoxTypes.VTX_B18, BoxTypes.VTX_A8),
            Sys(SystemTypes.A6, ProductType.VTX, FullRange, BoxTypes.VTX_B15, BoxTypes.VTX_A6),
            Sys(SystemTypes.VTX_S28, ProductType.VTX, Subs, BoxTypes.VTX_S28, BoxTypes.VTX_S28_C),
            Sys(SystemTypes.VTX_S25, ProductType.VTX, Subs, BoxTypes.VTX_S25, BoxTypes.VTX_S25_C),
            Sys(SystemTypes.B28, ProductType.VTX, Subs, BoxTypes.VTX_B28, BoxTypes.VTX_B28_C),
            Sys(SystemTypes.B18, ProductType.VTX, Subs, BoxTypes.VTX_B18, BoxTypes.VTX_B18_C),
            Sys(SystemTypes.B15, ProductType.VTX, Subs, BoxTypes.VTX_B15_Front, BoxTypes.VTX_B15_Rear),
            Sys(SystemTypes.VT28, ProductType.VTX, Subs, BoxTypes.VTX_G28),
            Sys(SystemTypes.SRX910LA, ProductType.SRX, FullRange, BoxTypes.SRX918S, BoxTypes.SRX910LA, BoxTypes.SRX906LA),
            Sys(SystemTypes.SRX906LA, ProductType.SRX, FullRange, BoxTypes.SRX918S, BoxTypes.SRX906LA),
            Sys(SystemTypes.SX18S, ProductType.SRX, Subs, BoxTypes.SRX918S_Front, BoxTypes.SRX918S_Rear),
            Sys(SystemTypes.SX28S, ProductType.SRX, Subs, BoxTypes.SRX928S_Front, BoxTypes.SRX928S_Rear),
        };

        /// <summary>
        /// The names the boxes are shown (and saved) by.
        /// </summary>
        public static readonly Dictionary<BoxTypes, string> BoxTypesDescriptionMap = new Dictionary<BoxTypes, string>
        {
            { BoxTypes.VTX_V25_II, "V25-II" },
            { BoxTypes.VTX_V25_II_CS, "V25-II-CS" },
            { BoxTypes.VTX_A12, "A12" },
            { BoxTypes.VTX_A12W, "A12W" },
            { BoxTypes.VTX_V20, "V20" },
            { BoxTypes.VTX_S28, "S28" },
            { BoxTypes.VTX_S28_C, "S28-C" },
            { BoxTypes.VTX_S25, "S25" },
            { BoxTypes.VTX_S25_C, "S25-C" },
            { BoxTypes.VTX_G28, "G28" },
            { BoxTypes.VTX_A8, "A8" },
            { BoxTypes.VTX_B18, "B18" },
            { BoxTypes.VTX_B18_C, "B18-C" },
            { BoxTypes.VTX_B28, "B28" },
            { BoxTypes.VTX_B28_C, "B28-C" },
            { BoxTypes.VTX_A6, "A6" },
            { BoxTypes.VTX_B15, "B15" },
            { BoxTypes.VTX_B15_Front, "B15 Front" },
            { BoxTypes.VTX_B15_Rear, "B15 Rear" },
            { BoxTypes.SRX906LA, "SRX906LA" },
            { BoxTypes.SRX910LA, "SRX910LA" },
            { BoxTypes.SRX918S, "SRX918S" },
            { BoxTypes.SRX918S_Front, "SRX918S Front" },
            { BoxTypes.SRX918S_Rear, "SRX918S Rear" },
            { BoxTypes.SRX928S, "SRX928S" },
            { BoxTypes.SRX928S_Front, "SRX928S Front" },
            { BoxTypes.SRX928S_Rear, "SRX928S Rear" },
        };

        /// <summary>
        /// The systems by the name the system list shows.
        /// </summary>
        public static readonly Dictionary<string, SystemTypes> DescriptionSystemTypeMap =
            Systems.ToDictionary(s => s.System.GetDescription(), s => s.System);

        /// <summary>
        /// The names of the subs that may head a ground stack of enclosures.
        /// </summary>
        public static readonly List<string> strBoxTypesSub = Systems
            .Where(s => s.Clusters.Contains(ClusterType.GSoE))
            .Select(s => BoxTypesDescriptionMap[s.Boxes[0]]).ToList();

        /// <summary>
        /// The box type shown as str, or None for an unknown name.
        /// </summary>
        public static BoxTypes GetBoxTypeFromDescription(string str)
        {
            foreach (var pair in BoxTypesDescriptionMap)
            {
                if (pair.Value == str)
                    return pair.Key;
            }
            return BoxTypes.None;
        }

        internal static string GetDescription(BoxTypes type)
        {
            string res;
            return BoxTypesDescriptionMap.TryGetValue(type, out res) ? res : type.ToString();
        }

        /// <summary>
        /// The boxes of a system in family order; empty for a system not in the tables.
        /// </summary>
        internal static List<BoxTypes> GetSystemBoxes(SystemTypes systemType)
        {
            var entry = Systems.FirstOrDefault(s => s.System == systemType);
            return entry == null ? new List<BoxTypes>() : entry.Boxes.ToList();
        }

        /// <summary>
        /// SRX is its own line; every other product uses the VTX systems.
        /// </summary>
        private static ProductType Line(ProductType productType)
        {
            return productType == ProductType.SRX ? ProductType.SRX : ProductType.VTX;
        }

        /// <summary>
        /// The default system for a kind of array in a product line; false when the line has no
        /// system for that kind of array.
        /// </summary>
        public static bool GetAllowableDefaultSystemType(ClusterType clusterType, ProductType productType, out SystemTypes systemType)
        {
            var entry = Systems.FirstOrDefault(s => s.Product == Line(productType) && s.Clusters.Contains(clusterType));
            systemType = entry == null ? SystemTypes.None : entry.System;
            return entry != null;
        }

        /// <summary>
        /// The names of the product line's systems for a kind of array, in table order.
        /// </summary>
        public static string[] GetSystemDescriptions(ClusterType clusterType, ProductType productType)
        {
            return Systems.Where(s => s.Product == Line(productType) && s.Clusters.Contains(clusterType))
                .Select(s => s.System.GetDescription()).ToArray();
        }

        /// <summary>
        /// The system an array belongs to, from its kind and the type of its box zero (a system
        /// of the product line whose boxes include it, the one it heads first); None when no
        /// system has that box.
        /// </summary>
        public static SystemTypes GetSystemTypeForBoxZeroType(ClusterType clusterType, ProductType productType, BoxTypes boxZeroType)
        {
            var candidates = Systems.Where(s => s.Product == Line(productType) && s.Clusters.Contains(clusterType) && s.Boxes.Contains(boxZeroType)).ToList();
            var entry = candidates.FirstOrDefault(s => s.Boxes[0] == boxZeroType) ?? candidates.FirstOrDefault()
                ?? Systems.FirstOrDefault(s => s.Boxes.Contains(boxZeroType));
            return entry == null ? SystemTypes.None : entry.System;
        }

        /// <summary>
        /// Fills boxNames and boxTypes (cleared first) with the boxes of the system in family
        /// order; false when the system is not one of the product line's.
        /// </summary>
        public static bool GetAllowableBoxesForSystemType(ProductType productType, SystemTypes systemType, ref List<string> boxNames, ref List<BoxTypes> boxTypes)
        {
            boxNames.Clear();
            boxTypes.Clear();
            var entry = Systems.FirstOrDefault(s => s.System == systemType && s.Product == Line(productType));
            if (entry == null)
                return false;
            boxTypes.AddRange(entry.Boxes);
            boxNames.AddRange(entry.Boxes.Select(GetDescription));
            return true;
        }

        private SystemTypes _currentSystemType = SystemTypes.None;
        private GraphType _mappingGraphType = GraphType.SPL_PLOT;
        private ProductType _productType = ProductType.VTX;
        private SignalType _signalType = SignalType.SineWaves;
        private bool _showSPLODLegends = true;
        private string _flownSubwooferCalcMethod = "Single Frequency";
        private string _flownSubwooferFrequency = "50";
        private string _flownSubwooferCoverageDirection = "Symmetric";
        private float _flownSubwooferCoverageAngle = 90;

        public MappingModel()
        {
            for (int i = 0; i < FrequencyModel.Length; i++)
                FrequencyModel[i] = new FrequencyInfo();
            FrequencyModel[0].FrequencyCheckbox = true;
            FrequencyModel[0].FrequencyRadio = true;
        }

        public FrequencyInfo[] FrequencyModel { get; } = new FrequencyInfo[4];

        public SystemTypes GetCurrentSystemType()
        {
            return _currentSystemType;
        }

        public void SetCurrentSystemType(SystemTypes systemType)
        {
            _currentSystemType = systemType;
        }

        public bool IsCurrentSystemType(SystemTypes systemType)
        {
            return _currentSystemType == systemType;
        }

        public GraphType MappingGraphType
        {
            get { return _mappingGraphType; }
            set { if (_mappingGraphType == value) return; _mappingGraphType = value; OnPropertyChanged("MappingGraphType"); }
        }

        public ProductType ProductType
        {
            get { return _productType; }
            set { if (_productType == value) return; _productType = value; OnPropertyChanged("ProductType"); }
        }

        public SignalType SignalType
        {
            get { return _signalType; }
            set { if (_signalType == value) return; _signalType = value; OnPropertyChanged("SignalType"); }
        }

        public bool ShowSPLODLegends
        {
            get { return _showSPLODLegends; }
            set { if (_showSPLODLegends == value) return; _showSPLODLegends = value; OnPropertyChanged("ShowSPLODLegends"); }
        }

        /// <summary>
        /// Flown-subwoofer delay calculation: "Single Frequency" or "Average", the frequency (Hz
        /// as text), the coverage direction ("Symmetric", "Up", "Down") and angle (degrees).
        /// </summary>
        public string FlownSubwooferCalcMethod
        {
            get { return _flownSubwooferCalcMethod; }
            set { if (_flownSubwooferCalcMethod == value) return; _flownSubwooferCalcMethod = value; OnPropertyChanged("FlownSubwooferCalcMethod"); }
        }

        public string FlownSubwooferFrequency
        {
            get { return _flownSubwooferFrequency; }
            set { if (_flownSubwooferFrequency == value) return; _flownSubwooferFrequency = value; OnPropertyChanged("FlownSubwooferFrequency"); }
        }

        public string FlownSubwooferCoverageDirection
        {
            get { return _flownSubwooferCoverageDirection; }
            set { if (_flownSubwooferCoverageDirection == value) return; _flownSubwooferCoverageDirection = value; OnPropertyChanged("FlownSubwooferCoverageDirection"); }
        }

        public float FlownSubwooferCoverageAngle
        {
            get { return _flownSubwooferCoverageAngle; }
            set { if (_flownSubwooferCoverageAngle == value) return; _flownSubwooferCoverageAngle = value; OnPropertyChanged("FlownSubwooferCoverageAngle"); }
        }

        /// <summary>
        /// Sub stack spacing is measured centre to centre (false: edge to edge).
        /// </summary>
        public bool SubSpacingCtoC = true;

        /// <summary>
        /// Number of identical arrays the exports write.
        /// </summary>
        public int NumberOfArrays = 1;

        /// <summary>
        /// Colour (red, green, blue) and number of levels of the SPL plot, saved with the project.
        /// </summary>
        public int nR, nG, nB, nLev;
    }
}
