/*
 * Edits application options on a private OptionsModel copy and applies the changed ones to LAC's
 * options in CopyTo. Humidity, temperature, sitting height, standing height and grid size are each
 * wrapped in a ScrollableFloatVM bound to a Model property. The distances go through the model's
 * shared distance converter and temperature through its temperature converter. Reset copies a
 * source model in and wires each wrapper's Leave and Scroll callbacks to the handlers here: Leave
 * parses typed text and returns false to reject it, and Scroll steps the displayed value. The
 * wrappers must exist before Reset runs, so the constructor builds them first.
 */
using System.Collections.Generic;
using System.Linq;
using LACModel;
using LACUtilities;
using System.Windows.Forms;
using System;

namespace ELRITRA
{
    public class OptionsPanelVM : BaseVM
    {
        public OptionsPanelVM(OptionsModel src)
        {
            // Model is set by its property initializer before this body runs, so the wrappers bind
            // to the same instance that Reset later fills. Humidity has no converter and shows a
            // percent sign.
            Humidity = new ScrollableFloatVM(new ValueType<OptionsModel, float>(Model, x => x.Humidity))
            { Units = "%" };
            Humidity.ConstructText();

            // Initalize the Temeprature based on user option of Celcius/Fahrenheit.
            Temperature = new ScrollableFloatVM(new ValueType<OptionsModel, float>(Model, x => x.Temperature), Model.temperatureConverter)
            { Units = Model.temperatureConverter.UnitsLabel };

            // Distances share the model's distance converter and show one decimal place.
            SittingHt = new ScrollableFloatVM(new ValueType<OptionsModel, float>(Model, x => x.SittingHt), Model.distanceConverter);
            SittingHt.ConstructPrec1Text();
            StandingHt = new ScrollableFloatVM(new ValueType<OptionsModel, float>(Model, x => x.StandingHt), Model.distanceConverter);
            StandingHt.ConstructPrec1Text();

            GridSize = new ScrollableFloatVM(new ValueType<OptionsModel, float>(Model, x => x.GridSize), Model.distanceConverter);
            GridSize.ConstructPrec1Text();

            // Loads src into Model and attaches the Leave and Scroll handlers to the wrappers
            // built above.
            Reset(src);

            Model.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs e)
            {
                // Switching between imperial and metric rebuilds the three distance texts so they
                // show values in the new unit.
                if (e.PropertyName == PropertyHelper.GetPropertyName<OptionsModel>(x => x.IsImperial))
                {
                    SittingHt.ConstructPrec1Text();
                    StandingHt.ConstructPrec1Text();
                    GridSize.ConstructPrec1Text();
                }
            };

            // Theme handling
            Themes = new ItemCollection<UserInterfaceTheme>(new ValueType<OptionsModel, UserInterfaceTheme>(Model, m => m.Theme));
            // Every UserInterfaceTheme value is offered, with the model's current theme selected.
            Themes.SetOptions(Helper.GetEnumValues<UserInterfaceTheme>(), Model.Theme);
        }

        public bool SnapToGrid
        {
            get => Model.SnapToGrid;
            set { if (SnapToGrid == value) return; Model.SnapToGrid = value; OnPropertyChanged(); }
        }
        public IsobarType Isobars
        {
            get => Model.Isobars;
            set { if (Isobars == value) return; Model.Isobars = value; OnPropertyChanged(); }
        }
        public bool Imperial
        {
            get => Model.IsImperial;
            // After the unit flag flips, Temperature and GridSize re-raise all their properties so
            // their bound controls re-read the converted values.
            set { if (Imperial == value) return; Model.IsImperial = value; OnPropertyChanged(); Temperature.RaiseAllProperties(); GridSize.RaiseAllProperties(); }
        }

        ScrollableFloatVM _temperature;
        public ScrollableFloatVM Temperature
        {
            get => _temperature;
            private set { if (object.Equals(_temperature, value)) return; _temperature = value; OnPropertyChanged(); }
        }

        ScrollableFloatVM _humidity;
        public ScrollableFloatVM Humidity
        {
            get => _humidity;
            private set { if (object.Equals(_humidity, value)) return; _humidity = value; OnPropertyChanged(); }
        }

