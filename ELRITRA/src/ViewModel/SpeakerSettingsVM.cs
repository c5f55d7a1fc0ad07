using LACModel;
using LACUtilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELRITRA.ViewModel
{
    /// <summary>
    /// View model for one speaker's settings: preset, amplification mode and type, and circuit
    /// mode, each as an option collection.
    /// </summary>
    public class SpeakerSettingsVM : BaseVM
    {
        #region Fields

        SystemTypes systemType;
        BoxTypes boxType;
        string name = string.Empty;
        bool isSpeaker;
        LACUtilities.ItemCollection<string> presetOptions = new LACUtilities.ItemCollection<string>();
        LACUtilities.ItemCollection<AmplificationModeEnum> amplificationMode = new LACUtilities.ItemCollection<AmplificationModeEnum>();
        LACUtilities.ItemCollection<AmplificationType> amplificationType = new LACUtilities.ItemCollection<AmplificationType>();
        LACUtilities.ItemCollection<CircuitModeType> circuitMode = new LACUtilities.ItemCollection<CircuitModeType>();
        bool _IsExpanded;

        #endregion

        #region Data Properties

        /// <summary>
        /// DataProperty representing the <see href="LACModel.Systemtypes">system type</see> of the <see cref="SpeakerSettingsVM"/>
        /// </summary>
        public SystemTypes SystemType
        {
            get { return systemType; }
            private set
            {
                if (systemType == value)
                {
                    return;
                }

                systemType = value;
                OnPropertyChanged(nameof(this.SystemType));
            }
        }

        /// <summary>
        /// DataProperty representing the box type of the <see cref="LACModel">speaker</see>
        /// </summary>
        public BoxTypes BoxType
        {
            get { return boxType; }
            private set
            {
                if (boxType == value)
                {
                    return;
                }

                boxType = value;
                OnPropertyChanged(nameof(this.BoxType));
            }
        }

        /// <summary>
        /// DataProperty representing the name of  speaker
        /// </summary>
        public string Name
        {
            get { return name; }
            private set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }

                name = value;
                OnPropertyChanged(nameof(this.Name));
            }
        }

        /// <summary>
        /// DataProperty representing whether the product is a speaker type of not.
        /// </summary>
        public Boolean IsSpeaker
        {
            get { return isSpeaker; }
            private set
            {
                if (isSpeaker == value)
                {
                    return;
                }

                isSpeaker = value;
                OnPropertyChanged(nameof(this.IsSpeaker));
            }
        }

        /// <summary>
        /// DataProperty representing the <see href="LACUtilities.ItemCollection"> listing of speaker presets</see> for the current speaker
        /// </summary>
        public LACUtilities.ItemCollection<string> Preset
        {
            get { return presetOptions; }
            private set
            {
                if (Object.Equals(presetOptions, value))
                    return;

                presetOptions = value;
                OnPropertyChanged(nameof(this.Preset));
            }
        }

        /// <summary>
        /// DataProperty representing the <see href="LACUtilities.ItemCollection"> available amplification settings</see> for the current speaker
        /// </summary>
        public LACUtilities.ItemCollection<AmplificationModeEnum> AmplificationMode
        {
            get { return amplificationMode; }
            private set
            {
                if (Object.Equals(amplificationMode, value))
                    return;

                amplificationMode = value;
                OnPropertyChanged(nameof(this.AmplificationMode));
            }
        }

        /// <summary>
        /// DataProperty representing the <see href="LACUtilities.ItemCollection"> amplification connection type</see> for the current speaker
        /// </summary>
        public LACUtilities.ItemCollection<AmplificationType> AmplificationType
        {
            get { return amplificationType; }
            private set
            {
                if (Object.Equals(amplificationType, value))
                    return;

                amplificationType = value;
                OnPropertyChanged(nameof(this.AmplificationType));
            }
        }

        /// <summary>
        /// DataProperty representing the <see href="LACUtilities.ItemCollection"> amplification connection circuit mode</see> for the current speaker
        /// </summary>
        public LACUtilities.ItemCollection<CircuitModeType> CircuitMode
        {
            get
            {
                return circuitMode;
            }

            private set
            {
                if (Object.Equals(circuitMode, value))
                    return;

                circuitMode = value;
                OnPropertyChanged(nameof(this.CircuitMode));
            }
        }


        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                if (_IsExpanded != value)
                {
                    _IsExpanded = value;
                    base.OnPropertyChanged(nameof(this.IsExpanded));
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Private events filled only through Activate and Deactivate.
        /// </summary>
        private event System.Action ValueChanged;
        private event Action PresetChangedHandler;
        private event Action<bool> CircutModeChangedHandler;

        #endregion

        #region Constructor

        public SpeakerSettingsVM(SystemTypes systemType, BoxTypes boxType, Tuple<IEnumerable<string>, string> presets, IEnumerable<AmplificationModeEnum> amplificationMode, Tuple<CircuitModeType, bool> circuitMode)
        {
            this.SystemType = systemType;
            this.BoxType = boxType;
            this.Name = boxType.GetDescription();
            this.IsSpeaker = LACModel.SpeakerModel.IsSpeakerBox(boxType);
            // Speakon is the only amplification type offered and it is hidden.
            this.AmplificationType.SetOptions(new List<AmplificationType>() { LACModel.AmplificationType.Speakon }, LACModel.AmplificationType.Speakon);
            this.AmplificationType.IsVisible = false;
            // All four circuit modes are offered; the tuple gives the initial mode and whether the
            // selector is visible.
            this.CircuitMode.SetOptions(new List<CircuitModeType> { CircuitModeType.Single4Ohm, CircuitModeType.Dual4Ohm, CircuitModeType.Dual8Ohm, CircuitModeType.Single8Ohm }, circuitMode.Item1);
            this.CircuitMode.IsVisible = circuitMode.Item2;

            // Options are set in the constructor before Activate, so no change handlers fire
            // during setup.
            this.SetAmplificationMode(amplificationMode);
            this.SetPreset(presets);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets speaker <see href="LACUtilities.ItemCollection">preset options</see> for the current speaker.
        /// The model value is the given preset, or the first preset in the collection if none is given.
        /// </summary>
        /// <param name="presets">Tuple containing a collection of presets, and an optional model value.</param>
        public void SetPreset(Tuple<IEnumerable<string>, string> presets)
        {
            // Null tuple, null list or empty list clears the presets; a blank Item2 falls back to
            // the first preset.
            if (presets != null &&
                presets.Item1 != null &&
                presets.Item1.Any())
            {
                this.Preset.SetOptions(
                presets.Item1,
                !string.IsNullOrWhiteSpace(presets.Item2)
                ? presets.Item2
                : presets.Item1.FirstOrDefault());
            }
            else
            {
                this.Preset.Clear();
            }
        }

        /// <summary>
        /// Sets amplification mode <see href="LACUtilities.ItemCollection">options</see> for the current speaker.
        /// The model value is the first item in the collection
        /// </summary>
        /// <param name="amplificationMode">Collection of applicable amplification modes.</param>
        public void SetAmplificationMode(IEnumerable<AmplificationModeEnum> amplificationMode)
        {
            // Null or empty input clears the options; otherwise the first mode becomes the model
            // value.
            if (amplificationMode != null &&
                amplificationMode.Any())
            {
                this.AmplificationMode.SetOptions(amplificationMode, amplificationMode.FirstOrDefault());
            }
            else
            {
                this.AmplificationMode.Clear();
            }
        }

        public void ResetCircuitMode()
        {
            // Resets to Single8Ohm through ModelValue.
            this.CircuitMode.ModelValue = CircuitModeType.Single8Ohm;
        }

        /// <summary>
        /// Activates the instance
        /// </summary>
        /// <param name="valueChanged">Something changed event handler</param>
        /// <param name="presetChangedHandler">Preset changed event handler</param>
        /// <param name="circutModeChangedHandler">Circut mode changed event handler</param>
        public void Activate(Action valueChanged, Action presetChangedHandler, Action<bool> circutModeChangedHandler)
        {
            // Removing the same handlers first keeps repeated Activate calls from subscribing them
            // twice.
            this.Deactivate(valueChanged, presetChangedHandler, circutModeChangedHandler);

            this.ValueChanged += valueChanged;
            this.PresetChangedHandler += presetChangedHandler;
            this.CircutModeChangedHandler += circutModeChangedHandler;
            this.Preset.ValueChanged += TriggerValueChanged;
            // A preset change raises both the general change and the preset-specific handler.
            this.Preset.ValueChanged += PresetValueChanged;
            this.AmplificationMode.ValueChanged += TriggerValueChanged;
            this.AmplificationType.ValueChanged += TriggerValueChanged;
            this.CircuitMode.ValueChanged += TriggerValueChanged;
            this.CircuitMode.ValueChanged += CircuitModeChanged;
        }

        /// <summary>
        /// Deactivates the instance
        /// </summary>
        /// <param name="valueChanged">Something changed event handler</param>
        /// <param name="presetChangedHandler">Preset changed event handler</param>
        /// <param name="circutModeChangedHandler">Circut mode changed event handler</param>
        public void Deactivate(Action valueChanged, Action presetChangedHandler, Action<bool> circutModeChangedHandler)
        {
            this.ValueChanged -= valueChanged;
            this.PresetChangedHandler -= presetChangedHandler;
            this.CircutModeChangedHandler -= circutModeChangedHandler;
            this.Preset.ValueChanged -= TriggerValueChanged;
            this.Preset.ValueChanged -= PresetValueChanged;
            this.AmplificationMode.ValueChanged -= TriggerValueChanged;
            this.AmplificationType.ValueChanged -= TriggerValueChanged;
            this.CircuitMode.ValueChanged -= TriggerValueChanged;
            this.CircuitMode.ValueChanged -= CircuitModeChanged;
        }

        private void PresetValueChanged(object sender, EventArgs e)
        {
            this.PresetChangedHandler?.Invoke();
        }

        private void CircuitModeChanged(object sender, EventArgs e)
        {
            // Always passes false to the circuit mode handler.
            this.CircutModeChangedHandler?.Invoke(false);
        }

        private void TriggerValueChanged(object sender, EventArgs e)
        {
            this.ValueChanged?.Invoke();
        }

        #endregion
    }
}
