using System;
using System.ComponentModel;
using LACModel;
using LACUtilities;
using ELRITRA.ViewModel;

namespace ELRITRA
{
    /// <summary>
    /// One row of the cabinet list: the cabinet in slot Index of the array, shown as Number
    /// (counted from 1 within its container, GroupIndex). It reads and writes the slot's speaker
    /// model and view model, and relays their changes under its own property names.
    /// </summary>
    public class CabinetVM : BaseVM, IDisposable
    {
        /// <summary>
        /// Colours of the EQ groups, in group order (repeating after eight groups).
        /// </summary>
        private static readonly System.Drawing.Color[] GroupColors =
        {
            System.Drawing.Color.FromArgb(0, 0, 255), System.Drawing.Color.FromArgb(255, 0, 0),
            System.Drawing.Color.FromArgb(0, 160, 0), System.Drawing.Color.FromArgb(200, 160, 0),
            System.Drawing.Color.FromArgb(255, 0, 255), System.Drawing.Color.FromArgb(0, 160, 160),
            System.Drawing.Color.FromArgb(255, 128, 0), System.Drawing.Color.FromArgb(0, 96, 0),
        };

        private readonly LAC _lac;
        private SpeakerVM _speaker;
        private bool _groupSelected, _showHoverEffect, _showHoverEffectOnFrame, _gainVisibility = true, _isFirstInGroup = true;
        private int _listBoxIndex;

        public CabinetVM(LAC lac, int number, int groupIndex, int index)
        {
            _lac = lac;
            Number = number + 1;
            GroupIndex = groupIndex;
            Attach(index);
        }

        /// <summary>
        /// Slot of the cabinet in the array, its number in the list, and its container (0 when
        /// the array has no containers).
        /// </summary>
        public int Index { get; private set; }
        public int Number { get; private set; }
        public int GroupIndex { get; }
        public int GSGroupIndex { get { return GroupIndex; } }

        public bool IsDisposed { get; private set; }

        private SpeakerModel Model { get { return _lac.ArrayMdl.Speakers[Index]; } }

        public BaseSelectionVM BoxType { get { return _speaker.BoxType; } }

        /// <summary>
        /// Index of the cabinet's type in its type list; setting it selects that type.
        /// </summary>
        public int BoxIndex
        {
            get { return BoxType.Index; }
            set { if (BoxType.Index == value) return; BoxType.Index = value; OnPropertyChanged("BoxIndex"); }
        }

        public string BoxName { get { return BoxType.Value; } }

        /// <summary>The splay angle's text (the angle box binds it two-way, so typing keeps the binding).</summary>
        public string BoxAngle
        {
            get { return _speaker.BoxAngleString.Text; }
            set { _speaker.BoxAngleString.Text = value; }
        }

        /// <summary>The actual sight angle of the cabinet, degrees.</summary>
        public double BoxActual { get { return _speaker.BoxActual; } }

        /// <summary>
        /// The angle as configured (the pin-position column of the report).
        /// </summary>
        public string BoxAngleConf { get { return _speaker.BoxAngleStringC.Text; } }

        public bool CannotHaveVariableAngle { get { return !_speaker.BoxAngleString.Enabled; } }

        public AccessoryViewModel AccessoryVM { get { return _speaker.AccessoryVM; } }

        public string AccessoryAngle { get { return AccessoryVM.Angle.Text; } }

        /// <summary>
        /// Gain of the cabinet in dB (0 or below); the model keeps it as an attenuation.
        /// </summary>
        public float BoxGain
        {
            get { return -Model.Att; }
            set { if (BoxGain == value) return; Model.Att = -value; OnPropertyChanged("BoxGain"); }
        }

        public ScrollableFloatVM GroundSubDelay { get { return _speaker.GroundSubDelay; } }
        public ScrollableFloatVM FlownSubDelay { get { return _speaker.FlownSubDelay; } }

        /// <summary>
        /// The cabinet belongs to a ground stack of subwoofer enclosures.
        /// </summary>
        public bool IsGroundSub { get { return _lac.ArrayMdl.ClusterType == ClusterType.GSoE; } }

