/*
 * Builds the SGFGroup description of the current LAC model: colour, name, symmetry, product and
 * array type, plus arrays with their speakers and filters. Initialize must run before GetGroup,
 * because it sets the GSoE flag, sizes the GUID cache and fills the two box-index dictionaries
 * that GetSpeakers and GetFilters read; without it those dictionaries are null and GetGroup
 * throws. Box index i must mean the same cabinet in ArrayMdl.Speakers, ArrayVM.CabinetList, the
 * _lac.Flts rows and both dictionaries, since each is read by that one index.
 */
using ELRITRA.ViewModel;
using LACModel;
using LACModel.SGFData;
using LACModel.SGFData.CommonEnums;
using CommonEnums = LACModel.SGFData.CommonEnums;
using LACUtilities;
using static LACUtilities.Local;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace ELRITRA.SGF
{
    internal class SGFProvider : ISGFProvider
    {
        /// <summary>
        /// Column indexes into the second dimension of _lac.Flts, whose first dimension is the box
        /// row: 0 is array size compensation, 1 and 2 are the two EQs, 3 is atmospheric absorption
        /// compensation and 4 is the minimum EQ.
        /// </summary>
        private const int arraySizeCompensationIndex = 0;
        private const int eq1Index = 1;
        private const int eq2Index = 2;
        private const int atmosphericAbsorptionCompesationIndex = 3;
        private const int minEQIndex = 4;

        private readonly LAC _lac;
        private readonly string _groupPrefix = "Group";
        private Dictionary<int, Tuple<BoxTypes, SpeakerSettingsVM>> _boxSettings;               // BoxIndex to BoxType and Speaker Settings (Preset, Amplification Mode, Circuit Mode)
        private Dictionary<int, CircuitFilterInfo> _circuitIndexMapping;                        // Cabinet Index to Speaker Filters
        private readonly Dictionary<ClusterType, string> _groupColor = new Dictionary<ClusterType, string> {
            { ClusterType.Flown, "#5FEB5C" },
            { ClusterType.GroundStack, "#51E5E6" },
            { ClusterType.FlownSubs, "#5252F8" },
            { ClusterType.GSoE, "#A75BFF" },
            { ClusterType.PointSource, string.Empty}
        };
        /// <summary>
        /// Set by Initialize from ArrayMdl.ClusterType; true selects the per-container layout in
        /// GetArrayDetails, FillSpeakerFilterMapping, GetArrayPrefix and GetSubWooferOrientation.
        /// </summary>
        private bool _isDistributedSubwoofer;

        public SGFProvider(LAC lac)
        {
            _lac = lac;
        }

        /// <summary>
        /// The flag is assigned first because the cache size and FillSpeakerFilterMapping both
        /// branch on it. The cache is sized to the same count that GetArrayDetails loops over when
        /// it indexes ArrayIds. Calling again rebuilds both dictionaries from the model's current
        /// state.
        /// </summary>
        public void Initialize()
        {
            _isDistributedSubwoofer = _lac.ArrayMdl.ClusterType == ClusterType.GSoE;
            _lac.sgfGuidCache.Initialize(_isDistributedSubwoofer ? _lac.MappingGSoEMdl.NumContainers : _lac.MappingMdl.NumberOfArrays);
            _boxSettings = FillBoxTypes();
            _circuitIndexMapping = FillSpeakerFilterMapping();
        }

        public string GetCultureInformation()
        {
            return CultureNumberProvider.Name;
        }

        /// <summary>
        /// Arguments are evaluated left to right, so GetArrays, which builds the filters and the
        /// array dictionary, runs last. The name is always "Group 1".
        /// </summary>
        public SGFGroup GetGroup()
        {
            return new SGFGroup(
                _lac.sgfGuidCache.GroupId,
                GetGroupColor(),
                GetName(_groupPrefix, 1, " "),
                GetSymmetry(),
                GetLinkHardwareConfiguration(),
                GetProductType(),
                GetArrayType(),
                GetArrays());
        }

        /// <summary>
        /// Joins prefix, separator and number; for example ("Speaker", 3, "_") gives "Speaker_3"
        /// and ("Position", 2) gives "Position 2".
        /// </summary>
        private string GetName(string prefix, int number, string joinBy = " ")
        {
            return String.Format("{0}{1}{2}", prefix, joinBy, number);
        }

        private string GetGroupColor()
        {
            // Throws KeyNotFoundException for any ClusterType missing from _groupColor; PointSource
            // maps to an empty colour.
            return _groupColor[_lac.ArrayMdl.ClusterType];
        }

        /// <summary>
        /// Reads MappingVM.IsGSoE rather than _isDistributedSubwoofer, so symmetry follows the view
        /// model's flag.
        /// </summary>
        private Symmetry GetSymmetry()
        {
            return _lac.MappingVM.IsGSoE ? Symmetry.Symmetry : Symmetry.Asymmetry;
        }

        private bool GetLinkHardwareConfiguration()
        {
            return false;
        }

        private CommonEnums.ProductType GetProductType()
        {
            return SGFMapping.ToSGF(_lac.MappingMdl.ProductType);
        }

        private CommonEnums.ArrayType GetArrayType()
        {
            return SGFMapping.ToSGF(_lac.ArrayMdl.ClusterType);
        }

        /// <summary>
        /// Filters are built once, and the same SGFFilters instance goes to every array, as do the
        /// amplification type, orientation, humidity and temperature. GetArrayDetails runs at once,
        /// but the select is deferred: SGFArray objects are created only when the result is
        /// enumerated, and new ones are created on each enumeration.
        /// </summary>
        private IEnumerable<SGFArray> GetArrays()
        {
            var filters = GetFilters();

            var arrays = from array in GetArrayDetails()
                         select new SGFArray(
                             array.Key.Item1,
                             array.Key.Item2,
                             GetAmplificationType(),
                             filters,
                             array.Value)
                         {
                             SubwooferOrientation = GetSubWooferOrientation(),
                             Humidity = GetHumidity(),
                             Temperature = GetTemprature()
                         };

            return arrays;
        }

        /// <summary>
        /// Keys pair each array's cached GUID with its display name; Add throws ArgumentException
        /// if two arrays produce an equal pair.
        /// </summary>
        private Dictionary<Tuple<Guid, String>, IEnumerable<SGFSpeaker>> GetArrayDetails()
        {
            var arrayDetails = new Dictionary<Tuple<Guid, string>, IEnumerable<SGFSpeaker>>();
            var prefix = GetArrayPrefix();

            // Container k gets boxes k times n up to (k+1) times n minus 1, where n is subs per
            // container; with n = 4 the second container gets boxes 4 to 7 and is named "Position
            // 2". Every index in that range must exist in both dictionaries, or the lookups in
            // GetSpeakers throw KeyNotFoundException.
            if (_isDistributedSubwoofer)
            {
                for (var arrayIndex = 0; arrayIndex < _lac.MappingGSoEMdl.NumContainers; arrayIndex++)
                {
                    var numberOfSubsPerContainer = _lac.MappingGSoEMdl.NumSubsPerContainer;
                    var speakers = GetSpeakers(arrayIndex * numberOfSubsPerContainer, (arrayIndex + 1) * numberOfSubsPerContainer);
                    arrayDetails.Add(new Tuple<Guid, string>(_lac.sgfGuidCache.ArrayIds[arrayIndex], GetName(prefix, arrayIndex + 1)), speakers);
                }
            }
            else
            {
                // Boxes 0 to NumBoxes minus 1 form one list, built once and shared by every array;
                // the arrays differ only in GUID and name.
                var speakers = GetSpeakers(0, _lac.ArrayMdl.NumBoxes);
                for (var arrayIndex = 0; arrayIndex < _lac.MappingMdl.NumberOfArrays; arrayIndex++)
                {
                    arrayDetails.Add(new Tuple<Guid, string>(_lac.sgfGuidCache.ArrayIds[arrayIndex], GetName(prefix, arrayIndex + 1)), speakers);
                }
            }

            return arrayDetails;
        }

        /// <summary>
        /// GSoE arrays are named "Position N"; the others take the speaker-type text from MappingVM
        /// as their prefix.
        /// </summary>
        private string GetArrayPrefix()
        {
            return _isDistributedSubwoofer ? "Position" : _lac.MappingVM.SpeakerTypes.Value;
        }

        /// <summary>
        /// NA for any non-GSoE layout; GSoE follows the view model's horizontal flag.
        /// </summary>
        private SubWooferOrientation GetSubWooferOrientation()
        {
            var orientation = SubWooferOrientation.NA;
            if (_isDistributedSubwoofer)
            {
                orientation = _lac.MappingVM.IsOrientationHorizontal ? SubWooferOrientation.Horizontal : SubWooferOrientation.Vertical;
            }
            return orientation;
        }

        private float GetHumidity()
        {
            return _lac.OptionsMdl.Humidity;
        }

        private float GetTemprature()
        {
            return _lac.OptionsMdl.Temperature;
        }

        /// <summary>
        /// VENUE products report NA; every other product type reports BiAmp.
        /// </summary>
        private CommonEnums.AmplificationType GetAmplificationType()
        {
            return _lac.MappingMdl.ProductType == LACModel.ProductType.VENUE ? CommonEnums.AmplificationType.NA : CommonEnums.AmplificationType.BiAmp;
        }

        /// <summary>
        /// start is inclusive and end is exclusive, so start == end gives an empty list. Speaker
        /// ids restart at 1 in each slice: box 5 in a slice starting at 4 becomes "Speaker_2".
        /// </summary>
        private IEnumerable<SGFSpeaker> GetSpeakers(int start, int end)
        {
            var speakers = new List<SGFSpeaker>();
            for (var boxIndex = start; boxIndex < end; boxIndex++)
            {
                var boxType = _boxSettings[boxIndex].Item1;
                var settingsVM = _boxSettings[boxIndex].Item2;
                speakers.Add(new SGFSpeaker
                {
                    Id = GetName("Speaker", boxIndex + 1 - start, "_"),
                    Type = SGFMapping.ToSGF(boxType),
                    ClassName = GetClassName(boxType),
                    Cgroup = _circuitIndexMapping[boxIndex].CircuitNumber,
                    Delay = GetDelay(_lac.ArrayVM.CabinetList[boxIndex]),
                    Gain = _lac.ArrayVM.CabinetList[boxIndex].BoxGain,
                    Preset = GetPreset(settingsVM),
                    AmplificationMode = GetAmplificationMode(settingsVM),
                    CGMode = GetCGMode(settingsVM),
                    IsRear = _lac.ArrayMdl.Speakers[boxIndex].IsREAR
                });
            }
            return speakers;
        }

        /// <summary>
        /// Ground subs report GroundSubDelay; every other cabinet, speakers included, reports
        /// FlownSubDelay.
        /// </summary>
        private double GetDelay(CabinetVM cabinet)
        {
            return cabinet.IsGroundSub ? cabinet.GroundSubDelay.Value : cabinet.FlownSubDelay.Value;
        }

        /// <summary>
        /// Array-wide compensations come from one box row. After that, one SGFCircuitGroup is added
        /// for each distinct circuit number whose HasFilter is set, taken from the first cabinet
        /// met; processedFilters skips later cabinets on that circuit. In GSoE mode every HasFilter
        /// is false, so CircuitGroup stays empty.
        /// </summary>
        private SGFFilters GetFilters()
        {
            var filters = new SGFFilters();
            // The array-wide filters are kept on the first box that is a speaker, as the EQ window
            // keeps them (row 0 when no box is).
            var firstSpeaker = Math.Max(0, _lac.ArrayMdl.IndexOfFirstSpeaker);
            var arraySizeComepensation = _lac.Flts[firstSpeaker, arraySizeCompensationIndex];
            var atmosphericAbsorptionCompesation = _lac.Flts[firstSpeaker, atmosphericAbsorptionCompesationIndex];

            // Only enable and gain are carried for array size compensation, while atmospheric
            // absorption gets the full filter conversion.
            filters.ArraySizeCompensation = new ArraySizeCompensation
            {
                IsEnabled = arraySizeComepensation.enable,
                DbValue = arraySizeComepensation.gain
            };

            filters.AtomosphericAbsorptionCompensation = GetFilters(atmosphericAbsorptionCompesation);

            var processedFilters = new List<int>();
            foreach (var cabinetIndex in _circuitIndexMapping.Keys)
            {
                var filterInfo = _circuitIndexMapping[cabinetIndex];
                if (processedFilters.Contains(filterInfo.CircuitNumber) || !filterInfo.HasFilter)
                {
                    continue;
                }

                processedFilters.Add(filterInfo.CircuitNumber);

                // Flts rows follow box order for every kind of array.
                var minEQ = _lac.Flts[cabinetIndex, minEQIndex];
                var eqs = new filter[] { _lac.Flts[cabinetIndex, eq1Index], _lac.Flts[cabinetIndex, eq2Index] };
                var minEQFilters = GetFilters(minEQ);
                // A deferred query over the two-element eqs array, so GetFilters runs for each EQ
                // whenever the sequence is enumerated.
                var equalizers = from eq in eqs
                                 select GetFilters(eq);

                filters.CircuitGroup.Add(new SGFCircuitGroup(filterInfo.CircuitNumber, minEQFilters, equalizers));
            }

            return filters;
        }

        /// <summary>
        /// "60" is tested before "80", so a value containing both, such as "60-80", yields Hz_60.
        /// Null settings, a null preset or a blank value give NA.
        /// </summary>
        private SGFPreset GetPreset(SpeakerSettingsVM settingsVM)
        {
            var crossover = Crossover.NA;
            if (settingsVM != null && settingsVM.Preset != null && !String.IsNullOrWhiteSpace(settingsVM.Preset.ModelValue))
            {
                if (settingsVM.Preset.ModelValue.Contains("60"))
                {
                    crossover = Crossover.Hz_60;
                }
                else if (settingsVM.Preset.ModelValue.Contains("80"))
                {
                    crossover = Crossover.Hz_80;
                }
            }
            return new SGFPreset(crossover);
        }

        /// <summary>
        /// Only the four SRX box types have class names; any other type yields an empty string.
        /// </summary>
        private string GetClassName(BoxTypes type)
        {
            var className = String.Empty;
            switch (type)
            {
                case BoxTypes.SRX906LA: className = "dradetia.srx.906la"; break;
                case BoxTypes.SRX910LA: className = "dradetia.srx.910la"; break;
                case BoxTypes.SRX918S: className = "dradetia.srx.918s"; break;
                case BoxTypes.SRX928S: className = "dradetia.srx.928s"; break;
            }
            return className;
        }

        /// <summary>
        /// NA unless settings exist and the amplification-mode setting is present and enabled.
        /// </summary>
        private AmplificationMode GetAmplificationMode(SpeakerSettingsVM settingsVM)
        {
            var mode = AmplificationMode.NA;
            if (settingsVM != null && settingsVM.AmplificationMode != null && settingsVM.AmplificationMode.IsEnabled)
            {
                mode = SGFMapping.ToSGF(settingsVM.AmplificationMode.ModelValue);
            }
            return mode;
        }

        /// <summary>
        /// Auto unless settings exist and the circuit-mode setting is present and enabled.
        /// </summary>
        private CGMode GetCGMode(SpeakerSettingsVM settingsVM)
        {
            var mode = CGMode.Auto;
            if (settingsVM != null && settingsVM.CircuitMode != null && settingsVM.CircuitMode.IsEnabled)
            {
                mode = SGFMapping.ToSGF(settingsVM.CircuitMode.ModelValue);
            }
            return mode;
        }

        /// <summary>
        /// Converts one Flts entry and is shared by the atmospheric absorption, minimum-EQ and EQ
        /// paths, so all of them use one field mapping.
        /// </summary>
        private SGFFilterCompensation GetFilters(filter filter)
        {
            var type = SGFMapping.ToSGF(filter);
            // The shared QOrSlope field carries Q for a parametric EQ ("PEQ", mapped to
            // ParametricEQ), slope for pass filters, and 0 for any other type.
            var qOrSlope = 0.0;
            if (type == EQFilterType.ParametricEQ)
            {
                qOrSlope = filter.q;
            }
            else if (type == EQFilterType.LowAndHighPass)
            {
                qOrSlope = filter.slope;
            }

            return new SGFFilterCompensation
            {
                IsEnabled = filter.enable,
                Frequency = filter.freq,
                Gain = filter.gain,
                QOrSlope = qOrSlope,
                Type = type
            };
        }

        /// <summary>
        /// Settings are looked up with the mapped original type, before the LA4 rewrite below.
        /// FirstOrDefault leaves settingsVM null when nothing matches, and GetPreset,
        /// GetAmplificationMode and GetCGMode turn that into their defaults.
        /// </summary>
        private Dictionary<int, Tuple<BoxTypes, SpeakerSettingsVM>> FillBoxTypes()
        {
            var boxSettings = new Dictionary<int, Tuple<BoxTypes, SpeakerSettingsVM>>();
            for (var boxIndex = 0; boxIndex < _lac.ArrayMdl.NumBoxes; boxIndex++)
            {
                var boxType = _lac.ArrayMdl.Speakers[boxIndex].Type;
                var settingsVM = _lac.MappingVM.SpeakerSettings.FirstOrDefault(s => s.BoxType == SpeakerMapping.Instance.BoxTypeMap(boxType));
                // LA4_RAW and LA4_RAW_H both become LA4_RAW without passing through BoxTypeMap;
                // every other type is replaced by its mapped type.
                if (boxType == BoxTypes.LA4_RAW || boxType == BoxTypes.LA4_RAW_H)
                {
                    boxType = BoxTypes.LA4_RAW;
                }
                else
                {
                    boxType = SpeakerMapping.Instance.BoxTypeMap(boxType);
                }
                boxSettings.Add(boxIndex, new Tuple<BoxTypes, SpeakerSettingsVM>(boxType, settingsVM));
            }

            return boxSettings;
        }

        private Dictionary<int, CircuitFilterInfo> FillSpeakerFilterMapping()
        {
            var indexMap = new Dictionary<int, CircuitFilterInfo>();
            // Circuit numbers cycle from 1 to n across cabinets, n being subs per container: with
            // n = 3, cabinets 0 to 5 get 1, 2, 3, 1, 2, 3, which is each sub's position within its
            // container. n must be non-zero when any cabinet exists, since the modulo divides by
            // it.
            if (_isDistributedSubwoofer)
            {
                var numOfSubsPerContainer = _lac.MappingGSoEMdl.NumSubsPerContainer;
                for (var i = 0; i < _lac.ArrayVM.CabinetList.Count; i++)
                {
                    indexMap.Add(i, new CircuitFilterInfo
                    {
                        CircuitNumber = (i % numOfSubsPerContainer) + 1,
                        HasFilter = false
                    });
                }
            }
            else
            {
                // Each ungrouped cabinet (EqGroupIndex -1) takes the next number. An EQ group
                // takes one number at its first cabinet, and later members reuse that same
                // CircuitFilterInfo, whose HasFilter comes from the first cabinet. Groups -1, 2,
                // 2, -1, 5 give circuits 1, 2, 2, 3, 4.
                var circuitNumber = 0;
                var indexTrack = new Dictionary<int, CircuitFilterInfo>();

                for (var i = 0; i < _lac.ArrayVM.CabinetList.Count; i++)
                {
                    var cabinet = _lac.ArrayVM.CabinetList[i];
                    var hasFilter = IsSpeaker(cabinet);
                    if (cabinet.EqGroupIndex == -1)
                    {
                        indexMap.Add(i, new CircuitFilterInfo
                        {
                            CircuitNumber = ++circuitNumber,
                            HasFilter = hasFilter
                        });
                    }
                    else
                    {
                        var group = cabinet.EqGroupIndex;
                        if (!indexTrack.ContainsKey(group))
                        {
                            indexTrack.Add(group, new CircuitFilterInfo
                            {
                                CircuitNumber = ++circuitNumber,
                                HasFilter = hasFilter
                            });
                        }
                        indexMap.Add(i, indexTrack[group]);
                    }
                }
            }

            return indexMap;
        }

        /// <summary>
        /// Indexes Speakers by the cabinet's own Index, not by its position in CabinetList.
        /// </summary>
        private bool IsSpeaker(CabinetVM cabinet)
        {
            return _lac.ArrayMdl.Speakers[cabinet.Index].IsSpeaker;
        }

        /// <summary>
        /// Mutable holder; cabinets of one EQ group share a single instance, so a change made
        /// through one key shows under all of them.
        /// </summary>
        private class CircuitFilterInfo
        {
            public int CircuitNumber { get; set; }
            public bool HasFilter { get; set; }
        }
    }
}
