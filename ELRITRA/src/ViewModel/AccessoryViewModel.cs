using LACModel;
using LACUtilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELRITRA.ViewModel
{
    /// <summary>
    /// View model for one box's rigging accessory: exposes its type options, angle and display
    /// strings, and keeps the angle in step with the array's frame angle when the accessory is
    /// mapped to the bottom frame.
    /// </summary>
    public class AccessoryViewModel : BaseVM
    {
        #region Fields
        AccessoryModel _AccessoryModel;
        LAC _LAC;
        LACUtilities.ItemCollection<AccessoryType> _accessory;
        FloatVM _angle;
        readonly String BASE_PLATE = "BP";
        readonly String DISTRIBUTED_FILLS  = "DF";
        int _BoxNumber;
        bool _showHoverEffect;
        #endregion

        #region DataProperty
        Data.AccessoryConfiguration _CurrentConfiguration
        {
            get
            {

                // Looked up on every read from the model's current value, so every dependent
                // property follows a type change without caching.
                return Data.AccessoryConfigurationCollection.Instance[_AccessoryModel.Value];
            }
        }

        /// <summary>
        /// DefaultAngle of _CurrentConfiguration
        /// </summary>
        /// <returns></returns>
        public float DefaultAngle
        {
            get { return _CurrentConfiguration.DefaultAngle; }
        }

        /// <summary>
        /// ItemCollection for Accessory, instantiated in the constructor
        /// </summary>
        /// <returns></returns>
        public LACUtilities.ItemCollection<AccessoryType> Accessory
        {
            get { return _accessory; }
            private set
            {
                if (Object.Equals(_accessory, value))
                    return;

                _accessory = value;
                // AccessoryOptions is derived from this collection, so it is raised together with
                // Accessory.
                OnPropertyChanged("AccessoryOptions");
                OnPropertyChanged("Accessory");
            }
        }

        /// <summary>
        /// HaveVariableAngle of _CurrentConfiguration, i.e. whether Angle can be changed
        /// </summary>
        /// <returns></returns>
        public bool HaveVariableAngle
        {
            get { return _CurrentConfiguration.HaveVariableAngle; }
        }

        /// <summary>
        /// IsEnabled of _AccessoryModel
        /// </summary>
        /// <value>returns whether _AccessoryModel is enabled</value>
        /// <returns></returns>
        public bool IsEnabled
        {
            get { return _AccessoryModel.IsEnabled; }
        }

        /// <summary>
        /// FloatVM for Angle, instantiated in the constructor
        /// </summary>
        /// <returns></returns>
        public FloatVM Angle
        {
            get { return _angle; }
            private set
            {
                if (Object.Equals(_angle, value))
                    return;

                _angle = value;
                // These display properties are all computed from Angle, so replacing Angle must
                // notify each of them.
                OnPropertyChanged("PinNumberDisplay");
                OnPropertyChanged("AccessoryangleValue");
                OnPropertyChanged("AccessoryAngle");
                OnPropertyChanged("Angle");
            }
        }

        /// <summary>
        /// IsMappedToBottomFrame of _CurrentConfiguration, i.e. whether Accessory is tied to the frame angle of the array
        /// </summary>
        /// <returns></returns>
        public Boolean IsMappedToBottomFrame
        {
            get { return _CurrentConfiguration.IsMappedToBottomFrame; }
        }

        /// <summary>
        /// Whether this is a valid Accessory for calculations, i.e. enabled and not tied to the frame angle of the array.
        /// </summary>
        /// <returns></returns>
        public Boolean ConsiderForCalculation
        {
            // A frame-mapped accessory takes its angle from the array frame, so it is left out of
            // per-box calculations even when enabled.
            get { return IsEnabled && !IsMappedToBottomFrame; }
        }

        /// <summary>
        /// AccessoryTypes from Accessory
        /// </summary>
        /// <returns></returns>
        public List<AccessoryType> AccessoryOptions
        {
            get
            {
                return new List<AccessoryType>(Accessory.OptionValues);
            }
        }

        /// <summary>
        /// String for Accessory Descriptor, based on whether the array is ground stacked
        /// </summary>
        /// <returns></returns>
        public String AccessoryTypeDisplay
        {
            // Ground-stacked arrays show the base plate code; all others show the distributed
            // fills code.
            get { return (_LAC.ArrayMdl.IsGroundStacked) ? BASE_PLATE : DISTRIBUTED_FILLS ; }
        }

        /// <summary>
        /// String for Accessory Description, based on current AccessoryType
        /// </summary>
        /// <returns></returns>
        public String AccessoryNameDisplay
        {
            get { return _CurrentConfiguration.Description; }
        }

        /// <summary>
        /// String for Angle
        /// </summary>
        /// <value>current Angle when enabled, empty otherwise</value>
        /// <returns></returns>
        public String PinNumberDisplay
        {
            get
            {
                String retVal = String.Empty;
                if (IsEnabled)
                {
                    // A 3D printable accessory always shows "0" here, whatever angle the model
                    // holds.
                    retVal = (_AccessoryModel.Value == AccessoryType.Accessory_3D_Printable)
                        ? "0"
                        : Angle.Text;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Angle's numeric part
        /// </summary>
        /// <returns></returns>
        public Single AccessoryangleValue
        {
            get { return Angle.Text.NumberWithoutUnits(); }
        }

        /// <summary>
        /// Formatted String for Angle
        /// </summary>
        /// <returns></returns>
        public String AccessoryAngle
        {
            get
            {
                // A blank angle text is shown as "0", and the degree symbol is appended only when
                // missing, so "5" becomes "5°" and "5°" stays unchanged.
                String retVal = (String.IsNullOrWhiteSpace(Angle.Text))
                    ? "0"
                    : Angle.Text;

                if (!retVal.Contains(OptionsModel.DegreeSymbol))
                    retVal += OptionsModel.DegreeSymbol;

                return retVal;
            }

            set
            {
                // Compared against the formatted getter, so setting "5" when the display already
                // reads "5°" still counts as a change.
                if (String.Equals(this.AccessoryAngle, value, StringComparison.Ordinal))
                    return;

                // Captured before the model is updated so the angle can be restored if the array
                // rejects the new value.
                Single old = this.AccessoryangleValue;

                Angle.Value = value.NumberWithoutUnits();
                Angle.ConstructText(null);

                // Frame-mapped accessories push the text to the array's frame angle instead of
                // validating it per box.
                if (IsMappedToBottomFrame)
                {
                    _LAC.SetFrameAngleString(value);
                }
                else if (!_LAC.AccessoryAngle_Leave(_BoxNumber))
                {
                    // The box rejected the angle; revert to the previous value.
                    SetAngle(old);
                }

                OnPropertyChanged("AccessoryAngle");
            }
        }

        /// <summary>
        /// String for all possible angles, in correct order, concatenated by space
        /// </summary>
        /// <returns></returns>
        public String PossibleAngles
        {
            // Each angle is quoted and localized, e.g. angles 0 and 1.5 become "0" "1.5" in the UI
            // culture's number format.
            get { return String.Join(" ", _CurrentConfiguration.PossibleAngles.Select(a => "\"" + Local.ToUIString(a) + "\"")); }
        }

        /// <summary>
        /// ModelValue from Accessory
        /// </summary>
        /// <returns></returns>
        public AccessoryType Type
        {
            get { return _AccessoryModel.Value; }
        }

        /// <summary>
        /// gets or sets whether array outline is highlighted with red
        /// </summary>
        /// <value>Accessory Selected - true, Accessory not Selected - false</value>
        /// <returns></returns>
        public bool ShowHoverEffect
        {
            get { return _showHoverEffect; }
            set
            {
                if (_showHoverEffect == value)
                    return;

                _showHoverEffect = value;
                OnPropertyChanged(nameof(this.ShowHoverEffect));
            }
        }
        #endregion

        #region Constructors and Events
        public AccessoryViewModel(LAC lac, int boxNumber, AccessoryModel model)
            : this(lac, boxNumber, model, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lac">_LAC</param>
        /// <param name="boxNumber">_BoxNumber</param>
        /// <param name="model">_AccessoryModel</param>
        /// <param name="accessoryTypes">AccessoryTypes</param>
        public AccessoryViewModel(LAC lac, int boxNumber, AccessoryModel model, List<AccessoryType> accessoryTypes)
        {
            _LAC = lac;
            _BoxNumber = boxNumber;
            // A null model is replaced by a new instance, so _AccessoryModel is never null after
            // construction.
            _AccessoryModel = model ?? new AccessoryModel();

            this.Accessory = new LACUtilities.ItemCollection<AccessoryType>(new ValueType<AccessoryModel, AccessoryType>(_AccessoryModel, a => a.Value));
            this.Angle = new FloatVM( new ValueType<AccessoryModel, float>(_AccessoryModel, a => a.AngleValue));
            // Runs after Accessory and Angle exist, since it sets options and angle through both.
            this.SetAccessories(accessoryTypes, _AccessoryModel.Value, _AccessoryModel.AngleValue);

            // Text changes on the angle are relayed as AccessoryAngle because the bound display
            // string is derived from Angle.Text.
            this.Angle.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(this.Angle.Text))
                {
                    OnPropertyChanged("AccessoryAngle");
                }
            };

            this.Accessory.ValueChanged += (o, e) =>
            {
                // A new type invalidates the old angle, so the default of the new configuration is
                // applied before bindings refresh and listeners are told.
                this.SetAngleToDefault();
                this.RefreshBinding();
                AccessoryChangedEvent?.Invoke(_BoxNumber, this.Accessory.ModelValue, this.Accessory.Value);
            };
        }

        public event Action<int, AccessoryType, String> AccessoryChangedEvent;
        #endregion

        #region Methods
        /// <summary>
        /// Sets the current Accessory, and its _AccessoryModel.
        /// The FrameAngleString event is removed to prevent cross-firing; Refreshes the bindings afterwards.
        /// </summary>
        /// <param name="accessoryTypes">new value to set AccessoryTypes to</param>
        /// <param name="defaultAccessory">new value to set Accessory.ModelValue to</param>
        /// <param name="angle">new value to set Angle to</param>
        public void SetAccessory(List<AccessoryType> accessoryTypes, AccessoryType? defaultAccessory = null, float? angle = null)
        {
            // Always unsubscribed first; it is subscribed again only when the new configuration is
            // frame-mapped, so the handler is never attached twice or left on a non-mapped
            // accessory.
            _LAC.ArrayVM.FrameAngleString.ValueChanged -= SyncFrameAngle;

            if (defaultAccessory != null)
            {
                // An explicit angle restores a saved state; without one, the accessory is reset
                // only if the type or option list actually differs, so an unchanged accessory
                // keeps its current angle.
                if (angle != null)
                {
                    this.SetAccessories(accessoryTypes, (AccessoryType)defaultAccessory, (float)angle);
                }
                else if (_AccessoryModel.Value != defaultAccessory || this.AreDifferentAccessories(accessoryTypes))
                {
                    this.ClearAccessory();
                    this.SetAccessoryType(accessoryTypes, (AccessoryType)defaultAccessory);
                    this.SetAngleToDefault();
                }

                if (this.IsMappedToBottomFrame)
                {
                    _LAC.ArrayVM.FrameAngleString.ValueChanged+= SyncFrameAngle;
                }
            }
            else
            {
                // No default type given: options are cleared and the angle returns to the default.
                this.Refresh();
            }

            this.RefreshBinding();
        }

        /// <summary>
        /// Sets the Accessory's angle in _CurrentConfiguration.PossibleAngles
        /// </summary>
        /// <param name="angle">the Accessory angle to set</param>
        /// <returns>true if able to set the angle, false if not</returns>
        public bool SetAccessoryAngle(float angle)
        {
            // Only angles that are exactly in PossibleAngles are accepted; float equality means a
            // value like 2.4999 fails.
            bool retVal = (_CurrentConfiguration.PossibleAngles.Contains(angle)) ? true : false;

            if (retVal)
                SetAngleAndRaiseChange(angle);

            return retVal;
        }

        /// <summary>
        /// Sets the current Accessory's angle to be the next angle in _CurrentConfiguration.PossibleAngles
        /// </summary>
        public void SetNextAngle()
        {
            movePin(+1);
        }

        /// <summary>
        /// Sets the current Accessory's angle to be the previous angle in _CurrentConfiguration.PossibleAngles
        /// </summary>
        public void SetPreviousAngle()
        {
            movePin(-1);
        }

        public void Refresh()
        {
            this.ClearAccessory();
            this.SetAngleToDefault();
        }
        #endregion

        #region Computation
        /// <summary>
        /// Syncronizes the Accessory's angle to LAC.ArrayVM.FrameAngleString
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void SyncFrameAngle(object o, EventArgs e)
        {
            // Frame text that does not parse as a float is ignored and the angle left unchanged.
            if (IsMappedToBottomFrame && _LAC.ArrayVM.FrameAngleString.Text != Angle.Text)
            {
                float newAngle;
                if (float.TryParse(_LAC.ArrayVM.FrameAngleString.Text, out newAngle))
                {
                    SetAngle(newAngle);
                }
            }
        }

        /// <summary>
        /// Sets the current Accessory, and its _AccessoryModel; falls back to the default angle if the type can't be set.
        /// </summary>
        /// <param name="accessoryTypes">new value to set AccessoryTypes to</param>
        /// <param name="accessoryType">new value to set Accessory.ModelValue to</param>
        /// <param name="angle">new value to set Angle to</param>
        private void SetAccessories(List<AccessoryType> accessoryTypes, AccessoryType accessoryType, float angle)
        {
            // If the type is rejected the accessory has been cleared, so the saved angle is not
            // applied and the default is used instead.
            if (this.SetAccessoryType(accessoryTypes, accessoryType))
            {
                this.SetAngle(angle);
            }
            else
            {
                this.SetAngleToDefault();
            }
        }

        /// <summary>
        /// True if all accessoryTypes have a configuration and defaultAccessory is contained in those types, false if not
        /// </summary>
        /// <param name="accessoryTypes">AccessoryTypes to check</param>
        /// <param name="defaultAccessory">AccessoryType that must be contained in accessoryTypes</param>
        /// <returns></returns>
        private bool CheckIsEnabled(List<AccessoryType> accessoryTypes, AccessoryType defaultAccessory)
        {
            bool retVal = false;
            
            // Null or empty lists, any type without a configuration, or a default not in the list
            // all yield false.
            if (accessoryTypes != null && accessoryTypes.Count > 0)
            {
                if (accessoryTypes.All(a => Data.AccessoryConfigurationCollection.Instance[a] != null))
                {
                    retVal = accessoryTypes.Contains(defaultAccessory);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Moves the Accessory within its PossibleAngles by numIter
        /// </summary>
        /// <param name="numIter">number of possibleAngles to skip using Accessory's current value</param>
        /// <returns>the angle change if able to move, 0 if not</returns>
        private float movePin(int numIter)
        {
            float retVal = 0;
            List<float> possibleAngles = _CurrentConfiguration.PossibleAngles;
            // IndexOf uses exact float equality; a current angle not in the list (index -1) means
            // no move.
            int currentAngleIndex = possibleAngles.IndexOf(this.AccessoryangleValue);

            if (currentAngleIndex >= 0)
            {
                currentAngleIndex += numIter;
                // Stepping past either end is a no-op, e.g. index 0 moved by -1 stays and returns
                // 0.
                if (MathHelper.InRangeExcludingMax(0, currentAngleIndex, possibleAngles.Count))
                {
                    //get new value
                    float newAngle = possibleAngles[currentAngleIndex];

                    //return angle change
                    retVal = newAngle - this.AccessoryangleValue;

                    this.SetAngleAndRaiseChange(newAngle);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Sets the Accessory's options and type if they are valid, clears the Accessory otherwise.
        /// </summary>
        /// <param name="accessoryTypes">new value to set AccessoryTypes to</param>
        /// <param name="defaultAccessory">new value to set Accessory.ModelValue to</param>
        /// <returns>true if able to set, false if not</returns>
        private bool SetAccessoryType(List<AccessoryType> accessoryTypes, AccessoryType defaultAccessory)
        {
            bool retVal = this.CheckIsEnabled(accessoryTypes, defaultAccessory);

            if (retVal)
            {
                this.Accessory.SetOptions(accessoryTypes, defaultAccessory);
                _AccessoryModel.IsEnabled = true;
            }
            else
            {
                this.ClearAccessory();
            }

            return retVal;
        }

        /// <summary>
        /// Clears the Accessory options and refreshes _AccessoryModel
        /// </summary>
        private void ClearAccessory()
        {
            this.Accessory.Clear();
            _AccessoryModel.Refresh();
        }

        public void SetAngle(float angle)
        {
            // Rounded to two decimals, so 1.236 becomes 1.24.
            this.Angle.Value = (Single)Math.Round(angle, 2);
            this.Angle.ConstructText(null);
            RefreshBinding();
        }

        private void SetAngleAndRaiseChange(float angle)
        {
            this.SetAngle(angle);

            // Unlike SetAngle, this also notifies the array so dependent values are recalculated.
            _LAC.AccessoryAngle_Change();
        }

        private void SetAngleToDefault()
        {
            this.SetAngle(_CurrentConfiguration.DefaultAngle);
        }

        /// <summary>
        /// Refreshes all the usual bindings to this instance
        /// </summary>
        public void RefreshBinding()
        {
            OnPropertyChanged("HaveVariableAngle");
            OnPropertyChanged("IsEnabled");

            OnPropertyChanged("AccessoryAngle");
            OnPropertyChanged("AccessoryTypeDisplay");
            OnPropertyChanged("AccessoryNameDisplay");

            OnPropertyChanged("PinNumberDisplay");

            OnPropertyChanged("IsMappedToBottomFrame");

            this.Accessory.Refresh();
        }

        /// <summary>
        /// Returns whether the accessory argument has different AccessoryTypes than this.
        /// </summary>
        /// <param name="accessoryTypes">enumerable of AccessoryTypes to check</param>
        /// <returns></returns>
        private bool AreDifferentAccessories(List<AccessoryType> accessoryTypes)
        {
            bool retVal = true;

            // Either list being null, or differing counts, counts as different.
            if (this.AccessoryOptions != null && accessoryTypes != null)
            {
                if ((this.AccessoryOptions.Count == accessoryTypes.Count))
                {
                    // Same count and every current option contained in the new list counts as the
                    // same set.
                    retVal = !this.AccessoryOptions.All(accessoryTypes.Contains);
                }
            }
            return retVal;
        }

        #endregion

    }
}