        public bool ShowFlownSubDelay { get { return _lac.ArrayMdl.IsFlown && Model.IsSub; } }

        /// <summary>
        /// Full-range cabinets have an EQ (DSP) of their own.
        /// </summary>
        public bool ShowDSPButton { get { return Model.IsSpeaker; } }

        /// <summary>
        /// All five EQ filters of the cabinet are at their factory settings.
        /// </summary>
        public bool IsDefalutFilterValues
        {
            get
            {
                for (int j = 0; j < 5; j++)
                {
                    var def = new filter();
                    FilterUtility.ResetToDefault(j, ref def, _lac.MappingMdl.ProductType == ProductType.OLD);
                    var flt = _lac.Flts[Index, j];
                    if (flt.enable != def.enable || flt.gain != def.gain || flt.q != def.q || flt.freq != def.freq)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// The EQ group the cabinet is in, or -1, and the group's colour (Empty without a group).
        /// </summary>
        public int EqGroupIndex { get { return _lac.GetGroupIndex(Index); } }

        public System.Drawing.Color EqColor
        {
            get { return EqGroupIndex < 0 ? System.Drawing.Color.Empty : GroupColors[EqGroupIndex % GroupColors.Length]; }
        }

        public int ListBoxIndex
        {
            get { return _listBoxIndex; }
            set { if (_listBoxIndex == value) return; _listBoxIndex = value; OnPropertyChanged("ListBoxIndex"); }
        }

        public bool IsFirstInGroup
        {
            get { return _isFirstInGroup; }
            set { if (_isFirstInGroup == value) return; _isFirstInGroup = value; OnPropertyChanged("IsFirstInGroup"); }
        }

        public bool GroupSelected
        {
            get { return _groupSelected; }
            set { if (_groupSelected == value) return; _groupSelected = value; OnPropertyChanged("GroupSelected"); }
        }

        public bool ShowHoverEffect
        {
            get { return _showHoverEffect; }
            set { if (_showHoverEffect == value) return; _showHoverEffect = value; OnPropertyChanged("ShowHoverEffect"); }
        }

        /// <summary>The hover mark on the cabinet's frame; the mapping panel clears it with the list's hover marks.</summary>
        public bool ShowHoverEffectOnFrame
        {
            get { return _showHoverEffectOnFrame; }
            set { if (_showHoverEffectOnFrame == value) return; _showHoverEffectOnFrame = value; OnPropertyChanged("ShowHoverEffectOnFrame"); }
        }

        public bool GainVisibility
        {
            get { return _gainVisibility; }
            set { if (_gainVisibility == value) return; _gainVisibility = value; OnPropertyChanged("GainVisibility"); }
        }

        /// <summary>
        /// Moves the cabinet one place down the list (after the one before it was removed): it
        /// takes the previous slot and number.
        /// </summary>
        public void DownStackTheCabinet()
        {
            Detach();
            Number--;
            Attach(Index - 1);
            RaiseAllProperties();
        }

        public void Dispose()
        {
            if (IsDisposed) return;
            Detach();
            IsDisposed = true;
        }

        private void Attach(int index)
        {
            Index = index;
            _speaker = _lac.ArrayVM.Speakers[index];
            _speaker.BoxType.PropertyChanged += BoxType_PropertyChanged;
            _speaker.BoxAngleString.PropertyChanged += BoxAngle_PropertyChanged;
        }

        private void Detach()
        {
            _speaker.BoxType.PropertyChanged -= BoxType_PropertyChanged;
            _speaker.BoxAngleString.PropertyChanged -= BoxAngle_PropertyChanged;
        }

        private void BoxType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Index")
            {
                _speaker.RefreshFlownSubDelay();
                OnPropertyChanged("BoxIndex");
                OnPropertyChanged("BoxName");
                OnPropertyChanged("ShowDSPButton");
                OnPropertyChanged("ShowFlownSubDelay");
            }
        }

        private void BoxAngle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Text")
                OnPropertyChanged("BoxAngle");
            else if (e.PropertyName == "Enabled")
                OnPropertyChanged("CannotHaveVariableAngle");
        }
    }
}
