/*
 * Presents one speaker of a LAC model to the UI: box angle, box type, accessory, sub delays, and
 * an actual-box value kept both as a rounded number and as display text. The float view models are
 * bound to SpeakerModel fields through ValueType selectors, so reading and writing them goes to
 * the model. Sub delays change either by typing (Leave) or by scrolling. The typed path checks the
 * 0–100 range and the scroll path clamps to it. Both write a new value only when it differs,
 * rebuild the text and call LAC.DataChanged. The constructor builds every child view model, and
 * the other members rely on them being non-null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using LACModel;
using LACUtilities;
using ELRITRA.ViewModel;
using System.Windows.Controls;

namespace ELRITRA
{
    public class SpeakerVM : BaseVM
    {
        /// <summary>
        /// Inclusive bounds for both sub delays, in ms as the Units suffix shows. Typed values
        /// outside them are rejected, and scrolled values are clamped to them.
        /// </summary>
        private readonly float MIN_SUB_DELAY = 0.0f;
        private readonly float MAX_SUB_DELAY = 100.0f;
        /// <summary>
        /// Amount one scroll step moves a delay by.
        /// </summary>
        private readonly float SUB_DELAY_SCROLL_STEPS = 1.0f;

        private LAC _LAC;
        internal SpeakerModel _model;

        private string _oldBoxAngleString;
        private FloatVM _boxAngleString;
        private FloatVM _boxAngleStringC;
        private bool _boxGainEnabled;
        private BaseSelectionVM _boxType;
        private ItemSelectionVM _cbSubsArr;
        /// <summary>
        /// Public fields rather than properties, so replacing one raises no change notification.
        /// Each is assigned once, in the constructor.
        /// </summary>
        public ScrollableFloatVM GroundSubDelay;
        public ScrollableFloatVM FlownSubDelay;
        private double _boxActual;
        /// <summary>
        /// Display text of BoxActual. Only SetBoxActual(double) writes it, so it always comes from
        /// the rounded number and never straight from the setter's input.
        /// </summary>
        private string _BoxActualString;
        private AccessoryViewModel _accessoryVM;

        public string OldBoxAngleString
        {
          get
          {
            return this._oldBoxAngleString;
          }
          set
          {
            if (string.Equals(this._oldBoxAngleString, value, StringComparison.Ordinal))
              return;
            this._oldBoxAngleString = value;
            this.OnPropertyChanged(nameof (OldBoxAngleString));
          }
        }

        public FloatVM BoxAngleString
        {
          get
          {
            return this._boxAngleString;
          }
          private set
          {
            if (object.Equals((object) this._boxAngleString, (object) value))
              return;
            this._boxAngleString = value;
            this.OnPropertyChanged(nameof (BoxAngleString));
          }
        }

        public FloatVM BoxAngleStringC
        {
          get
          {
            return this._boxAngleStringC;
          }
          set
          {
            if (object.Equals((object) this._boxAngleStringC, (object) value))
              return;
            this._boxAngleStringC = value;
            this.OnPropertyChanged(nameof (BoxAngleStringC));
          }
        }

        public bool BoxGainEnabled
        {
          get
          {
            return this._boxGainEnabled;
          }
          set
          {
            if (this._boxGainEnabled == value)
              return;
            this._boxGainEnabled = value;
            this.OnPropertyChanged(nameof (BoxGainEnabled));
          }
        }

        public BaseSelectionVM BoxType
        {
          get
          {
            return this._boxType;
          }
          private set
          {
            if (object.Equals((object) this._boxType, (object) value))
              return;
            this._boxType = value;
            this.OnPropertyChanged(nameof (BoxType));
          }
        }

        public ItemSelectionVM cbSubsArr
        {
          get
          {
            return this._cbSubsArr;
          }
          private set
          {
            if (object.Equals((object) this._cbSubsArr, (object) value))
              return;
            this._cbSubsArr = value;
            this.OnPropertyChanged(nameof (cbSubsArr));
          }
        }

        public double BoxActual
        {
          get
          {
            return this._boxActual;
          }
          private set
          {
            if (this._boxActual == value)
              return;
            this._boxActual = value;
            this.OnPropertyChanged(nameof (BoxActual));
          }
        }

        /// <summary>
        /// Text entered here is not stored as typed. It is parsed, rounded and reformatted by
        /// SetBoxActual, so the getter can return different text; for example, "3.456" leaves
        /// BoxActual at 3.46.
        /// </summary>
        public string BoxActualString
        {
          get
          {
            return this._BoxActualString;
          }
          set
          {
            if (string.Equals(this._BoxActualString, value, StringComparison.Ordinal))
              return;
            this.SetBoxActual(value);
            this.OnPropertyChanged(nameof (BoxActualString));
          }
        }

        public void SetBoxActual(double value)
        {
          // Rounding to two decimals before the comparison makes 1.234 and 1.2349 the same value,
          // 1.23, so the second call changes nothing.
          double num = Math.Round(value, 2);
          // The null check lets the first call run even when the value equals the default 0. The
          // constructor's "0" parses to 0, which matches BoxActual's default, but the text is
          // still null and so gets filled.
          if (this.BoxActual == num && this._BoxActualString != null)
            return;
          this.BoxActual = num;
          this._BoxActualString = num.GetNoNonSenseNumericValue("F02");
          this.OnPropertyChanged(nameof (BoxActualString));
          // Also raises a notification named after the method. Listeners may subscribe to
          // this name to see the new text.
          base.OnPropertyChanged("SetBoxActual");
        }

        /// <summary>
        /// Text that double.TryParse rejects, including null or empty text, sets the value to 0.
        /// </summary>
        public void SetBoxActual(string value)
        {
          double result = 0.0;
          if (double.TryParse(value, out result))
            this.SetBoxActual(result);
          else
            this.SetBoxActual(0.0);
        }

        public AccessoryViewModel AccessoryVM
        {
          get
          {
            return this._accessoryVM;
          }
          private set
          {
            if (object.Equals((object) this._accessoryVM, (object) value))
              return;
            this._accessoryVM = value;
            this.OnPropertyChanged(nameof (AccessoryVM));
          }
        }

        /// <summary>
        /// The handler is removed first so repeated calls do not stack subscriptions. It is added
        /// again only when the accessory ends up enabled. An enabled accessory that counts for
        /// calculation also resets the actual-box value to 0, unless this is the last speaker.
        /// </summary>
        public void SetAccessory(bool isLastSpeaker, Action<int, AccessoryType, string> accessoryChangedHandler, List<AccessoryType> accessoryTypes, AccessoryType? accessoryType = null, float? angle = null)
        {
          this.AccessoryVM.AccessoryChangedEvent -= accessoryChangedHandler;
          this.AccessoryVM.SetAccessory(accessoryTypes, accessoryType, angle);
          if (!this.AccessoryVM.IsEnabled)
            return;
          this.AccessoryVM.AccessoryChangedEvent += accessoryChangedHandler;
          if (!this.AccessoryVM.ConsiderForCalculation || isLastSpeaker)
            return;
          this.SetBoxActual(0.0);
        }

        /// <summary>
        /// Both angle view models read and write the same model field, AngDeg. boxNumber and
        /// accessoryTypes go only to the accessory view model. Setting BoxActualString last fills
        /// BoxActual and its text through SetBoxActual.
        /// </summary>
        public SpeakerVM(SpeakerModel model, LAC lac, int boxNumber, List<AccessoryType> accessoryTypes = null)
        {
            _LAC = lac;
            _model = model;
            BoxAngleString = new FloatVM(new ValueType<SpeakerModel, float>(model, x => x.AngDeg));
            BoxAngleStringC = new FloatVM(new ValueType<SpeakerModel, float>(model, x => x.AngDeg));
            BoxType = new BaseSelectionVM();
            AccessoryVM = new AccessoryViewModel(lac, boxNumber, model.Accessory, accessoryTypes);

            GroundSubDelay = new ScrollableFloatVM(new ValueType<SpeakerModel, float>(model, x => x.Del))
            {
                Units = " ms",
                Leave = GroundSubDelay_Leave,
                Scroll = GroundSubDelay_Scroll
            };

            FlownSubDelay = new ScrollableFloatVM(new ValueType<SpeakerModel, float>(model, x => x.FlownSubDelay))
            {
                Units = " ms",
                Leave = FlownSubDelay_Leave,
                Scroll = FlownSubDelay_Scroll
            };

            cbSubsArr = new ItemSelectionVM();
            BoxActualString = "0";
        }

        /// <summary>
        /// ignoreFirstN and setIndex pass through unchanged. This method only turns the box types
        /// into option strings via LAC.GetStrType, and it returns whatever BoxType reports.
        /// </summary>
        public bool SetOptionsAndIndexIfDifferent(int ignoreFirstN, int setIndex, params BoxTypes[] boxTypes)
        {
            var options = new List<string>();
            LAC.GetStrType(ref options, boxTypes);
            return BoxType.SetOptionsAndIndexIfDifferent(ignoreFirstN, setIndex, options.ToArray());
        }

        /// <summary>
        /// MemberwiseClone copies field values, so the copy shares the model, the LAC, the child
        /// view models and both delay view models with this instance. Changing any of them through
        /// the copy changes them here too.
        /// </summary>
        public SpeakerVM ShallowCopy()
        {
            return (SpeakerVM)MemberwiseClone();
        }

        #region Sub Delay

        public void RefreshGroundSubDelay()
        {
            // Called after every accepted change, so the shown text follows the stored value.
            GroundSubDelay.ConstructText("0.#");
        }

        public void RefreshFlownSubDelay()
        {
            FlownSubDelay.ConstructText("0.#");
        }

        /// <summary>
        /// Always returns true, whether or not the input was accepted. A rejected entry shows one
        /// error box and leaves the delay unchanged.
        /// </summary>
        private bool GroundSubDelay_Leave(IText source, string value)
        {
            float? delay = CalculateDelayValue(source, value);
            if (delay.HasValue)
            {
                UpdateGroundSubDelay(delay.Value);
            }

            return true;
        }

        private bool FlownSubDelay_Leave(IText source, string value)
        {
            float? delay = CalculateDelayValue(source, value);
            if (delay.HasValue)
            {
                UpdateFlownSubDelay(delay.Value);
            }


            return true;
        }

        /// <summary>
        /// Scrolling never shows an error, because the new value is clamped instead of checked. It
        /// is computed from the model's stored delay, not from the text in the box.
        /// </summary>
        private void FlownSubDelay_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            UpdateFlownSubDelay(CalculateDelayValue(_model.FlownSubDelay, e));
        }

        private void GroundSubDelay_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            UpdateGroundSubDelay(CalculateDelayValue(_model.Del, e));
        }

        /// <summary>
        /// Returns the parsed delay, or null after one error box when the source is null, parsing
        /// throws, or the value is outside 0–100. For example, "120 ms" is stripped to 120, which
        /// exceeds MAX_SUB_DELAY, so the message names 100 and the source's units and null is
        /// returned. The bounds are inclusive, so 0 and 100 pass.
        /// </summary>
        private float? CalculateDelayValue(IText source, string value)
        {
            float? delay = null;
            string errorMessage = string.Empty;
            try
            {
                if (source != null)
                {
                    delay = Local.parseUIFloat(value.NumberStringWithoutUnits());
                    if (delay > MAX_SUB_DELAY)
                    {
                        errorMessage = string.Format("Delay value cannot be greater than {0} {1}.", MAX_SUB_DELAY, source.Units);
                    }
                    else if (delay < MIN_SUB_DELAY)
                    {
                        errorMessage = "Delay value cannot be negative.";
                    }
                }
                else
                {
                    errorMessage = "Invalid Data.";
                }

            }
            catch
            {
                errorMessage = "Wrong input data.";
            }
            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                BaseMessageBox.Show(errorMessage, "ERROR", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Hand);
                delay = null;
            }

            return delay;
        }

        /// <summary>
        /// SmallDecrement adds one step, capped at MAX_SUB_DELAY, and SmallIncrement subtracts one,
        /// floored at MIN_SUB_DELAY. Every other scroll type returns the delay unchanged. For
        /// example, 99.5 with SmallDecrement gives 100.5, which is clamped to 100.
        /// </summary>
        private float CalculateDelayValue(float delay, System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.Type == System.Windows.Forms.ScrollEventType.SmallDecrement)
            {
                delay += SUB_DELAY_SCROLL_STEPS;
                if (delay > MAX_SUB_DELAY) delay = MAX_SUB_DELAY;
            }
            else if (e.Type == System.Windows.Forms.ScrollEventType.SmallIncrement)
            {
                delay -= SUB_DELAY_SCROLL_STEPS;
                if (delay < MIN_SUB_DELAY) delay = MIN_SUB_DELAY;
            }
            return delay;
        }

        /// <summary>
        /// An equal value skips the refresh and DataChanged, so a scroll that is clamped at a bound
        /// does nothing.
        /// </summary>
        private void UpdateFlownSubDelay(float delayValue)
        {
            if (delayValue != FlownSubDelay.Value)
            {
                FlownSubDelay.Value = delayValue;
                RefreshFlownSubDelay();
                _LAC.DataChanged();
            }
        }

        /// <summary>
        /// Works like the flown path, but also calls Switch2panelRoom before DataChanged.
        /// </summary>
        private void UpdateGroundSubDelay(float delayValue)
        {
            if (delayValue != GroundSubDelay.Value)
            {
                GroundSubDelay.Value = delayValue;
                RefreshGroundSubDelay();
                _LAC.Switch2panelRoom();
                _LAC.DataChanged();
            }
        }
        #endregion
    }
}
