/*
 * View model that exposes an ArrayModel and OptionsModel for binding. The constructor builds one
 * SpeakerVM per slot up to ArrayModel.MaxBoxes and wires each slot's box-type and subs combo index
 * changes to handlers on the given LAC. It then listens to model and options changes and re-raises
 * notifications for derived values: angle text, box count string, stack type and unit-scaled top
 * coordinates. Raising BoxesChanged, or an EqColor change on a cabinet, renumbers CabinetList by
 * equalisation group and then raises CabinetListChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using LACModel;
using LACUtilities;
using System.Windows.Controls;

namespace ELRITRA
{
    public class ArrayVM : BaseVM
    {
        internal ArrayModel Model;
        internal OptionsModel _options;

        public float _arrayMinX => Model._arrayMinX;
        public float _arrayMinY => Model._arrayMinY;

        /* Object Containers */
        public ObservableCollection<CabinetVM> CabinetList { get; } = new ObservableCollection<CabinetVM>();

        /* Strings */
        public string BoxNumString
        {
            get => Model.NumBoxes.ToString();
        }
        private string frameAngleStringModel = string.Empty;
        private TextVM frameAngleString;
        private ScrollableInteger sbSA1 = new ScrollableInteger();

        /// <summary>
        /// Both coordinates are recomputed from the model on each read; the options listener in the
        /// constructor re-raises them when UnitsCF changes, because the scale factor alone can
        /// change their values.
        /// </summary>
        public float ArrayTopX => (Model.HorDistTop * _options.UnitsCF);
        public float ArrayTopY => (Model.VerDistTop * _options.UnitsCF);

        public TextVM FrameAngleString
        {
            get => frameAngleString;
            private set
            {
                if (Equals(frameAngleString, value))
                {
                    return;
                }
                frameAngleString = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Private backing text for the angle; the TextVM built in the constructor reads and writes
        /// it through an expression, so it must keep this name and stay a property.
        /// </summary>
        private string FrameAngleStringModel
        {
            get => frameAngleStringModel;
            set
            {
                if (string.Equals(frameAngleStringModel, value, StringComparison.Ordinal))
                {
                    return;
                }
                frameAngleStringModel = value;
                OnPropertyChanged();
            }
        }

        public ScrollableInteger SbSA1
        {
            get => sbSA1;
            set
            {
                if (Equals(sbSA1, value))
                {
                    return;
                }
                sbSA1 = value;
                OnPropertyChanged();
            }
        }

        /* Speakers */
        private SpeakerVM[] speakers;
        public SpeakerVM[] Speakers
        {
            get => speakers;
            private set
            {
                if (Equals(speakers, value))
                {
                    return;
                }
                speakers = value;
                OnPropertyChanged();
            }
        }

        /* Stack Type */


        public ClusterType StackType
        {
            get => Model.ClusterType;
            set
            {
                // The getter reads Model, so setting the current type changes nothing and raises
                // no notification.
                if (StackType == value)
                {
                    return;
                }
                Model.ClusterType = value;
                OnPropertyChanged();
            }
        }

        /* Constructor */
        public ArrayVM(ArrayModel model, OptionsModel options, LAC lac)
        {
            this.Model = model;
            this._options = options;

            // The array always holds MaxBoxes slots, whatever NumBoxes is; Model.Speakers is read
            // at every index below MaxBoxes.
            Speakers = new SpeakerVM[ArrayModel.MaxBoxes];

            for (int i = 0; i < ArrayModel.MaxBoxes; i++)
            {
                Speakers[i] = new SpeakerVM(Model.Speakers[i], lac, i, null);
                Speakers[i].BoxType.IndexChanged += lac.BoxA_SelectedIndexChanged;
                Speakers[i].cbSubsArr.IndexChanged += lac.SubsArr_SelectedIndexChanged;
            }

            // Value is set before FrameAngleString is assigned, so bindings first see the
            // formatted angle.
            var angleString = new TextVM(new ValueType<ArrayVM, string>(this, x => x.FrameAngleStringModel));
            angleString.Value = FormatAngleString();
            FrameAngleString = angleString;

            // Subscribed only after speakers and the angle text exist, because the handler reads
            // CabinetList and StackType.
            this.BoxesChanged += ArrayVM_BoxesChanged;

            Model.PropertyChanged += (o, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(ArrayModel.Angle):
                        FrameAngleString.Value = FormatAngleString();
                        break;
                    case nameof(ArrayModel.NumBoxes):
                        OnPropertyChanged("BoxNumString");
                        break;
                    case nameof(ArrayModel.ClusterType):
                        // The stack type also changes through Model directly (as SetArrayType
                        // does), so this forwards it to the view.
                        OnPropertyChanged("StackType");
                        break;
                }
            };

            _options.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "UnitsCF")
                {
                    OnPropertyChanged("ArrayTopX");
                    OnPropertyChanged("ArrayTopY");
                }
            };

        }

        public void Refresh(LAC lac)
        {

            for (int j = 0; j < ArrayModel.MaxBoxes; j++) //refreshes speaker array and combos
            {
                //Type
                if (Speakers[j]._model.Type == BoxTypes.None)
                {
                    // An empty slot clears the combo selection instead of offering options.
                    Speakers[j].BoxType.Index = -1;
                }
                else
                {
                    // The combo's options are replaced with just the slot's one type name, and
                    // index 0 selects it.
                    string boxType = LAC.GetStrType(Speakers[j]._model.Type);
                    Speakers[j].BoxType.SetOptions(new string[] { boxType });
                    Speakers[j].BoxType.SetIndex(0);
                }

                //Subs

                Speakers[j].cbSubsArr.Index = -1;

            }

            // Only the first NumBoxes speakers get their delay zeroed and slider refreshed; unused
            // slots keep their values.
            foreach (SpeakerVM speaker in Speakers.Take(Model.NumBoxes))
            {
                speaker.FlownSubDelay.Value = 0.0f;
                speaker.BoxType.OnPropertyChanged("Index"); //refreshes box slider
            }
        }

        //SA1
        public string FormatAngleString()
        {
            // The "0.#" format keeps at most one decimal and drops a trailing zero, e.g. 12.34
            // gives "12.3" and 5 gives "5".
            return Model.Angle.ToString("0.#");
        }

        public void Cabinet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Senders that are not CabinetVM are ignored.
            CabinetVM cabinet = sender as CabinetVM;
            if (cabinet == null)
                return;
            switch (e.PropertyName)
            {
                case nameof(CabinetVM.EqColor):
                    // A colour change re-runs the group renumbering as if boxes had changed.
                    ArrayVM_BoxesChanged(this, new EventArgs());
                    break;
            }
        }

        private void ArrayVM_BoxesChanged(object sender, EventArgs e)
        {
            // Point stacks skip renumbering, and CabinetListChanged is not raised for them.
            if (StackType == ClusterType.Point)
                return;

            int boxIndex = -1;
            int prevEqGroupIndex = -1;

            // Each run of consecutive cabinets with the same EqGroupIndex gets one ListBoxIndex;
            // groups 2,2,5,2 give 0,0,1,2. A first cabinet with group -1 matches the starting
            // value and gets -1.
            foreach (var cabinet in CabinetList)
            {
                if (cabinet.EqGroupIndex != prevEqGroupIndex)
                {
                    boxIndex++;
                }
                cabinet.ListBoxIndex = boxIndex;

                prevEqGroupIndex = cabinet.EqGroupIndex;
            }

            CabinetListChanged?.Invoke(this, e);
        }

        public event EventHandler CabinetListChanged;
        public event EventHandler BoxesChanged;

        public void TriggerBoxesChanged()
        {
            // Public way to run the renumbering, via the handler subscribed in the constructor.
            BoxesChanged?.Invoke(this, new EventArgs());
        }

        #region LoadOldFileOverride
        public void SetArrayType(ClusterType clusterType, LAC lac)
        {
            // The dirty flag is saved, cleared during the change and restored afterwards, so this
            // type change leaves the flag as it was before.
            var dirty = lac.IsDirty();
            lac.MarkDirty(false);
            Model.ClusterType = clusterType;
            LAC.SelectedArrayTypeChanged(lac, clusterType);
            lac.MarkDirty(dirty);
        }
        #endregion
    }
}