        ScrollableFloatVM _sittingHt;
        public ScrollableFloatVM SittingHt
        {
            get => _sittingHt;
            private set { if (object.Equals(_sittingHt, value)) return; _sittingHt = value; OnPropertyChanged(); }
        }

        ScrollableFloatVM _standingHt;
        public ScrollableFloatVM StandingHt
        {
            get => _standingHt;
            private set { if (object.Equals(_standingHt, value)) return; _standingHt = value; OnPropertyChanged(); }
        }

        ScrollableFloatVM _gridSize;
        public ScrollableFloatVM GridSize
        {
            get => _gridSize;
            private set { if (object.Equals(_gridSize, value)) return; _gridSize = value; OnPropertyChanged(); }
        }

        public bool EnableCoverageShadowing
        {
            get => Model.EnableCoverageShadowing;
            set { if (EnableCoverageShadowing == value) return; Model.EnableCoverageShadowing = value; OnPropertyChanged(); }
        }
        public bool ShowErrorMessagesInAcousticalMappingPage
        {
            get => Model.ShowErrorMessagesInAcousticalMappingPage;
            set { if (ShowErrorMessagesInAcousticalMappingPage == value) return; Model.ShowErrorMessagesInAcousticalMappingPage = value; OnPropertyChanged(); }
        }
        public bool AutomaticallyCheckUpdatesOnStart
        {
            get => Model.AutomaticallyCheckUpdatesOnStart;
            set { if (AutomaticallyCheckUpdatesOnStart == value) return; Model.AutomaticallyCheckUpdatesOnStart = value; OnPropertyChanged(); }
        }
        public bool AutomaticallyCalculateSPLMapping
        {
            get => Model.AutomaticallyCalculateSPLMapping;
            set { if (AutomaticallyCalculateSPLMapping == value) return; Model.AutomaticallyCalculateSPLMapping = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// The copy being edited; its values reach LAC only through CopyTo.
        /// </summary>
        public OptionsModel Model { get; } = new OptionsModel();
        public bool AutoSaveProjectName
        {
            get => Model.AutoSaveProjectName;
            set { if (AutoSaveProjectName == value) return; Model.AutoSaveProjectName = value; OnPropertyChanged(); }
        }

        public bool AutoSaveProjectDate
        {
            get => Model.AutoSaveProjectDate;
            set { if (AutoSaveProjectDate == value) return; Model.AutoSaveProjectDate = value; OnPropertyChanged(); }
        }

        ItemCollection<UserInterfaceTheme> _themes;
        public ItemCollection<UserInterfaceTheme> Themes
        {
            get => _themes;
            set { if (object.Equals(_themes, value)) return; _themes = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Loads src into Model and reattaches every wrapper's callbacks and distance converter.
        /// For each wrapper it raises the model's matching Displayed name (humidity has none),
        /// rebuilds the text and re-raises the wrapper's properties. Finally it re-raises every
        /// property of this class.
        /// </summary>
        public void Reset(OptionsModel src)
        {
            Model.CopyFrom(src);

            Humidity.Leave = tbHumid_Leave;
            Humidity.Scroll = vsbHumid_Scroll;
            Temperature.Leave = tbTemp_Leave;
            Temperature.Scroll = vsbTemp_Scroll;
            SittingHt.Leave = this.tbSittingHt_Leave;
            SittingHt.Scroll = vsbSittingHt_Scroll;
            StandingHt.Leave = this.tbStandingHt_Leave;
            StandingHt.Scroll = vsbStandingHt_Scroll;
            GridSize.Leave = this.tbGridSize_Leave;
            GridSize.Scroll = vsbGridSize_Scroll;

            // there is no need to reset the converter since it is a shared one but if for any reason this page created a new converter, here is the place to reset it. 
            SittingHt.converter = Model.distanceConverter;
            StandingHt.converter = Model.distanceConverter;
            GridSize.converter = Model.distanceConverter;

            Model.OnPropertyChanged("DisplayedSittingHt");
            SittingHt.ConstructPrec1Text();
            SittingHt.RaiseAllProperties();

            Model.OnPropertyChanged("DisplayedStandingHt");
            StandingHt.ConstructPrec1Text();
            StandingHt.RaiseAllProperties();

            Model.OnPropertyChanged("DisplayedGridSize");
            GridSize.ConstructPrec1Text();
            GridSize.RaiseAllProperties();

            Model.OnPropertyChanged("DisplayedTemperature");
            Temperature.ConstructText();
            Temperature.RaiseAllProperties();

            Humidity.ConstructText();
            Humidity.RaiseAllProperties();

            RaiseAllProperties();
        }

        /// <summary>
        /// Loads LAC's current options into Model; only GridSize is re-raised here.
        /// </summary>
        public void CopyFrom(LAC lac)
        {
            Model.CopyFrom(lac.OptionsMdl);

            OnPropertyChanged(nameof(GridSize));
        }

        public void CopyTo(LAC lac)
        {
            // Names of the options that differ between Model and LAC's options.
            List<string> changedProperties = AlteredProperties(lac.OptionsMdl);

            // Units is assigned on its own, and the bulk copy leaves out Units,
            // DisplayedTemperature and IsImperial. For example, if only Units and GridSize differ,
            // Units is set here, GridSize goes through CopyPropertiesFrom, and DlgOptN_Apply still
            // receives both names.
            if (changedProperties.Contains(nameof(Model.Units)))
                lac.OptionsMdl.Units = Model.Units;

            var copyProperties = changedProperties.Where(x => x != nameof(Model.Units) && x != nameof(Model.DisplayedTemperature) && x != nameof(Model.IsImperial)).ToList();
            lac.OptionsMdl.CopyPropertiesFrom(Model, copyProperties);

            // A unit change without a temperature change still alters how the temperature is
            // shown, so its wrapper is refreshed.
            if (changedProperties.Contains(nameof(Model.IsImperial)) && !changedProperties.Contains(nameof(Model.Temperature)))
                Temperature.RaiseAllProperties();

            // Receives the full list, including the names left out of the bulk copy.
            lac.DlgOptN_Apply(changedProperties);

            OnPropertyChanged(nameof(GridSize));
        }

        public List<string> AlteredProperties(OptionsModel compare)
        {
            // Returns an empty list when every compared property is equal.
            return PropertyHelper.DifferingProperties(Model, compare);
        }

        public void SetImperial(bool Units)
        {
            // The Imperial setter refreshes Temperature and GridSize. Here the temperature text is
            // rebuilt, and the model's displayed-value names are raised so views bound to them
            // re-read in the new units.
            Imperial = Units;

            Temperature.ConstructText();
            Temperature.RaiseAllProperties();

            Model.OnPropertyChanged("DisplayedTemperature");

            Model.OnPropertyChanged("DisplayedSittingHt");
            Model.OnPropertyChanged("DisplayedStandingHt");
            Model.OnPropertyChanged("DisplayedGridSize");
        }

        public bool tbTemp_Leave(IText a, string text)
        {
            // NaN from getUserValue means null or unparsable text, so the entry is rejected with
            // false and Model is left untouched.
            var v = getUserValue(text);
            if (float.IsNaN(v))
                return false;
            // The value is taken in the unit currently shown, as given by IsImperial.
            Model.SetTemperature(Model.IsImperial, v);
            Temperature.ConstructText();
            return true;
        }

        public void vsbTemp_Scroll(object sender, ScrollEventArgs e)
        {
            // On a vertical scroll bar the up arrow sends SmallDecrement, so up adds one degree
            // and down subtracts one, in displayed units. Any other scroll type writes the same
            // value back and rebuilds the text.
            var v = (float)Model.DisplayedTemperature;
            if (e.Type == ScrollEventType.SmallDecrement)
                v += 1f;
            else if (e.Type == ScrollEventType.SmallIncrement)
                v += -1f;
            Model.SetTemperature(Model.IsImperial, v);
            Temperature.ConstructText();
        }

        public bool tbHumid_Leave(IText sender, string text)
        {
            var value = getUserValue(text);
            if (float.IsNaN(value))
                return false;
            // The accepted range is 0 to 100 inclusive; anything outside it shows an error box and
            // returns false without changing Model.
            if (value < 0.0f)
            {
                BaseMessageBox.Show("Humidity cannot be below 0%. Please try again.",
                                            "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (value > 100.0f)
            {
                BaseMessageBox.Show("Humidity cannot be above 100%. Please try again.",
                                            "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            Model.Humidity = value;
            Humidity.ConstructText();
            return true;
        }

        public void vsbHumid_Scroll(object sender, ScrollEventArgs e)
        {
            // Steps by 1 percent, with each bound checked before stepping: up only while below
            // 100, down only while above 0.
            var value = Model.Humidity;
            if (e.Type == ScrollEventType.SmallDecrement)
            {
                if (value < 100.0f) value += 1;
            }
            else if (e.Type == ScrollEventType.SmallIncrement)
            {
                if (value > 0) value += -1;
            }
            Model.Humidity = value;
            Humidity.ConstructText();
        }

        public bool tbSittingHt_Leave(IText a, string text)
        {
            var v = getUserValue(text);
            if (float.IsNaN(v))
                return false;
            // The typed number goes to SetSittingHt as is, just as the scroll path passes a
            // displayed value.
            Model.SetSittingHt(v);
            SittingHt.ConstructPrec1Text();
            return true;
        }
        public void vsbSittingHt_Scroll(object sender, ScrollEventArgs e)
        {
            // Up adds 0.1 and down subtracts 0.1 of the displayed unit, so a displayed 1.2 becomes
            // 1.3 on the up arrow; the text is rebuilt with one decimal.
            var v = (float)Model.DisplayedSittingHt;
            if (e.Type == ScrollEventType.SmallDecrement)
                v += 0.1f;
            else if (e.Type == ScrollEventType.SmallIncrement)
                v -= 0.1f;
            Model.SetSittingHt(v);
            SittingHt.ConstructPrec1Text();
        }

        public bool tbStandingHt_Leave(IText a, string text)
        {
            var v = getUserValue(text);
            if (float.IsNaN(v))
                return false;
            // Same handling as sitting height, applied to standing height.
            Model.SetStandingHt(v);
            StandingHt.ConstructPrec1Text();
            return true;
        }
        public void vsbStandingHt_Scroll(object sender, ScrollEventArgs e)
        {
            var v = (float)Model.DisplayedStandingHt;
            if (e.Type == ScrollEventType.SmallDecrement)
                v += 0.1f;
            else if (e.Type == ScrollEventType.SmallIncrement)
                v -= 0.1f;
            Model.SetStandingHt(v);
            StandingHt.ConstructPrec1Text();
        }

        public bool tbGridSize_Leave(IText a, string text)
        {
            var v = getUserValue(text);
            if (float.IsNaN(v))
                return false;
            // Same handling as sitting height, applied to grid size.
            Model.SetGridSize(v);
            GridSize.ConstructPrec1Text();
            return true;
        }

        public void vsbGridSize_Scroll(object sender, ScrollEventArgs e)
        {
            // Steps the displayed grid size by 0.1 per arrow, as for the heights.
            float v = (float)Model.DisplayedGridSize;
            if (e.Type == ScrollEventType.SmallDecrement)
                v += 0.1f;
            else if (e.Type == ScrollEventType.SmallIncrement)
                v -= 0.1f;
            Model.SetGridSize(v);
            GridSize.ConstructPrec1Text();
        }

        /// <summary>
        /// Null gives NaN without a message. Otherwise units text is stripped with
        /// NumberStringWithoutUnits and the rest is parsed by Local.parseUIFloat. Any exception
        /// shows its message in an error box and also gives NaN, which every Leave handler treats
        /// as rejection.
        /// </summary>
        float getUserValue(string text)
        {
            if (text == null)
                return float.NaN;
            try
            {
                return Local.parseUIFloat(text.NumberStringWithoutUnits());
            }
            catch (Exception ex)
            {
                BaseMessageBox.Show("Wrong input data. Reason: " + ex.Message,
                                            "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return float.NaN;
            }
        }
    }
}
