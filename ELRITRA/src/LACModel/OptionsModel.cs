using System;
using LACUtilities;

namespace LACModel
{
    /// <summary>
    /// The user's options: units, air (temperature, humidity), listener heights, grid, SPL map
    /// display and the automatic actions. Every value is stored in metric units (°C, metres);
    /// the Displayed* forms and the Set* methods work in the units the user chose. A change raises
    /// PropertyChanged with the property's name; a units switch also raises IsImperial, UnitsCF
    /// and the Displayed* names.
    /// </summary>
    public class OptionsModel : BaseVM, IUnits
    {
        public const string DegreeSymbol = "°";

        /// <summary>
        /// Converters between the stored metric values and the user's units. They read the units
        /// from this model at each call, so they follow later unit switches.
        /// </summary>
        public readonly DistanceConverter distanceConverter;
        public readonly TemperatureConverter temperatureConverter;
        public readonly WeightConverter weightConverter;

        private DataUnits _units = DataUnits.Metric;
        private float _temperature = 22;
        private float _humidity = 50;
        private float _sittingHt = 1.2f;
        private float _standingHt = 1.7f;
        private float _gridSize = 1;
        private bool _snapToGrid;
        private IsobarType _isobars = IsobarType.Smooth;
        private UserInterfaceTheme _theme = UserInterfaceTheme.Light;
        private SplMappingStepsEnum _splMappingStep = SplMappingStepsEnum.Each_dot_1dB;
        private SplMappingStepsEnum _gsoeSplMappingStep = SplMappingStepsEnum.Each_1dB;
        private bool _enableCoverageShadowing = true;
        private bool _showErrorMessages = true;
        private bool _checkUpdatesOnStart = true;
        private bool _calculateSPLMapping = true;
        private bool _autoSaveProjectName;
        private bool _autoSaveProjectDate;

        public OptionsModel()
        {
            distanceConverter = new DistanceConverter(this);
            temperatureConverter = new TemperatureConverter(this);
            weightConverter = new WeightConverter(this);
        }

        public DataUnits Units
        {
            get { return _units; }
            set
            {
                if (_units == value) return;
                _units = value;
                OnPropertyChanged("Units");
                OnPropertyChanged("IsImperial");
                OnPropertyChanged("UnitsCF");
                OnPropertyChanged("WeightInImperial");
                OnPropertyChanged("DisplayedTemperature");
                OnPropertyChanged("DisplayedSittingHt");
                OnPropertyChanged("DisplayedStandingHt");
                OnPropertyChanged("DisplayedGridSize");
            }
        }

        public bool IsImperial
        {
            get { return _units == DataUnits.Imperial; }
            set { Units = value ? DataUnits.Imperial : DataUnits.Metric; }
        }

        /// <summary>
        /// Factor from metres to the user's length unit: 1, or 3.281 feet per metre.
        /// </summary>
        public float UnitsCF
        {
            get { return distanceConverter.ToUserUnits(1.0f); }
        }

        /// <summary>
        /// Factor from a weight in the user's unit to pounds: 1, or 2.2046 lbs per kg.
        /// </summary>
        public float WeightInImperial
        {
            get { return IsImperial ? 1f : weightConverter.MetricToImperial(1f); }
        }

        /// <summary>
        /// Air temperature in °C.
        /// </summary>
        public float Temperature
        {
            get { return _temperature; }
            set
            {
                if (_temperature == value) return;
                _temperature = value;
                OnPropertyChanged("Temperature");
                OnPropertyChanged("DisplayedTemperature");
            }
        }

        /// <summary>
        /// The temperature in the user's units, rounded to whole degrees: 22 °C gives 72 in
        /// imperial (71.6 °F).
        /// </summary>
        public int DisplayedTemperature
        {
            get { return (int)Math.Round(temperatureConverter.ToUserUnits(_temperature), MidpointRounding.AwayFromZero); }
        }

        /// <summary>
        /// Sets the temperature from a value in °F when imperial is true, in °C otherwise.
        /// </summary>
        public void SetTemperature(bool imperial, float value)
        {
            Temperature = imperial ? temperatureConverter.ImperialToMetric(value) : value;
        }

        /// <summary>
        /// Relative humidity in percent.
        /// </summary>
        public float Humidity
        {
            get { return _humidity; }
            set { if (_humidity == value) return; _humidity = value; OnPropertyChanged("Humidity"); }
        }

        /// <summary>
        /// Ear height of a seated listener above a plane, in metres.
        /// </summary>
        public float SittingHt
        {
            get { return _sittingHt; }
            set
            {
                if (_sittingHt == value) return;
                _sittingHt = value;
                OnPropertyChanged("SittingHt");
                OnPropertyChanged("DisplayedSittingHt");
            }
        }

        public float DisplayedSittingHt
        {
            get { return distanceConverter.ToUserUnits(_sittingHt); }
        }

        /// <summary>
        /// Sets the sitting height from a value in the user's length unit.
        /// </summary>
        public void SetSittingHt(float value)
        {
            SittingHt = distanceConverter.FromUserUnits(value);
        }

