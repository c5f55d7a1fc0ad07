/*
 * Reads the current LAC model and view models and turns them into the strings and numbers a UCF
 * writer serializes. The constructor first builds a per-box map of circuit group numbers from the
 * cabinet list. GetUCFUnitsRelativeInput reads that map for each box's Cgroup, and GetFilters
 * reads it to emit one filter group per circuit number, so both reflect the cabinets as they stood
 * when the provider was built. Enum values become names through the UCFMap attributes on the
 * Master enums, falling back to Unknown names when a setting is missing or disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LACModel;
using LACModel.UCFData;
using LACUtilities;
using static LACUtilities.Local;
using ELRITRA.ViewModel;


namespace ELRITRA.UCF
{
    /// <summary>
    /// Provides dataset for UCF wrapper to serialize.
    /// </summary>
    class UCFProvider : IUCFProvider
    {
        private readonly LAC _lac;
        /// <summary>
        /// Box index to circuit group info; boxes in the same EQ group point at one shared
        /// CircuitFilterInfo instance.
        /// </summary>
        private readonly Dictionary<int, CircuitFilterInfo> _circuitIndexMapping;

        public UCFProvider(LAC lac)
        {
            _lac = lac;
            // Must follow the _lac assignment, because FillSpeakerFilterMapping reads the cabinet
            // list through it.
            _circuitIndexMapping = FillSpeakerFilterMapping();
        }

        /// <summary>
        /// GSoE is the only cluster type reported as not exportable.
        /// </summary>
        public bool CanGenerateUCF() => _lac.ArrayMdl.ClusterType != ClusterType.GSoE;

        public string GetCultureInformation() => CultureNumberProvider.Name;

        public string GetArratType() => UCFMapping.MapEnum<ClusterType, MasterArrayType>(_lac.ArrayMdl.ClusterType);

        public float GetHumidity() => _lac.OptionsMdl.Humidity;

        public float GetTemprature() => _lac.OptionsMdl.Temperature;

        public string GetAmplificationType()
        {
            string result = string.Empty;
            // The first speaker setting with an enabled amplification type decides the value for
            // the whole array; if none is enabled, Unknown's name is returned.
            SpeakerSettingsVM amplificationVM =
                _lac.MappingVM.SpeakerSettings.FirstOrDefault(s => s.AmplificationType != null && s.AmplificationType.IsEnabled);
            if (amplificationVM != null)
            {
                result = UCFMapping.MapEnum<AmplificationType, MasterAmplificationType>(amplificationVM.AmplificationType.ModelValue);
            }
            else
            {
                result = MasterAmplificationType.Unknown.ToString();
            }

            return result;
        }

        public List<UCFUnitsRelativeInput> GetUCFUnitsRelativeInput()
        {
            List<UCFUnitsRelativeInput> speakers = new List<UCFUnitsRelativeInput>();

            // Speakers, ArrayVM.Speakers and CabinetList are indexed by i, and
            // _circuitIndexMapping must hold key i. So each needs an entry for every box up to
            // NumBoxes, or the lookup throws.
            for (int i = 0; i < _lac.ArrayMdl.NumBoxes; i++)
            {
                BoxTypes boxType = _lac.ArrayMdl.Speakers[i].Type;
                
                // The settings are looked up before boxType is rewritten below, so they match the
                // box's own mapped type rather than the folded SRX918S.
                SpeakerSettingsVM speakerMapping = _lac.MappingVM.SpeakerSettings.FirstOrDefault(s => s.BoxType == SpeakerMapping.Instance.BoxTypeMap(boxType));

                // SRX928S boxes are written as SRX918S; every other type is first translated by
                // BoxTypeMap.
                if (boxType == BoxTypes.SRX918S || boxType == BoxTypes.SRX928S)
                {
                    boxType = BoxTypes.SRX918S;
                }
                else
                {
                    boxType = SpeakerMapping.Instance.BoxTypeMap(boxType);
                }

                // Ids are 1-based, so box 0 becomes uRel_1. RollAngle is the change in BoxActual
                // from the previous box, e.g. 3 then 5 gives 2, and is 0 for the first box. VAngle
                // parses the displayed angle string. Preset is empty when no speaker settings
                // match.
                speakers.Add(new UCFUnitsRelativeInput()
                {
                    Id = $"uRel_{i + 1}",
                    Type = UCFMapping.MapEnum<BoxTypes, MasterSpeakerType>(boxType),
                    PosX = _lac.ArrayMdl.Speakers[i].XTopOfBox,
                    PosZ = _lac.ArrayMdl.Speakers[i].YTopOfBox,
                    VAngle = Convert.ToDouble(_lac.ArrayVM.Speakers[i].BoxActualString),
                    RollAngle = i > 0 ? _lac.ArrayVM.Speakers[i].BoxActual - _lac.ArrayVM.Speakers[i - 1].BoxActual : 0,
                    Cgroup = _circuitIndexMapping[i].CircuitNumber,
                    Delay = _lac.ArrayVM.CabinetList[i].FlownSubDelay.Value,
                    Gain = _lac.ArrayVM.CabinetList[i].BoxGain,
                    Preset = speakerMapping?.Preset.ModelValue ?? string.Empty,
                    IsRear = _lac.ArrayMdl.Speakers[i].IsREAR,
                    AmplificationMode = speakerMapping != null && speakerMapping.AmplificationMode != null && speakerMapping.AmplificationMode.IsEnabled
                    ? UCFMapping.MapEnum<AmplificationModeEnum, MasterAmplificationMode>(speakerMapping.AmplificationMode.ModelValue)
                    : MasterAmplificationMode.Unknown.ToString(),
                    CGMode = speakerMapping != null && speakerMapping.CircuitMode != null && speakerMapping.CircuitMode.IsEnabled
                    ? UCFMapping.MapEnum<CircuitModeType, MasterCircuitMode>(speakerMapping.CircuitMode.ModelValue)
                    : MasterCircuitMode.Unknown.ToString()
                });
            }
            return speakers;
        }

        /// <summary>
        /// The row of the first box that is a speaker (row 0 when no box is) holds the array-wide
        /// filters, as the EQ window keeps them: column 0 is array size and column 3 is air
        /// absorption. Per-box rows hold trims in columns 1 and 2 and the group filter in column 4.
        /// </summary>
        public UCFFilters GetFilters()
        {
            UCFFilters filters = new UCFFilters();
            int firstSpeaker = Math.Max(0, _lac.ArrayMdl.IndexOfFirstSpeaker);
            filter arraySizeCompensation = _lac.Flts[firstSpeaker, 0];
            filter atomosphericAbsorptionCompensation = _lac.Flts[firstSpeaker, 3];

            // DbValue goes through Convert.ToInt32, which rounds a floating gain to the nearest
            // integer with halves to even, e.g. 2.5 becomes 2.
            filters.ArraySizeCompensation = new ArraySizeCompensation()
            {
                IsEnabled = arraySizeCompensation.enable,
                DbValue = Convert.ToInt32(arraySizeCompensation.gain)
            };
            filters.AtomosphericAbsorptionCompensation = GetFilters(atomosphericAbsorptionCompensation);

            // Collects circuit numbers already emitted, so each group is written once from the
            // first box met in the mapping.
            List<int> groupCircuitBars = new List<int>();
            foreach (int speakerIndex in _circuitIndexMapping.Keys)
            {
                CircuitFilterInfo filterInfo = _circuitIndexMapping[speakerIndex];
                if (!groupCircuitBars.Contains(filterInfo.CircuitNumber))
                {
                    groupCircuitBars.Add(filterInfo.CircuitNumber);
                    // That first box's row supplies the group's bar filter from column 4 and its
                    // trims from columns 1 and 2.
                    filter groupCircuitBarCompensation = _lac.Flts[speakerIndex, 4];
                    filter[] filterTrims = new filter[] { _lac.Flts[speakerIndex, 1], _lac.Flts[speakerIndex, 2] };

                    // Groups whose first box is not a speaker get a null bar filter and an empty
                    // trim list.
                    UCFFilterCompensation circuitGroupBarFilters = filterInfo.HasFilter ? GetFilters(groupCircuitBarCompensation) : null;
                    IEnumerable<UCFFilterCompensation> trimFilters = filterInfo.HasFilter ? filterTrims.Select(u => GetFilters(u)) : new List<UCFFilterCompensation>();

                    filters.CircuitGroup.Add(new UCFCircuitGroup(filterInfo.CircuitNumber, circuitGroupBarFilters, trimFilters));
                }
            }

            return filters;
        }

        private UCFFilterCompensation GetFilters(filter filter)
        {
            // The filter's type is matched by name to MasterEQFilterType, and that decides which
            // field fills QOrSlope.
            MasterEQFilterType filterType = UCFMapping.ToEnum<MasterEQFilterType>(filter.type);
            double qSlope = 0;
            if (filterType == MasterEQFilterType.PEQ)
            {
                qSlope = filter.q;
            }
            else if (filterType == MasterEQFilterType.HPSh2)
            {
                qSlope = filter.slope;
            }

            return new UCFFilterCompensation()
            {
                IsEnabled = filter.enable,
                Frequency = filter.freq,
                Gain = filter.gain,
                QOrSlope = qSlope,
                Type = filterType.ToString()
            };
        }

        /// <summary>
        /// Numbers circuit groups from 1 in cabinet list order. A cabinet with EqGroupIndex -1 gets
        /// its own number, and cabinets sharing an EqGroupIndex share the number and HasFilter of
        /// the first one met. Example: group indices -1, 2, 2, -1 give circuits 1, 2, 2, 3.
        /// </summary>
        private Dictionary<int, CircuitFilterInfo> FillSpeakerFilterMapping()
        {
            Dictionary<int, CircuitFilterInfo> mapping = new Dictionary<int, CircuitFilterInfo>();
            int circuitCounter = 0;
            Dictionary<int, CircuitFilterInfo> cachedSpeakers = new Dictionary<int, CircuitFilterInfo>();
            foreach (var cabinet in _lac.ArrayVM.CabinetList)
            {
                if (cabinet.EqGroupIndex == -1)
                {
                    CircuitFilterInfo filterInfo = new CircuitFilterInfo()
                    {
                        CircuitNumber = ++circuitCounter,
                        HasFilter = IsSpeaker(cabinet)
                    };

                    mapping.Add(cabinet.Index, filterInfo);
                }
                else
                {
                    if (!cachedSpeakers.ContainsKey(cabinet.EqGroupIndex))
                    {
                        CircuitFilterInfo filterInfo = new CircuitFilterInfo()
                        {
                            CircuitNumber = ++circuitCounter,
                            HasFilter = IsSpeaker(cabinet)
                        };

                        cachedSpeakers.Add(cabinet.EqGroupIndex, filterInfo);
                    }

                    // Dictionary.Add throws if two cabinets report the same Index.
                    mapping.Add(cabinet.Index, cachedSpeakers[cabinet.EqGroupIndex]);
                }
            }

            return mapping;
        }

        /// <summary>
        /// Reads the model speaker at the cabinet's Index, so that Index must be a valid position
        /// in ArrayMdl.Speakers.
        /// </summary>
        private bool IsSpeaker(CabinetVM cabinet) => _lac.ArrayMdl.Speakers[cabinet.Index].IsSpeaker;

        /// <summary>
        /// One instance per EQ group is shared by all its boxes, so they all report the same
        /// circuit number and HasFilter.
        /// </summary>
        private class CircuitFilterInfo
        {
            public int CircuitNumber { get; set; }
            public bool HasFilter { get; set; }
        }
    }
}
