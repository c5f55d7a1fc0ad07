/*
 * Round-trip tests for UCF export. Each test shapes the state held in _lac (cluster type, cabinet
 * count, angles, circuits, presets, filters, gains), builds a UCFOperations over a UCFProvider for
 * that state, generates the UCF and parses it back into a UCFModel. The parsed model is then
 * compared with the same _lac state. NUnit runs Init before every test, so each test starts from a
 * new _lac and MainVM. CheckMandatory runs first because it asserts the single group and array
 * that GetArray and the other checkers index directly. GetFilterMapping gives setup and checks the
 * same cabinet-to-circuit numbering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ELRITRA;
using ELRITRA.UCF;
using ELRITRA.ViewModel;
using LAC3;
using LACModel;
using LACModel.UCFData;
using LACUtilities;
using NUnit.Framework;

namespace UnitTests
{
    [Category("Wpf")] // InitMainVM loads LAC3's MainVM/MainWindow (WPF), which Mono cannot run
    class UCFTests
    {
        #region MARK: Private Data
        /// <summary>
        /// The model under test: every configuration step writes into it, and every checker reads
        /// its expected values back from it.
        /// </summary>
        private ELRITRA.LAC _lac;
        /// <summary>
        /// Used to switch the cluster type and rebuild speaker settings through its MappingVM; it
        /// is created over _lac in Init.
        /// </summary>
        private LAC3.MainVM _mainVM;
        /// <summary>
        /// Assigned in each test only after all configuration is done, right before GenerateUCF is
        /// called.
        /// </summary>
        private IUCFOperations _ucfOperations;

        // MARK: Expected Results
        private readonly string _expectedVersion = "00.00.00";
        /// <summary>
        /// These defaults are what the Check* helpers compare against whenever the caller passes
        /// null for the matching parameter, which every test here does by calling CheckMandatory
        /// with the model only.
        /// </summary>
        private readonly string _expectedCulture = "en-US";
        private readonly int _expectedGroupCount = 1;
        private readonly string _expectedGroupID = "Group_1";
        private readonly string _expectedGroupColor = "#5FEB5C";
        private readonly string _expectedGroupName = "Group_1";
        private readonly bool _expectedIsDelayLinked = true;
        private readonly bool _expectedIsCalibrationLinked = true;
        private readonly bool _expectedIsGainLinked = true;
        private readonly int _expectedArrayCount = 1;
        private readonly string _expectedArrayID = "Array_1";
        private readonly string _expectedArrayName = "Array_1";
        /// <summary>
        /// Lower bound on the circuit groups exported per array, enforced by CheckFilters.
        /// </summary>
        private readonly int _expectedMinimumCircuitGroupFilters = 1;
        /// <summary>
        /// Name prefix for circuit groups: the group with Id "2" is expected to be named "Circuit
        /// 2".
        /// </summary>
        private readonly string _expectedCircuitName = "Circuit ";
        private readonly int _expectedMinimumUnitRel = 1;
        /// <summary>
        /// Prefix for unit-relative ids: the unit at list position 1 must carry "uRel_1", position
        /// 2 "uRel_2", and so on.
        /// </summary>
        private readonly string _expectedUnitRelId = "uRel_";
        /// <summary>
        /// Every exported unit relative must carry exactly this ABC value, whatever its position.
        /// </summary>
        private readonly string _expectedUnitRelABC = "1U1";
        /// <summary>
        /// Cabinet-count bounds for the count tests. Random tests call GetRandom(MIN_SPEAKERS + 1,
        /// MAX_SPEAKERS - 1), that is Random.Next(2, 23), whose upper bound is exclusive, so the
        /// drawn count is 2 to 22.
        /// </summary>
        private readonly int MIN_SPEAKERS = 1;
        private readonly int MAX_SPEAKERS = 24;
        /// <summary>
        /// Fallback expected for Preset, AmplificationMode and CGMode when no matching speaker
        /// setting exists, or when the relevant property is missing or disabled.
        /// </summary>
        private readonly string UNKNOWN = "Unknown";
        #endregion

        #region MARK: Test Setup & Teardown
        /// <summary>
        /// Runs before every test, so no configuration from one test carries over into the next.
        /// </summary>
        [SetUp]
        public void Init()
        {
            _lac = UnitTests.InitLac();
            // Whenever _lac raises GroupsReset, every cabinet is deselected. The configuration
            // helpers clear GroupSelected the same way by hand before they change a BoxIndex.
            _lac.GroupsReset += (o, e) =>
            {
                _lac.ArrayVM.CabinetList.ToList().ForEach(c => c.GroupSelected = false);
            };
            // MainVM is built over the fresh _lac, and its MappingVM is what the parameterless
            // InitializeMainVM works on.
            _mainVM = UnitTests.InitMainVM(_lac);

            // Speaker settings are initialized for the default cluster type here. Tests that
            // switch cluster type rebuild them again through the overload.
            InitializeMainVM();
        }
        #endregion

        #region Test Configurations & Defaults
        /// <summary>
        /// Baseline: generates the UCF from the untouched state Init leaves and checks only the
        /// mandatory file, group and array fields.
        /// </summary>
        [TestCase(Author = "Alex Morgan")]
        public void Default_UCF()
        {
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            // GenerateUCF's output is fed straight to ParseUCF, so every assertion checks what
            // survives the round trip rather than the provider's in-memory data.
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
        }
        #endregion

        #region MARK: Test Cases
        [TestCase(Author = "Alex Morgan")]
        public void Test_Humidity()
        {
            // 10.0f converts exactly to 10.0 as a double, so CheckHumidity's exact AreEqual
            // comparison is not disturbed by float widening.
            _lac.OptionsMdl.Humidity = 10.0f;
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckHumidity(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Temperature()
        {
            // 55.0f is also exactly representable, so the double CheckTemperature expects is 55.0.
            _lac.OptionsMdl.Temperature = 55.0f;
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckTemperature(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GSoE_Default()
        {
            // For GroundStackOfEnclosures the generator is expected to produce no output at all,
            // so this test asserts emptiness and does not parse.
            InitializeMainVM(ClusterType.GroundStackOfEnclosures);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            
            Assert.IsEmpty(actual);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Default()
        {
            // After switching to Flown, CheckArrayType expects the exported array Type to be the
            // enum name, here "Flown".
            InitializeMainVM(ClusterType.Flown);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckArrayType(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Speakers_Default()
        {
            // Keeps the default cabinet count for Flown. CheckSpeakers then compares each exported
            // unit relative, field by field, with the cabinet at the same index.
            InitializeMainVM(ClusterType.Flown);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Speakers_Min()
        {
            InitializeMainVM(ClusterType.Flown);
            // The count tests pass MIN_SPEAKERS, MAX_SPEAKERS or a random count to CheckNumCabsChg
            // before the provider is created, so the export sees the changed array.
            _lac.CheckNumCabsChg(MIN_SPEAKERS);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Speakers_Max()
        {
            InitializeMainVM(ClusterType.Flown);
            _lac.CheckNumCabsChg(MAX_SPEAKERS);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Speakers_Random()
        {
            InitializeMainVM(ClusterType.Flown);
            // The drawn count lies strictly inside the bounds covered by the Min and Max tests and
            // differs from run to run.
            var speakers = GetRandom(MIN_SPEAKERS + 1, MAX_SPEAKERS - 1);
            _lac.CheckNumCabsChg(speakers);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Speakers_Min_Angle()
        {
            InitializeMainVM(ClusterType.Flown);
            _lac.CheckNumCabsChg(MIN_SPEAKERS);
            // CalcAnglesOrDelays runs after the count change and before the provider is created.
            // The angles the export reads, and that CheckSpeakers compares against, are therefore
            // the recalculated ones.
            _lac.CalcAnglesOrDelays();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Speakers_Max_Angle()
        {
            InitializeMainVM(ClusterType.Flown);
            _lac.CheckNumCabsChg(MAX_SPEAKERS);
            _lac.CalcAnglesOrDelays();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Speakers_Random_Angle()
        {
            InitializeMainVM(ClusterType.Flown);
            var speakers = GetRandom(MIN_SPEAKERS + 1, MAX_SPEAKERS - 1);
            _lac.CheckNumCabsChg(speakers);
            _lac.CalcAnglesOrDelays();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Speakers_Subwoofer()
        {
            InitializeMainVM(ClusterType.Flown);
            // Only the cabinet at IndexOfFirstBox gets BoxIndex 1; the rest of the array keeps its
            // defaults.
            ConfigureOneSubwoofer();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Speakers_Subwoofer_Rear()
        {
            InitializeMainVM(ClusterType.Flown);
            // ConfigureOneRear gives the first cabinet BoxIndex 1 and the cabinet one
            // TraverseOneBox step further BoxIndex 2.
            ConfigureOneRear();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Speakers_Subwoofer_Angle()
        {
            InitializeMainVM(ClusterType.Flown);
            // Same two-cabinet change as the Rear test, followed by CalcAnglesOrDelays so the
            // angles are recomputed before export.
            ConfigureOneRear();
            _lac.CalcAnglesOrDelays();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Speakers_Gain()
        {
            InitializeMainVM(ClusterType.Flown);

            // MARK: update gain
            {
                // Tracks circuits that already received a gain. Each circuit gets one random
                // value, written only to the first cabinet in mapping order that has a filter in
                // that circuit.
                var mappedCircuits = new List<int>();
                foreach (var key in GetFilterMapping().Keys)
                {
                    // Each GetFilterMapping() call rebuilds the map from the cabinet list. The key
                    // is the cabinet's Index, which is used directly as a CabinetList position.
                    if (GetFilterMapping()[key].HasFilter && mappedCircuits.Contains(GetFilterMapping()[key].CircuitNumber) == false)
                    {
                        mappedCircuits.Add(GetFilterMapping()[key].CircuitNumber);
                        // GetRandom(-100, 0) returns -100 to -1, so the gain is always below zero.
                        // Other cabinets of the same circuit keep their gain, and CheckSpeakers
                        // compares each cabinet's BoxGain on its own.
                        _lac.ArrayVM.CabinetList[key].BoxGain = GetRandom(-100, 0);
                    }
                }
            }
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));

            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Speakers_Preset()
        {
            InitializeMainVM(ClusterType.Flown);

            //MARK: Configure Speaker Preset
            {
                // Each box type with more than one preset option is switched to its last option.
                // Types with a single option keep their current preset, so the export differs from
                // the default only where a choice exists.
                foreach (var ss in _lac.MappingVM.SpeakerSettings)
                {
                    if (ss.Preset.OptionValues.Count() > 1)
                    {
                        ss.Preset.Value = ss.Preset.OptionValues.Last();
                    }
                }
            }
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_SystemType()
        {
            InitializeMainVM(ClusterType.Flown);
            // Switches the system type to SUB_ON before export; the checks are the same
            // per-speaker comparisons as in the other speaker tests.
            _lac.MappingVM.ChangeSystemType(SystemTypes.SUB_ON);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }
        #endregion

        #region MARK: Mapping
        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Circuit_OneBox()
        {
            InitializeMainVM(ClusterType.Flown);

            // ALL MAPPING BOXES IN 1-BOX CONFIGURATION
            {
                // Every speaker setting is put into One_Box circuit mode, and
                // EvaluateCircuting(true) runs once all modes are set. CheckCircuits then reads
                // the EqGroupIndex values left on the cabinets through GetFilterMapping.
                foreach (var ss in _lac.MappingVM.SpeakerSettings)
                {
                    ss.CircuitMode.ModelValue = CircuitModeType.One_Box;
                }
            }
            _lac.MappingVM.EvaluateCircuting(true);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
            CheckCircuits(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Circuit_TwoBox()
        {
            InitializeMainVM(ClusterType.Flown);

            // ALL MAPPING BOXES IN 2-BOX CONFIGURATION
            {
                foreach (var ss in _lac.MappingVM.SpeakerSettings)
                {
                    // Same flow as the One_Box test; only the mode value, Two_Box, differs.
                    ss.CircuitMode.ModelValue = CircuitModeType.Two_Box;
                }
            }
            _lac.MappingVM.EvaluateCircuting(true);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
            CheckCircuits(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Circuit_ThreeBox()
        {
            InitializeMainVM(ClusterType.Flown);

            // ALL MAPPING BOXES IN 3-BOX CONFIGURATION
            {
                foreach (var ss in _lac.MappingVM.SpeakerSettings)
                {
                    // Same flow again with Three_Box as the mode value.
                    ss.CircuitMode.ModelValue = CircuitModeType.Three_Box;
                }
            }
            _lac.MappingVM.EvaluateCircuting(true);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
            CheckCircuits(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Circuit_Custom()
        {
            // ConfigureCustomCircuit sets Custom mode, evaluates circuiting and replaces ColGroups
            // with one group of 1, 2 and 3 before export.
            InitializeMainVM(ClusterType.Flown);

            // MARK: configure circuits
            ConfigureCustomCircuit();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
            CheckCircuits(actualModel);
        }
        #endregion Mapping

        #region MARK: Filters
        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_Filters()
        {
            InitializeMainVM(ClusterType.Flown);
            // Circuits are configured first, so the per-circuit filters that ConfigureFilters
            // assigns through GetFilterMapping follow the circuit layout that will be exported.
            ConfigureCustomCircuit();
            ConfigureFilters();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
            CheckCircuits(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_Flown_AllCombination()
        {
            InitializeMainVM(ClusterType.Flown);

            // MARK: - Configure Speaker Angle

            //First Box
            {
                // Clearing GroupSelected before each BoxIndex change mirrors ConfigureOneRear.
                // Here, though, list positions 0 and 1 are used directly instead of
                // IndexOfFirstBox and TraverseOneBox.
                _lac.ArrayVM.CabinetList.ToList().ForEach(c => c.GroupSelected = false);
                _lac.ArrayVM.CabinetList[0].BoxIndex = 1;
            }

            //Second Box
            {
                _lac.ArrayVM.CabinetList.ToList().ForEach(c => c.GroupSelected = false);
                _lac.ArrayVM.CabinetList[1].BoxIndex = 2;
            }
            // Angles are recalculated once, after both BoxIndex values are set.
            _lac.CalcAnglesOrDelays();

            // MARK: - Configure Speaker Custom Circuit
            ConfigureCustomCircuit();
            // MARK: Configure Speaker Preset
            {
                foreach (var ss in _lac.MappingVM.SpeakerSettings)
                {
                    if (ss.Preset.OptionValues.Count() > 1)
                    {
                        ss.Preset.Value = ss.Preset.OptionValues.Last();
                    }
                }
            }

            // MARK: - Configure Speaker Filters

            {
                // The steps below repeat ConfigureFilters inline. A single Random instance feeds
                // all draws, so they come from one sequence instead of a new generator per call.
                var rand = new Random();
                var overrideFilterGain = GetRandom(-15, 15, rand);
                var overrideFilterFrequency = GetRandom(-24, 24, rand);
                var overrideFilterQ = GetRandom(20, 20000, rand);
                var overrideFilterSlope = GetRandom(0, 10, rand);
                var overrideFilterType = "HPSh2";
                // Slots 0 and 3 are array-wide: every box gets the same values. That is what lets
                // CheckCircuits compare every cabinet's slots 0 and 3 with the single array-level
                // ArraySizeCompensation and AtomosphericAbsorptionCompensation.
                for (int i = 0; i < _lac.NumBoxes; i++)
                {
                    _lac.Flts[i, 0].enable = true;
                    _lac.Flts[i, 0].gain = overrideFilterGain;
                    _lac.Flts[i, 3].enable = true;
                    _lac.Flts[i, 3].freq = overrideFilterQ;
                    _lac.Flts[i, 3].gain = overrideFilterFrequency;
                    _lac.Flts[i, 3].slope = overrideFilterSlope;
                    _lac.Flts[i, 3].type = overrideFilterType;
                }
                var mappedCircuits = new Dictionary<int, filter[]>();

                foreach (var key in GetFilterMapping().Keys)
                {
                    // Cabinets that are not speakers get slots 4, 1 and 2 reset through
                    // FilterUtility.ResetToDefault. CheckCircuits skips those slots for them
                    // because their HasFilter is false.
                    if (GetFilterMapping()[key].HasFilter == false)
                    {
                        foreach (int i in new int[] { 4, 1, 2 })
                        {
                            FilterUtility.ResetToDefault(i, ref _lac.Flts[key, i], _lac.MappingMdl.ProductType == ProductType.Portable);
                        }
                    }
                    else
                    {
                        // The first speaker cabinet seen in a circuit draws three random filters
                        // for that circuit: an HPSh2 at index 0 and two PEQs. Later cabinets of
                        // the same circuit reuse that array.
                        if (mappedCircuits.ContainsKey(GetFilterMapping()[key].CircuitNumber) == false)
                        {
                            mappedCircuits.Add(GetFilterMapping()[key].CircuitNumber, new filter[]
                            {
                                new filter()
                                {
                                    enable = true,
                                    freq = GetRandom(20, 20000, rand),
                                    gain = GetRandom(-24, 24, rand),
                                    slope = GetRandom(0, 10, rand),
                                    type = overrideFilterType
                                },
                                new filter()
                                {
                                    enable = true,
                                    freq = GetRandom(20, 20000, rand),
                                    gain = GetRandom(-24, 24, rand),
                                    slope = GetRandom(0, 10, rand),
                                    type = "PEQ"
                                },
                                new filter()
                                {
                                    enable = true,
                                    freq = GetRandom(20, 20000, rand),
                                    gain = GetRandom(-24, 24, rand),
                                    slope = GetRandom(0, 10, rand),
                                    type = "PEQ"
                                }
                            });
                        }
                        // Copying the same circuit filters into every member keeps the cabinets of
                        // one circuit identical. CheckCircuits can then compare each of them with
                        // the one CircuitGroup entry exported for that circuit.
                        var mappedFilters = mappedCircuits[GetFilterMapping()[key].CircuitNumber];

                        _lac.Flts[key, 4].enable = mappedFilters[0].enable;
                        _lac.Flts[key, 4].freq = mappedFilters[0].freq;
                        _lac.Flts[key, 4].gain = mappedFilters[0].gain;
                        _lac.Flts[key, 4].slope = mappedFilters[0].slope;
                        _lac.Flts[key, 4].type = mappedFilters[0].type;

                        _lac.Flts[key, 1].enable = mappedFilters[1].enable;
                        _lac.Flts[key, 1].freq = mappedFilters[1].freq;
                        _lac.Flts[key, 1].gain = mappedFilters[1].gain;
                        _lac.Flts[key, 1].slope = mappedFilters[1].slope;
                        _lac.Flts[key, 1].type = mappedFilters[1].type;

                        _lac.Flts[key, 2].enable = mappedFilters[2].enable;
                        _lac.Flts[key, 2].freq = mappedFilters[2].freq;
                        _lac.Flts[key, 2].gain = mappedFilters[2].gain;
                        _lac.Flts[key, 2].slope = mappedFilters[2].slope;
                        _lac.Flts[key, 2].type = mappedFilters[2].type;
                    }
                }
            }

            // MARK: update gain
            {
                // Same per-circuit gain step as Test_Flown_Speakers_Gain, run after the filters so
                // it is the last change before export.
                var mappedCircuits = new List<int>();
                foreach (var key in GetFilterMapping().Keys)
                {
                    if (GetFilterMapping()[key].HasFilter && mappedCircuits.Contains(GetFilterMapping()[key].CircuitNumber) == false)
                    {
                        mappedCircuits.Add(GetFilterMapping()[key].CircuitNumber);
                        _lac.ArrayVM.CabinetList[key].BoxGain = GetRandom(-100, 0);
                    }
                }
            }
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
            CheckCircuits(actualModel);
        }
        #endregion

        #region MARK: Ground Stack

        /// <summary>
        /// The ground stack tests mirror the Flown ones. Where cabinets are picked by hand,
        /// positions come from IndexOfFirstBox and TraverseOneBox.
        /// </summary>
        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Default()
        {
            InitializeMainVM(ClusterType.GroundStack);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckArrayType(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Speakers_Default()
        {
            InitializeMainVM(ClusterType.GroundStack);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Speakers_Min()
        {
            InitializeMainVM(ClusterType.GroundStack);
            // The ground stack minimum passes MIN_SPEAKERS + 1, that is 2, to CheckNumCabsChg,
            // whereas the Flown minimum passes 1.
            _lac.CheckNumCabsChg(MIN_SPEAKERS + 1);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Speakers_Max()
        {
            InitializeMainVM(ClusterType.GroundStack);
            _lac.CheckNumCabsChg(MAX_SPEAKERS);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Speakers_Random()
        {
            InitializeMainVM(ClusterType.GroundStack);
            var speakers = GetRandom(MIN_SPEAKERS + 1, MAX_SPEAKERS - 1);
            _lac.CheckNumCabsChg(speakers);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Speakers_Min_Angle()
        {
            InitializeMainVM(ClusterType.GroundStack);
            // Again 2 cabinets, this time followed by angle recalculation before export.
            _lac.CheckNumCabsChg(MIN_SPEAKERS + 1);
            _lac.CalcAnglesOrDelays();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Speakers_Max_Angle()
        {
            InitializeMainVM(ClusterType.GroundStack);
            _lac.CheckNumCabsChg(MAX_SPEAKERS);
            _lac.CalcAnglesOrDelays();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Speakers_Random_Angle()
        {
            InitializeMainVM(ClusterType.GroundStack);
            var speakers = GetRandom(MIN_SPEAKERS + 1, MAX_SPEAKERS - 1);
            _lac.CheckNumCabsChg(speakers);
            _lac.CalcAnglesOrDelays();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Speakers_Subwoofer()
        {
            InitializeMainVM(ClusterType.GroundStack);
            ConfigureOneSubwoofer();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Speakers_Subwoofer_Rear()
        {
            InitializeMainVM(ClusterType.GroundStack);
            ConfigureOneRear();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Speakers_Subwoofer_Angle()
        {
            InitializeMainVM(ClusterType.GroundStack);
            ConfigureOneRear();
            _lac.CalcAnglesOrDelays();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Speakers_Gain()
        {
            InitializeMainVM(ClusterType.GroundStack);

            // MARK: update gain
            {
                var mappedCircuits = new List<int>();
                foreach (var key in GetFilterMapping().Keys)
                {
                    if (GetFilterMapping()[key].HasFilter && mappedCircuits.Contains(GetFilterMapping()[key].CircuitNumber) == false)
                    {
                        mappedCircuits.Add(GetFilterMapping()[key].CircuitNumber);
                        _lac.ArrayVM.CabinetList[key].BoxGain = GetRandom(-100, 0);
                    }
                }
            }
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));

            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Speakers_Preset()
        {
            InitializeMainVM(ClusterType.GroundStack);

            //MARK: Configure Speaker Preset
            {
                foreach (var ss in _lac.MappingVM.SpeakerSettings)
                {
                    if (ss.Preset.OptionValues.Count() > 1)
                    {
                        ss.Preset.Value = ss.Preset.OptionValues.Last();
                    }
                }
            }
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_SystemType()
        {
            InitializeMainVM(ClusterType.GroundStack);
            _lac.MappingVM.ChangeSystemType(SystemTypes.SUB_ON);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
        }
        #endregion

        #region MARK: Ground Stack Mapping

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Circuit_OneBox()
        {
            InitializeMainVM(ClusterType.GroundStack);

            // ALL MAPPING BOXES IN 1-BOX CONFIGURATION
            {
                foreach (var ss in _lac.MappingVM.SpeakerSettings)
                {
                    ss.CircuitMode.ModelValue = CircuitModeType.One_Box;
                }
            }
            _lac.MappingVM.EvaluateCircuting(true);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
            CheckCircuits(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Circuit_TwoBox()
        {
            InitializeMainVM(ClusterType.GroundStack);

            // ALL MAPPING BOXES IN 2-BOX CONFIGURATION
            {
                foreach (var ss in _lac.MappingVM.SpeakerSettings)
                {
                    ss.CircuitMode.ModelValue = CircuitModeType.Two_Box;
                }
            }
            _lac.MappingVM.EvaluateCircuting(true);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
            CheckCircuits(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Circuit_ThreeBox()
        {
            InitializeMainVM(ClusterType.GroundStack);

            // ALL MAPPING BOXES IN 3-BOX CONFIGURATION
            {
                foreach (var ss in _lac.MappingVM.SpeakerSettings)
                {
                    ss.CircuitMode.ModelValue = CircuitModeType.Three_Box;
                }
            }
            _lac.MappingVM.EvaluateCircuting(true);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
            CheckCircuits(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Circuit_Custom()
        {
            InitializeMainVM(ClusterType.GroundStack);

            // MARK: configure circuits
            ConfigureCustomCircuit();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
            CheckCircuits(actualModel);
        }
        #endregion Ground Stack

        #region MARK: Ground Stack Filters
        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_Filters()
        {
            InitializeMainVM(ClusterType.GroundStack);
            // Same order as the Flown filter test: circuits first, then filters.
            ConfigureCustomCircuit();
            ConfigureFilters();
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
            CheckCircuits(actualModel);
        }

        [TestCase(Author = "Alex Morgan")]
        public void Test_GroundStack_AllCombination()
        {
            InitializeMainVM(ClusterType.GroundStack);

            // MARK: - Configure Speaker Angle

            //First Box
            {
                _lac.ArrayVM.CabinetList.ToList().ForEach(c => c.GroupSelected = false);
                // Both BoxIndex changes target positions derived from IndexOfFirstBox: the first
                // box and the box one TraverseOneBox step further. These are the same cabinets
                // ConfigureOneRear picks.
                _lac.ArrayVM.CabinetList[_lac.ArrayMdl.IndexOfFirstBox].BoxIndex = 1;
            }

            //Second Box
            {
                _lac.ArrayVM.CabinetList.ToList().ForEach(c => c.GroupSelected = false);
                _lac.ArrayVM.CabinetList[_lac.ArrayMdl.IndexOfFirstBox + _lac.ArrayMdl.TraverseOneBox].BoxIndex = 2;
            }
            _lac.CalcAnglesOrDelays();

            // MARK: - Configure Speaker Custom Circuit
            {
                foreach (var ss in _lac.MappingVM.SpeakerSettings)
                {
                    // Unlike ConfigureCustomCircuit, this loop also sets the preset in the same
                    // pass. EvaluateCircuting and the ColGroups replacement follow once every
                    // setting has been changed.
                    ss.CircuitMode.ModelValue = CircuitModeType.Custom;

                    // MARK: Configure Speaker Preset
                    if (ss.Preset.OptionValues.Count() > 1)
                    {
                        ss.Preset.Value = ss.Preset.OptionValues.Last();
                    }
                }
                _lac.MappingVM.EvaluateCircuting(true);
                _lac.ColGroups.Clear();
                _lac.ColGroups.Add(new System.Collections.ObjectModel.Collection<int>(new List<int>() { 1, 2, 3 }));
            }


            // MARK: - Configure Speaker Filters

            {
                var rand = new Random();
                var overrideFilterGain = GetRandom(-15, 15, rand);
                var overrideFilterFrequency = GetRandom(-24, 24, rand);
                var overrideFilterQ = GetRandom(20, 20000, rand);
                var overrideFilterSlope = GetRandom(0, 10, rand);
                var overrideFilterType = "HPSh2";
                for (int i = 0; i < _lac.NumBoxes; i++)
                {
                    _lac.Flts[i, 0].enable = true;
                    _lac.Flts[i, 0].gain = overrideFilterGain;
                    _lac.Flts[i, 3].enable = true;
                    _lac.Flts[i, 3].freq = overrideFilterQ;
                    _lac.Flts[i, 3].gain = overrideFilterFrequency;
                    _lac.Flts[i, 3].slope = overrideFilterSlope;
                    _lac.Flts[i, 3].type = overrideFilterType;
                }
                var mappedCircuits = new Dictionary<int, filter[]>();

                foreach (var key in GetFilterMapping().Keys)
                {
                    // This inline filter step has no HasFilter branch. Every mapped cabinet,
                    // speaker or not, receives its circuit's three random filters, and nothing is
                    // reset to default.
                    if (mappedCircuits.ContainsKey(GetFilterMapping()[key].CircuitNumber) == false)
                    {
                        mappedCircuits.Add(GetFilterMapping()[key].CircuitNumber, new filter[]
                        {
                            new filter()
                            {
                                enable = true,
                                freq = GetRandom(20, 20000, rand),
                                gain = GetRandom(-24, 24, rand),
                                slope = GetRandom(0, 10, rand),
                                type = overrideFilterType
                            },
                            new filter()
                            {
                                enable = true,
                                freq = GetRandom(20, 20000, rand),
                                gain = GetRandom(-24, 24, rand),
                                slope = GetRandom(0, 10, rand),
                                type = "PEQ"
                            },
                            new filter()
                            {
                                enable = true,
                                freq = GetRandom(20, 20000, rand),
                                gain = GetRandom(-24, 24, rand),
                                slope = GetRandom(0, 10, rand),
                                type = "PEQ"
                            }
                        });
                    }
                    // All members of a circuit share one filter array, which is copied into slots
                    // 4, 1 and 2 exactly as ConfigureFilters does.
                    var mappedFilters = mappedCircuits[GetFilterMapping()[key].CircuitNumber];

                    _lac.Flts[key, 4].enable = mappedFilters[0].enable;
                    _lac.Flts[key, 4].freq = mappedFilters[0].freq;
                    _lac.Flts[key, 4].gain = mappedFilters[0].gain;
                    _lac.Flts[key, 4].slope = mappedFilters[0].slope;
                    _lac.Flts[key, 4].type = mappedFilters[0].type;

                    _lac.Flts[key, 1].enable = mappedFilters[1].enable;
                    _lac.Flts[key, 1].freq = mappedFilters[1].freq;
                    _lac.Flts[key, 1].gain = mappedFilters[1].gain;
                    _lac.Flts[key, 1].slope = mappedFilters[1].slope;
                    _lac.Flts[key, 1].type = mappedFilters[1].type;

                    _lac.Flts[key, 2].enable = mappedFilters[2].enable;
                    _lac.Flts[key, 2].freq = mappedFilters[2].freq;
                    _lac.Flts[key, 2].gain = mappedFilters[2].gain;
                    _lac.Flts[key, 2].slope = mappedFilters[2].slope;
                    _lac.Flts[key, 2].type = mappedFilters[2].type;
                }
            }

            // MARK: update gain
            {
                var mappedCircuits = new List<int>();
                foreach (var key in GetFilterMapping().Keys)
                {
                    if (GetFilterMapping()[key].HasFilter && mappedCircuits.Contains(GetFilterMapping()[key].CircuitNumber) == false)
                    {
                        mappedCircuits.Add(GetFilterMapping()[key].CircuitNumber);
                        _lac.ArrayVM.CabinetList[key].BoxGain = GetRandom(-100, 0);
                    }
                }
            }
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckSpeakers(actualModel);
            CheckCircuits(actualModel);
        }
        #endregion

        #region MARK: Flown Subs
        [TestCase(Author = "Alex Morgan")]
        public void Test_FlownSubs_Default()
        {
            // FlownSub gets only the default round trip, with the mandatory and array-type checks.
            InitializeMainVM(ClusterType.FlownSub);
            _ucfOperations = new UCFOperations(new UCFProvider(_lac));
            var actual = _ucfOperations.GenerateUCF();
            var actualModel = _ucfOperations.ParseUCF(actual);

            CheckMandatory(actualModel);
            CheckArrayType(actualModel);
        }
        #endregion

        #region MARK: Private Helper Methods
        private void CheckHumidity(UCFModel model)
        {
            Assert.AreEqual(Convert.ToDouble(_lac.OptionsMdl.Humidity), GetArray(model).Humidity);
        }

        private void CheckTemperature(UCFModel model)
        {
            Assert.AreEqual(Convert.ToDouble(_lac.OptionsMdl.Temperature), GetArray(model).Temperature);
        }

        private void CheckArrayType(UCFModel model)
        {
            // The expected Type is the ClusterType enum name. It goes through CheckString, so a
            // null or empty Type fails before equality is even checked.
            CheckString(_lac.ArrayMdl.ClusterType.ToString(), GetArray(model).Type);
        }

        private void CheckSpeakers(UCFModel model)
        {
            // Reads the array GetArray returns, which relies on CheckMandatory having asserted one
            // group with one array.
            var unitRels = GetArray(model).UnitsRelatives;
            // The count of exported unit relatives must equal NumBoxes exactly; with 24 cabinets
            // there must be 24 entries.
            Assert.AreEqual(_lac.NumBoxes, unitRels.Count);

            // The circuit map is built once and indexed by loop position. This relies on cabinet
            // Index values matching positions 0 to NumBoxes-1; a missing key throws
            // KeyNotFoundException.
            var circuitMap = GetFilterMapping();
            for (var index = 0; index < _lac.ArrayMdl.NumBoxes; ++index)
            {
                var unitRel = unitRels[index];

                // The speaker type is mapped to a box type through SpeakerMapping. The first
                // speaker setting for that box type, if any, supplies the expected preset and
                // modes.
                var boxType = SpeakerMapping.Instance.BoxTypeMap(_lac.ArrayMdl.Speakers[index].Type);
                var speakerSettingVM = _lac.MappingVM.SpeakerSettings.FirstOrDefault(ss => ss.BoxType == boxType);

                Assert.AreEqual(unitRel.Type, boxType.ToString());
                Assert.AreEqual(unitRel.PosX, _lac.ArrayMdl.Speakers[index].XTopOfBox);
                Assert.AreEqual(unitRel.PosX, _lac.ArrayMdl.Speakers[index].XTopOfBox);
                // X comes from XTopOfBox, Y is expected to be 0, and Z comes from the model's
                // YTopOfBox, so the model's Y coordinate becomes the exported Z.
                Assert.AreEqual(unitRel.PosY, 0d);
                Assert.AreEqual(unitRel.PosZ, _lac.ArrayMdl.Speakers[index].YTopOfBox);
                Assert.AreEqual(unitRel.VAngle, Convert.ToDouble(_lac.ArrayVM.Speakers[index].BoxActualString));
                Assert.AreEqual(unitRel.HAngle, 0d);
                // RollAngle is the change in BoxActual from the previous box, and 0 for the first
                // box. For example, BoxActual values 2 and 5 on boxes 0 and 1 give 5 - 2 = 3 for
                // box 1.
                Assert.AreEqual(unitRel.RollAngle, index > 0 ? _lac.ArrayVM.Speakers[index].BoxActual - _lac.ArrayVM.Speakers[index - 1].BoxActual : 0);
                // Cgroup must equal the circuit number GetFilterMapping assigns to this cabinet.
                Assert.AreEqual(unitRel.Cgroup, circuitMap[index].CircuitNumber);
                // Delay comes from the cabinet's FlownSubDelay for every cluster type checked
                // here.
                Assert.AreEqual(unitRel.Delay, _lac.ArrayVM.CabinetList[index].FlownSubDelay.Value);
                Assert.AreEqual(unitRel.Gain, _lac.ArrayVM.CabinetList[index].BoxGain);
                // When no speaker setting matches the box type, the null-conditional yields null
                // and the expected preset becomes "Unknown".
                Assert.AreEqual(unitRel.Preset, _lac.MappingVM.SpeakerSettings.FirstOrDefault(s => s.BoxType == boxType)?.Preset.ModelValue ?? UNKNOWN);
                Assert.AreEqual(unitRel.IsRear, _lac.ArrayMdl.Speakers[index].IsREAR);
                // AmplificationMode and CGMode are expected as the enum name only when the setting
                // exists, the property is present and IsEnabled is true. Any other case expects
                // "Unknown".
                Assert.AreEqual(unitRel.AmplificationMode, speakerSettingVM != null && speakerSettingVM.AmplificationMode != null && speakerSettingVM.AmplificationMode.IsEnabled ? speakerSettingVM.AmplificationMode.ModelValue.ToString() : UNKNOWN);
                Assert.AreEqual(unitRel.CGMode, speakerSettingVM != null && speakerSettingVM.CircuitMode != null && speakerSettingVM.CircuitMode.IsEnabled ? speakerSettingVM.CircuitMode.ModelValue.ToString() : UNKNOWN);
            }
        }

        /// <summary>
        /// Walks every cabinet in the circuit map. For each it checks the unit relative, the
        /// array-wide filters and, for speaker circuits, the circuit group's filters against the
        /// Flts slots the configuration helpers write.
        /// </summary>
        private void CheckCircuits(UCFModel model)
        {
            var array = GetArray(model);
            foreach (var circuits in GetFilterMapping())
            {
                // Cabinet keys are 0-based and unit-relative ids are 1-based: cabinet 0 is looked
                // up as "uRel_1".
                var actualUnitRel = array.UnitsRelatives.FirstOrDefault(s => s.Id == $"uRel_{circuits.Key + 1}");
                Assert.IsNotNull(actualUnitRel);
                Assert.IsNotNull(actualUnitRel.Cgroup);
                // The circuit number is converted to double for the comparison, so circuit 3 is
                // expected back as 3.0.
                Assert.AreEqual(actualUnitRel.Cgroup, Convert.ToDouble(circuits.Value.CircuitNumber));

                var actualFilters = array.UcfFilters;

                // Slot 0 maps to ArraySizeCompensation and slot 3 to
                // AtomosphericAbsorptionCompensation. Both are array-level, so every cabinet's
                // slots must hold the same values for these asserts to pass for all cabinets.
                var expectedFilter = _lac.Flts[circuits.Key, 0];
                Assert.AreEqual(expectedFilter.enable, actualFilters.ArraySizeCompensation.IsEnabled);
                Assert.AreEqual(expectedFilter.gain, actualFilters.ArraySizeCompensation.DbValue);

                expectedFilter = _lac.Flts[circuits.Key, 3];
                Assert.AreEqual(expectedFilter.enable, actualFilters.AtomosphericAbsorptionCompensation.IsEnabled);
                Assert.AreEqual(expectedFilter.freq, actualFilters.AtomosphericAbsorptionCompensation.Frequency);
                Assert.AreEqual(expectedFilter.gain, actualFilters.AtomosphericAbsorptionCompensation.Gain);
                Assert.AreEqual(expectedFilter.type, actualFilters.AtomosphericAbsorptionCompensation.Type);
                Assert.AreEqual(GetQorSlope(expectedFilter), actualFilters.AtomosphericAbsorptionCompensation.QOrSlope);

                // The circuit group is found by its Id, which is the circuit number as a string:
                // circuit 2 is looked up as "2".
                var actualCircuitGroup = actualFilters.CircuitGroup.FirstOrDefault(c => c.Id == circuits.Value.CircuitNumber.ToString());
                Assert.IsNotNull(actualCircuitGroup);

                // Throw-distance and user filters are compared only for circuits whose HasFilter
                // is true. That flag was taken from the cabinet that created the circuit entry.
                if (circuits.Value.HasFilter)
                {
                    expectedFilter = _lac.Flts[circuits.Key, 4];
                    Assert.AreEqual(expectedFilter.enable, actualCircuitGroup.ThrowDistanceCompensation.IsEnabled);
                    Assert.AreEqual(expectedFilter.freq, actualCircuitGroup.ThrowDistanceCompensation.Frequency);
                    Assert.AreEqual(expectedFilter.gain, actualCircuitGroup.ThrowDistanceCompensation.Gain);
                    Assert.AreEqual(expectedFilter.type, actualCircuitGroup.ThrowDistanceCompensation.Type);
                    Assert.AreEqual(GetQorSlope(expectedFilter), actualCircuitGroup.ThrowDistanceCompensation.QOrSlope);

                    // Slots 1 and 2 map to User[0] and User[1]; index + 1 shifts the user index to
                    // the matching slot.
                    for (var index = 0; index < 2; ++index)
                    {
                        expectedFilter = _lac.Flts[circuits.Key, index + 1];
                        Assert.AreEqual(expectedFilter.enable, actualCircuitGroup.User[index].IsEnabled);
                        Assert.AreEqual(expectedFilter.freq, actualCircuitGroup.User[index].Frequency);
                        Assert.AreEqual(expectedFilter.gain, actualCircuitGroup.User[index].Gain);
                        Assert.AreEqual(expectedFilter.type, actualCircuitGroup.User[index].Type);
                        Assert.AreEqual(GetQorSlope(expectedFilter), actualCircuitGroup.User[index].QOrSlope);
                    }
                }
            }
        }

        #region Checkers
        /// <summary>
        /// With every optional argument null, each field is checked against its default expected
        /// field. An argument given here overrides only that one check.
        /// </summary>
        private void CheckMandatory(UCFModel model, string version = null, string culture = null,
            int? groupCount = null, string groupId = null, string groupColor = null, string groupName = null,
            bool? isDelayLinked = null, bool? isCalibrationLinked = null, bool? isGainLinked = null,
            int? arrayCount = null, string arrayID = null, string arrayName = null,
            string circuitId = null, string unitRelId = null)
        {
            // File info is checked first, then the groups with everything nested inside them.
            CheckFileInfo(model.FileInfo, version, culture);
            CheckGroup(model.Groups, groupCount, groupId, groupColor, groupName, isDelayLinked, isCalibrationLinked, isGainLinked, arrayCount, arrayID, arrayName, circuitId, unitRelId);
        }

        private void CheckFileInfo(UCFFileInfo fileInfo, string version = null, string culture = null)
        {
            Assert.IsNotNull(fileInfo);
            CheckVersion(fileInfo.Version, version);
            CheckCultureInfo(fileInfo.CultureInfo, culture);
        }

        private void CheckVersion(string actual, string expected = null)
        {
            // If value is not set, default expected value is used for mandatory fields.
            CheckString(expected ?? _expectedVersion, actual);
        }

        private void CheckCultureInfo(string actual, string expected = null)
        {
            // If value is not set, default expected value is used for mandatory fields.
            CheckString(expected ?? _expectedCulture, actual);
        }

        private void CheckGroup(List<UCFGroup> ucfGroups, int? groupCount = null, string groupId = null, string groupColor = null, string groupName = null,
            bool? isDelayLinked = null, bool? isCalibrationLinked = null, bool? isGainLinked = null,
            int? arrayCount = null, string arrayID = null, string arrayName = null,
            string circuitId = null, string unitRelId = null)
        {
            Assert.IsNotNull(ucfGroups);
            // The group count must match exactly, which is one by default.
            Assert.AreEqual(groupCount ?? _expectedGroupCount, ucfGroups.Count);

            foreach (var ucfGroup in ucfGroups)
            {
                Assert.IsNotNull(ucfGroup);
                CheckGroupId(ucfGroup.ID, groupId);
                CheckGroupColor(ucfGroup.Color, groupColor);
                CheckGroupName(ucfGroup.Name, groupName);
                CheckDelayLinked(ucfGroup.IsDelayLinked, isDelayLinked);
                CheckCalibrationLinked(ucfGroup.IsCalibrationLinked, isCalibrationLinked);
                CheckGainLinked(ucfGroup.IsGainLinked, isGainLinked);

                // ARRAYS
                {
                    // The array parameters are passed through unchanged, so the same array
                    // expectations apply within every group.
                    CheckArray(ucfGroup.Arrays, arrayCount, arrayID, arrayName, circuitId, unitRelId);
                }
            }
        }

        private void CheckGroupId(string actual, string expected = null)
        {
            // If value is not set, default expected value is used for mandatory fields.
            CheckString(expected ?? _expectedGroupID, actual);
        }

        private void CheckGroupColor(string actual, string expected = null)
        {
            // If value is not set, default expected value is used for mandatory fields.
            CheckString(expected ?? _expectedGroupColor, actual);
        }

        private void CheckGroupName(string actual, string expected = null)
        {
            // If value is not set, default expected value is used for mandatory fields.
            CheckString(expected ?? _expectedGroupName, actual);
        }

        private void CheckDelayLinked(bool actual, bool? expected = null)
        {
            // If value is not set, default expected value is used for mandatory fields.
            Assert.AreEqual(expected ?? _expectedIsDelayLinked, actual);
        }

        private void CheckCalibrationLinked(bool actual, bool? expected = null)
        {
            // If value is not set, default expected value is used for mandatory fields.
            Assert.AreEqual(expected ?? _expectedIsCalibrationLinked, actual);
        }

        private void CheckGainLinked(bool actual, bool? expected = null)
        {
            // If value is not set, default expected value is used for mandatory fields.
            Assert.AreEqual(expected ?? _expectedIsGainLinked, actual);
        }

        private void CheckArray(List<UCFArray> ucfArrays, int? arrayCount = null, string arrayID = null, string arrayName = null,
            string circuitId = null, string unitRelId = null)
        {
            Assert.IsNotNull(ucfArrays);
            // Exactly one array is required by default, which GetArray depends on.
            Assert.AreEqual(arrayCount ?? _expectedArrayCount, ucfArrays.Count);

            foreach (var ucfArray in ucfArrays)
            {
                Assert.IsNotNull(ucfArray);

                CheckArrayId(ucfArray.Id, arrayID);
                CheckArrayName(ucfArray.Name, arrayName);
                // Filters and unit relatives are checked per array for structure and naming only.
                // Their values are compared by CheckCircuits and CheckSpeakers.
                CheckFilters(ucfArray.UcfFilters, circuitId);
                CheckUnitRel(ucfArray.UnitsRelatives, unitRelId);
            }
        }

        private void CheckArrayId(string actual, string expected = null)
        {
            // If value is not set, default expected value is used for mandatory fields.
            CheckString(expected ?? _expectedArrayID, actual);
        }

        private void CheckArrayName(string actual, string expected = null)
        {
            // If value is not set, default expected value is used for mandatory fields.
            CheckString(expected ?? _expectedArrayName, actual);
        }

        private void CheckFilters(UCFFilters ucfFilters, string circuitId = null)
        {
            Assert.IsNotNull(ucfFilters);

            // ARRAY SIZE COMPENSATIONS
            Assert.IsNotNull(ucfFilters.ArraySizeCompensation);

            // ATMOSPHERIC ABSORPTION COMPENSATION
            Assert.IsNotNull(ucfFilters.AtomosphericAbsorptionCompensation);

            // CIRCUIT GROUPS
            Assert.IsNotNull(ucfFilters.CircuitGroup);
            Assert.GreaterOrEqual(ucfFilters.CircuitGroup.Count, _expectedMinimumCircuitGroupFilters);
            // Ids are checked from 1 while below Count. With Count 3, the groups with Id "1" and
            // "2" are looked up, and their names must be "Circuit 1" and "Circuit 2". Each group
            // is found by Id, not by position, so list order does not matter here.
            for (var circuitIndex = 1; circuitIndex < ucfFilters.CircuitGroup.Count; circuitIndex++)
            {
                var ucfCircuitGroup = ucfFilters.CircuitGroup.FirstOrDefault(c => c.Id == circuitIndex.ToString());
                Assert.IsNotNull(ucfCircuitGroup);

                CheckString(circuitIndex.ToString(), ucfCircuitGroup.Id);
                CheckString($"{circuitId ?? _expectedCircuitName}{circuitIndex}", ucfCircuitGroup.Name);
            }
        }

        private void CheckUnitRel(List<UCFUnitsRelativeInput> ucfUnitRels, string unitRelId = null)
        {
            Assert.IsNotNull(ucfUnitRels);
            Assert.GreaterOrEqual(ucfUnitRels.Count, _expectedMinimumUnitRel);

            // Unit relatives are checked by position. The entry at list index 0 must have Id
            // "uRel_1" and index 1 "uRel_2", so ids must be sequential and in list order.
            for (var index = 1; index <= ucfUnitRels.Count; ++index)
            {
                var ucfUnitRel = ucfUnitRels[index - 1];
                Assert.IsNotNull(ucfUnitRel);

                CheckString($"{unitRelId ?? _expectedUnitRelId}{index}", ucfUnitRel.Id);
                CheckString(_expectedUnitRelABC, ucfUnitRel.ABC);
            }
        }

        /// <summary>
        /// The exported QOrSlope carries q for PEQ filters and slope for HPSh2 filters. Any other
        /// type is expected to export 0.
        /// </summary>
        private double GetQorSlope(filter uf)
        {
            double QorSlope = 0;
            // The type string is compared with the enum member name, and the match is exact and
            // case-sensitive.
            if (uf.type == MasterEQFilterType.PEQ.ToString())
            {
                QorSlope = uf.q;
            }
            else if (uf.type == MasterEQFilterType.HPSh2.ToString())
            {
                QorSlope = uf.slope;
            }
            return QorSlope;
        }

        private void CheckString(string expected, string actual)
        {
            // A null or empty actual fails before equality is checked, so an empty expected string
            // can never pass.
            Assert.IsNotNull(actual);
            Assert.IsNotEmpty(actual);
            Assert.AreEqual(expected, actual);
        }
        #endregion
        #endregion

        #region MARK: Utitility Helper Methods
        /// <summary>
        /// The cluster type is switched through MainVM first, and the speaker settings are rebuilt
        /// after it, so they are built once the new type is in place.
        /// </summary>
        private void InitializeMainVM(ClusterType clusterType)
        {
            _mainVM.SetStackType(clusterType);

            InitializeMainVM();
        }

        private void InitializeMainVM()
        {
            // EvaluateSpeakerSettings(true) runs on the settings InitializeSpeakerSettings has
            // just produced.
            _mainVM.MappingVM.InitializeSpeakerSettings();
            _mainVM.MappingVM.EvaluateSpeakerSettings(true);
        }

        private UCFArray GetArray(UCFModel model)
        {
            // Always takes the first array of the first group. This is valid only after
            // CheckMandatory has confirmed one group with one array; otherwise it throws
            // ArgumentOutOfRangeException.
            return model.Groups[0].Arrays[0];
        }

        /// <summary>
        /// Maps cabinet Index to circuit, numbering circuits from 1 in cabinet list order. A
        /// cabinet with EqGroupIndex -1 gets a circuit of its own. Cabinets with the same
        /// EqGroupIndex share one CircuitFilterInfo instance, whose HasFilter comes from the first
        /// of them. Example: EqGroupIndex values -1, 0, 0, -1, 2 give circuits 1, 2, 2, 3, 4.
        /// </summary>
        private Dictionary<int, CircuitFilterInfo> GetFilterMapping()
        {
            var data = new Dictionary<int, CircuitFilterInfo>();
            var circuitIndex = 0;
            // Holds one entry per EQ group, keyed by EqGroupIndex, so later cabinets of a group
            // reuse the number given to its first cabinet.
            var circuits = new Dictionary<int, CircuitFilterInfo>();
            foreach (var cabinet in _lac.ArrayVM.CabinetList)
            {
                if (cabinet.EqGroupIndex == -1)
                {
                    // Dictionary.Add throws ArgumentException if two cabinets share an Index.
                    data.Add(cabinet.Index, new CircuitFilterInfo
                    {
                        CircuitNumber = ++circuitIndex,
                        HasFilter = IsSpeaker(cabinet)
                    });

                    continue;
                }

                if (circuits.ContainsKey(cabinet.EqGroupIndex) == false)
                {
                    circuits.Add(cabinet.EqGroupIndex, new CircuitFilterInfo
                    {
                        CircuitNumber = ++circuitIndex,
                        HasFilter = IsSpeaker(cabinet)
                    });
                }
                data.Add(cabinet.Index, circuits[cabinet.EqGroupIndex]);
            }

            return data;
        }

        private bool IsSpeaker(CabinetVM cabinet)
        {
            // Speakers is indexed by the cabinet's Index, which must be a valid position in that
            // list.
            return _lac.ArrayMdl.Speakers[cabinet.Index].IsSpeaker;
        }

        /// <summary>
        /// One instance per circuit. Cabinets of one EQ group point at the same object, so its
        /// HasFilter is decided once for the whole circuit.
        /// </summary>
        private class CircuitFilterInfo
        {
            public int CircuitNumber { get; set; }
            public bool HasFilter { get; set; }
        }

        private int GetRandom(int min, int max, Random random = null)
        {
            // Random.Next excludes max, so GetRandom(0, 10) returns 0 to 9. Without a supplied
            // generator, a new Random is created on every call; the filter helpers pass one
            // instance instead. A min above max throws ArgumentOutOfRangeException.
            return random != null ? random.Next(min, max) : new Random().Next(min, max);
        }

        /// <summary>
        /// Deselects all cabinets, then sets BoxIndex 1 on the cabinet at IndexOfFirstBox.
        /// </summary>
        private void ConfigureOneSubwoofer()
        {
            _lac.ArrayVM.CabinetList.ToList().ForEach(c => c.GroupSelected = false);
            _lac.ArrayVM.CabinetList[_lac.ArrayMdl.IndexOfFirstBox].BoxIndex = 1;
        }

        /// <summary>
        /// Sets BoxIndex 1 on the first box and 2 on the box one TraverseOneBox step further.
        /// GroupSelected is cleared before each change, as the GroupsReset handler does.
        /// </summary>
        private void ConfigureOneRear()
        {
            //First Cabinet
            {
                _lac.ArrayVM.CabinetList.ToList().ForEach(c => c.GroupSelected = false);
                _lac.ArrayVM.CabinetList[_lac.ArrayMdl.IndexOfFirstBox].BoxIndex = 1;
            }

            // Second Cabinet
            {
                _lac.ArrayVM.CabinetList.ToList().ForEach(c => c.GroupSelected = false);
                _lac.ArrayVM.CabinetList[_lac.ArrayMdl.IndexOfFirstBox + _lac.ArrayMdl.TraverseOneBox].BoxIndex = 2;
            }
        }

        /// <summary>
        /// Puts every speaker setting in Custom circuit mode and evaluates circuiting, then
        /// replaces ColGroups with a single group holding 1, 2 and 3.
        /// </summary>
        private void ConfigureCustomCircuit()
        {
            foreach (var ss in _lac.MappingVM.SpeakerSettings)
            {
                ss.CircuitMode.ModelValue = CircuitModeType.Custom;
            }
            _lac.MappingVM.EvaluateCircuting(true);
            // ColGroups is cleared and refilled after EvaluateCircuting, so it holds exactly this
            // one group when the UCF is generated.
            _lac.ColGroups.Clear();
            _lac.ColGroups.Add(new System.Collections.ObjectModel.Collection<int>(new List<int>() { 1, 2, 3 }));
        }

        /// <summary>
        /// Writes array-wide filters into slots 0 and 3 of every box, then per-circuit filters into
        /// slots 4, 1 and 2. Each circuit gets one random set shared by all its cabinets, and
        /// cabinets that are not speakers get defaults instead. CheckCircuits reads the same slots
        /// back.
        /// </summary>
        private void ConfigureFilters()
        {
            var rand = new Random();
            // One value per setting is drawn and reused for all boxes. Slot 0 gain comes from -15
            // to 14. Slot 3 takes freq from overrideFilterQ (20 to 19999), gain from
            // overrideFilterFrequency (-24 to 23), slope 0 to 9, and type HPSh2.
            var overrideFilterGain = GetRandom(-15, 15, rand);
            var overrideFilterFrequency = GetRandom(-24, 24, rand);
            var overrideFilterQ = GetRandom(20, 20000, rand);
            var overrideFilterSlope = GetRandom(0, 10, rand);
            var overrideFilterType = "HPSh2";
            // The loop covers box indexes 0 to NumBoxes-1, so Flts needs at least NumBoxes rows.
            for (int i = 0; i < _lac.NumBoxes; i++)
            {
                _lac.Flts[i, 0].enable = true;
                _lac.Flts[i, 0].gain = overrideFilterGain;
                _lac.Flts[i, 3].enable = true;
                _lac.Flts[i, 3].freq = overrideFilterQ;
                _lac.Flts[i, 3].gain = overrideFilterFrequency;
                _lac.Flts[i, 3].slope = overrideFilterSlope;
                _lac.Flts[i, 3].type = overrideFilterType;
            }
            var mappedCircuits = new Dictionary<int, filter[]>();

            foreach (var key in GetFilterMapping().Keys)
            {
                if (GetFilterMapping()[key].HasFilter == false)
                {
                    // Slots 4, 1 and 2 are the throw-distance slot and both user slots. The last
                    // argument is true only for the Portable product type.
                    foreach (int i in new int[] { 4, 1, 2 })
                    {
                        FilterUtility.ResetToDefault(i, ref _lac.Flts[key, i], _lac.MappingMdl.ProductType == ProductType.Portable);
                    }
                }
                else
                {
                    // Random values per circuit are freq 20 to 19999, gain -24 to 23 and slope 0
                    // to 9. Index 0 is HPSh2, while indexes 1 and 2 are PEQ.
                    if (mappedCircuits.ContainsKey(GetFilterMapping()[key].CircuitNumber) == false)
                    {
                        mappedCircuits.Add(GetFilterMapping()[key].CircuitNumber, new filter[]
                        {
                            new filter()
                            {
                                enable = true,
                                freq = GetRandom(20, 20000, rand),
                                gain = GetRandom(-24, 24, rand),
                                slope = GetRandom(0, 10, rand),
                                type = overrideFilterType
                            },
                            new filter()
                            {
                                enable = true,
                                freq = GetRandom(20, 20000, rand),
                                gain = GetRandom(-24, 24, rand),
                                slope = GetRandom(0, 10, rand),
                                type = "PEQ"
                            },
                            new filter()
                            {
                                enable = true,
                                freq = GetRandom(20, 20000, rand),
                                gain = GetRandom(-24, 24, rand),
                                slope = GetRandom(0, 10, rand),
                                type = "PEQ"
                            }
                        });
                    }
                    // Every cabinet of a circuit receives the same three filters: index 0 into
                    // slot 4, 1 into slot 1 and 2 into slot 2. Only enable, freq, gain, slope and
                    // type are copied, so q keeps whatever the slot held, and CheckCircuits
                    // compares that q for the PEQ slots.
                    var mappedFilters = mappedCircuits[GetFilterMapping()[key].CircuitNumber];

                    _lac.Flts[key, 4].enable = mappedFilters[0].enable;
                    _lac.Flts[key, 4].freq = mappedFilters[0].freq;
                    _lac.Flts[key, 4].gain = mappedFilters[0].gain;
                    _lac.Flts[key, 4].slope = mappedFilters[0].slope;
                    _lac.Flts[key, 4].type = mappedFilters[0].type;

                    _lac.Flts[key, 1].enable = mappedFilters[1].enable;
                    _lac.Flts[key, 1].freq = mappedFilters[1].freq;
                    _lac.Flts[key, 1].gain = mappedFilters[1].gain;
                    _lac.Flts[key, 1].slope = mappedFilters[1].slope;
                    _lac.Flts[key, 1].type = mappedFilters[1].type;

                    _lac.Flts[key, 2].enable = mappedFilters[2].enable;
                    _lac.Flts[key, 2].freq = mappedFilters[2].freq;
                    _lac.Flts[key, 2].gain = mappedFilters[2].gain;
                    _lac.Flts[key, 2].slope = mappedFilters[2].slope;
                    _lac.Flts[key, 2].type = mappedFilters[2].type;
                }
            }
        }
        #endregion Utility Helpers
    }
}