        /// <summary>
        /// Ear height of a standing listener above a plane, in metres.
        /// </summary>
        public float StandingHt
        {
            get { return _standingHt; }
            set
            {
                if (_standingHt == value) return;
                _standingHt = value;
                OnPropertyChanged("StandingHt");
                OnPropertyChanged("DisplayedStandingHt");
            }
        }

        public float DisplayedStandingHt
        {
            get { return distanceConverter.ToUserUnits(_standingHt); }
        }

        public void SetStandingHt(float value)
        {
            StandingHt = distanceConverter.FromUserUnits(value);
        }

        /// <summary>
        /// Spacing of the venue grid, in metres.
        /// </summary>
        public float GridSize
        {
            get { return _gridSize; }
            set
            {
                if (_gridSize == value) return;
                _gridSize = value;
                OnPropertyChanged("GridSize");
                OnPropertyChanged("DisplayedGridSize");
            }
        }

        public float DisplayedGridSize
        {
            get { return distanceConverter.ToUserUnits(_gridSize); }
        }

        public void SetGridSize(float value)
        {
            GridSize = distanceConverter.FromUserUnits(value);
        }

        public bool SnapToGrid
        {
            get { return _snapToGrid; }
            set { if (_snapToGrid == value) return; _snapToGrid = value; OnPropertyChanged("SnapToGrid"); }
        }

        public IsobarType Isobars
        {
            get { return _isobars; }
            set { if (_isobars == value) return; _isobars = value; OnPropertyChanged("Isobars"); }
        }

        public UserInterfaceTheme Theme
        {
            get { return _theme; }
            set { if (_theme == value) return; _theme = value; OnPropertyChanged("Theme"); }
        }

        /// <summary>
        /// Level step of the SPL map, and of the ground-stack-of-enclosures SPL map.
        /// </summary>
        public SplMappingStepsEnum SPLMappingStep
        {
            get { return _splMappingStep; }
            set { if (_splMappingStep == value) return; _splMappingStep = value; OnPropertyChanged("SPLMappingStep"); }
        }

        public SplMappingStepsEnum GSoESPLMappingStep
        {
            get { return _gsoeSplMappingStep; }
            set { if (_gsoeSplMappingStep == value) return; _gsoeSplMappingStep = value; OnPropertyChanged("GSoESPLMappingStep"); }
        }

        public bool EnableCoverageShadowing
        {
            get { return _enableCoverageShadowing; }
            set { if (_enableCoverageShadowing == value) return; _enableCoverageShadowing = value; OnPropertyChanged("EnableCoverageShadowing"); }
        }

        public bool ShowErrorMessagesInAcousticalMappingPage
        {
            get { return _showErrorMessages; }
            set { if (_showErrorMessages == value) return; _showErrorMessages = value; OnPropertyChanged("ShowErrorMessagesInAcousticalMappingPage"); }
        }

        public bool AutomaticallyCheckUpdatesOnStart
        {
            get { return _checkUpdatesOnStart; }
            set { if (_checkUpdatesOnStart == value) return; _checkUpdatesOnStart = value; OnPropertyChanged("AutomaticallyCheckUpdatesOnStart"); }
        }

        public bool AutomaticallyCalculateSPLMapping
        {
            get { return _calculateSPLMapping; }
            set { if (_calculateSPLMapping == value) return; _calculateSPLMapping = value; OnPropertyChanged("AutomaticallyCalculateSPLMapping"); }
        }

        /// <summary>
        /// Whether saving a project names it after its file, and dates it with the day of saving.
        /// </summary>
        public bool AutoSaveProjectName
        {
            get { return _autoSaveProjectName; }
            set { if (_autoSaveProjectName == value) return; _autoSaveProjectName = value; OnPropertyChanged("AutoSaveProjectName"); }
        }

        public bool AutoSaveProjectDate
        {
            get { return _autoSaveProjectDate; }
            set { if (_autoSaveProjectDate == value) return; _autoSaveProjectDate = value; OnPropertyChanged("AutoSaveProjectDate"); }
        }

        /// <summary>
        /// Takes every option from src. The converters stay this model's own.
        /// </summary>
        public void CopyFrom(OptionsModel src)
        {
            Units = src.Units;
            Temperature = src.Temperature;
            Humidity = src.Humidity;
            SittingHt = src.SittingHt;
            StandingHt = src.StandingHt;
            GridSize = src.GridSize;
            SnapToGrid = src.SnapToGrid;
            Isobars = src.Isobars;
            Theme = src.Theme;
            SPLMappingStep = src.SPLMappingStep;
            GSoESPLMappingStep = src.GSoESPLMappingStep;
            EnableCoverageShadowing = src.EnableCoverageShadowing;
            ShowErrorMessagesInAcousticalMappingPage = src.ShowErrorMessagesInAcousticalMappingPage;
            AutomaticallyCheckUpdatesOnStart = src.AutomaticallyCheckUpdatesOnStart;
            AutomaticallyCalculateSPLMapping = src.AutomaticallyCalculateSPLMapping;
            AutoSaveProjectName = src.AutoSaveProjectName;
            AutoSaveProjectDate = src.AutoSaveProjectDate;
        }
    }
}
