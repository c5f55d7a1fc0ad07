using System;
using System.Collections.Generic;
using System.Linq;
using LACUtilities;

namespace LACModel
{
    /// <summary>
    /// Which list GetAllowableDescendants fills: Desc, the types allowed after a box; DescEx,
    /// the narrower list when only some of them may follow (preferred over Desc); Ref, the types
    /// allowed for the last box of the array.
    /// </summary>
    public enum BoxReference
    {
        Ref,
        Desc,
        DescEx,
    }

    /// <summary>
    /// The array: its 144 cabinet slots (NumBoxes of them in use), its kind, its position (top
    /// and bottom of the array in metres from the venue origin), its angle, and its extent.
    /// A flown array is walked from index 0 (the top box) down; a stack is walked from its bottom
    /// box (NumBoxes - 1) up, so TraverseOneBox is +1 or -1. The Speakers instances are created
    /// once and kept, so view models and files fill the same objects.
    /// </summary>
    public class ArrayModel : BaseVM
    {
        public const ClusterType DEFAULT_CLUSTERTYPE = ClusterType.Flown;
        public const int MaxBoxes = 144;

        private ClusterType _clusterType;
        private int _numBoxes;
        private float _angle;
        private float _horDistTop, _verDistTop, _horDistBot, _verDistBot;

        public ArrayModel(ClusterType clusterType)
        {
            _clusterType = clusterType;
            for (int i = 0; i < MaxBoxes; i++)
                Speakers[i] = new SpeakerModel();
        }

        public SpeakerModel[] Speakers { get; } = new SpeakerModel[MaxBoxes];

        /// <summary>
        /// Raised when the array's make-up (kind or number of boxes) changes, so the frame
        /// drawings and texts that depend on it are rebuilt.
        /// </summary>
        public event EventHandler ArrayFrameChanged;

        public ClusterType ClusterType
        {
            get { return _clusterType; }
            set
            {
                if (_clusterType == value) return;
                _clusterType = value;
                OnPropertyChanged("ClusterType");
                ArrayFrameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int NumBoxes
        {
            get { return _numBoxes; }
            set
            {
                if (_numBoxes == value) return;
                _numBoxes = value;
                OnPropertyChanged("NumBoxes");
                ArrayFrameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Tilt of the array in degrees (positive down).
        /// </summary>
        public float Angle
        {
            get { return _angle; }
            set { if (_angle == value) return; _angle = value; OnPropertyChanged("Angle"); }
        }

        public double RadAngle()
        {
            return _angle * Math.PI / 180.0;
        }

        /// <summary>
        /// Position of the top of the array and of the bottom of its last box, in metres
        /// (horizontal from the venue origin, vertical above the floor).
        /// </summary>
        public float HorDistTop
        {
            get { return _horDistTop; }
            set { if (_horDistTop == value) return; _horDistTop = value; OnPropertyChanged("HorDistTop"); }
        }

        public float VerDistTop
        {
            get { return _verDistTop; }
            set { if (_verDistTop == value) return; _verDistTop = value; OnPropertyChanged("VerDistTop"); }
        }

        public float HorDistBot
        {
            get { return _horDistBot; }
            set { if (_horDistBot == value) return; _horDistBot = value; OnPropertyChanged("HorDistBot"); }
        }

        public float VerDistBot
        {
            get { return _verDistBot; }
            set { if (_verDistBot == value) return; _verDistBot = value; OnPropertyChanged("VerDistBot"); }
        }

        /// <summary>
        /// Extent of the array drawing (boxes and frames), relative to the top of the array;
        /// ConfigModel computes it.
        /// </summary>
        public float _arrayMinX, _arrayMinY, _arrayMaxX, _arrayMaxY;

        /// <summary>
        /// Boxes of a ground stack of enclosures lie on their side.
        /// </summary>
        public bool HorizontalGSoEBoxes;

        /// <summary>
        /// Whether a tilting stack turns about its right (front) leg; set from the angle's sign.
        /// </summary>
        public bool PivotPointRight;

        /// <summary>
        /// The point the array turns about when its angle changes: its top.
        /// </summary>
        public float PivotPointX { get { return _horDistTop; } }
        public float PivotPointY { get { return _verDistTop; } }

        /// <summary>
        /// Offset from the top of the array to the bottom of the last box.
        /// </summary>
        public float LastSpkX { get { return NumBoxes > 0 ? LastBox.XBotOfBox : 0; } }
        public float LastSpkY { get { return NumBoxes > 0 ? LastBox.YBotOfBox : 0; } }

        /// <summary>
        /// Hung from above: flown arrays, compact clusters and flown subs. Everything else stands
        /// on the floor.
        /// </summary>
        public bool IsFlown
        {
            get
            {
                return _clusterType == ClusterType.Flown || _clusterType == ClusterType.FlownSubs || _clusterType == ClusterType.Compact
                    || _clusterType == ClusterType.Flown_Pod || _clusterType == ClusterType.FlownHoriz;
            }
        }

        public bool IsGroundStacked
        {
            get { return _clusterType == ClusterType.GroundStack; }
        }

        /// <summary>
        /// Step from one box to the next in walking order: +1 when flown, -1 for a stack.
        /// </summary>
        public int TraverseOneBox { get { return IsFlown ? 1 : -1; } }

        /// <summary>
        /// The first box in walking order (the top box when flown, the bottom box of a stack) and
        /// the one at the other end.
        /// </summary>
        public int IndexOfFirstBox { get { return IsFlown ? 0 : NumBoxes - 1; } }
        public int IndexOfBoxAtEnd { get { return IsFlown ? NumBoxes - 1 : 0; } }

        public SpeakerModel FirstBox { get { return Speakers[Math.Max(0, IndexOfFirstBox)]; } }
        public SpeakerModel BoxAtEnd { get { return Speakers[Math.Max(0, IndexOfBoxAtEnd)]; } }

        /// <summary>The first box in list order that is a speaker, or -1; the EQ window keeps the array-wide filters on it.</summary>
        public int IndexOfFirstSpeaker { get { return Array.FindIndex(Speakers, 0, NumBoxes, s => s.IsSpeaker); } }

        /// <summary>
        /// The box in slot 0 and the box in the last used slot, whatever the walking order.
        /// </summary>
        public SpeakerModel BoxZero { get { return Speakers[0]; } }
        public SpeakerModel LastBox { get { return Speakers[Math.Max(0, NumBoxes - 1)]; } }

        public bool IsWithinBoundary(int index)
        {
            return MathHelper.InRangeExcludingMax(0, index, NumBoxes);
        }

        /// <summary>
        /// True for the box at the end of the walk.
        /// </summary>
        public bool IsLastBox(int index)
        {
            return NumBoxes > 0 && index == IndexOfBoxAtEnd;
        }

        /// <summary>
        /// The array holds both subs and full-range boxes.
        /// </summary>
        public bool IsMixed
        {
            get { return UsedBoxes.Any(s => s.IsSub) && UsedBoxes.Any(s => s.IsSpeaker); }
        }

        public int NumB28s { get { return Count(BoxTypes.VTX_B28, BoxTypes.VTX_B28_C); } }
        public int NumB18s { get { return Count(BoxTypes.VTX_B18, BoxTypes.VTX_B18_C); } }
        public int NumB15s { get { return Count(BoxTypes.VTX_B15, BoxTypes.VTX_B15_Front, BoxTypes.VTX_B15_Rear, BoxTypes.VTX_B15G, BoxTypes.VTX_B15G_Front, BoxTypes.VTX_B15G_Rear); } }
        public int Num918Ss { get { return Count(BoxTypes.SRX918S, BoxTypes.SRX918S_Front, BoxTypes.SRX918S_Rear); } }
        public int Num928Ss { get { return Count(BoxTypes.SRX928S, BoxTypes.SRX928S_Front, BoxTypes.SRX928S_Rear); } }

        private IEnumerable<SpeakerModel> UsedBoxes { get { return Speakers.Take(NumBoxes); } }

        private int Count(params BoxTypes[] types)
        {
            return UsedBoxes.Count(s => types.Contains(s.Type));
        }

        /// <summary>
        /// The box's number in the master speaker list (VTX_V25_II 0 … SRX928S 20), which indexes
        /// the per-model tables; -1 for any other type.
        /// </summary>
        public int GetBoxModelNum(BoxTypes type)
        {
            return (type >= BoxTypes.VTX_V25_II && type <= BoxTypes.SRX928S) ? (int)type : -1;
        }

        /// <summary>
        /// Systems whose boxes take accessories (base plates, fly bars, wedges, brackets).
        /// </summary>
        public bool isEnabledForAccessory(SystemTypes systemType)
        {
            return systemType.IsOneOf(SystemTypes.VTX_A12, SystemTypes.A12EB2x, SystemTypes.A12_BL, SystemTypes.A12_FR_BL,
                SystemTypes.VTX_A8, SystemTypes.A8Control, SystemTypes.A8EB2x, SystemTypes.A6, SystemTypes.A6EB2x,
                SystemTypes.B28, SystemTypes.B18, SystemTypes.B15, SystemTypes.SRX906LA, SystemTypes.SRX910LA, SystemTypes.DualHF);
        }

        /// <summary>
        /// The types that may follow prevBoxType (in walking order) in the system: Desc, and Ref
        /// for the last box (the same list). A system's boxes follow its family order (subs above
        /// the full-range boxes, down-fills below), so a box may be followed by its own type or a
        /// later one. False when the system or the previous type is unknown.
        /// </summary>
        public bool GetAllowableDescendants(SystemTypes systemType, BoxTypes prevBoxType, ref Dictionary<BoxReference, List<BoxTypes>> boxTypes)
        {
            List<BoxTypes> family = MappingModel.GetSystemBoxes(systemType);
            int at = family.IndexOf(prevBoxType);
            if (at < 0)
                return false;
            boxTypes[BoxReference.Desc] = family.Skip(at).ToList();
            boxTypes[BoxReference.Ref] = family.Skip(at).ToList();
            return true;
        }

        /// <summary>
        /// Whether box boxIndex (heading a group of groupSize boxes) may take the type named
        /// newBoxTypeValue: the type must belong to the system and keep the family order with
        /// the boxes before and after the group in walking order. On refusal msgIfNotAllowed
        /// says why.
        /// </summary>
        public bool IsBoxChangeAllowed(SystemTypes systemType, int boxIndex, string newBoxTypeValue, int groupSize, ref string msgIfNotAllowed)
        {
            BoxTypes newType = MappingModel.GetBoxTypeFromDescription(newBoxTypeValue);
            List<BoxTypes> family = MappingModel.GetSystemBoxes(systemType);
            int at = family.IndexOf(newType);
            if (at < 0)
            {
                msgIfNotAllowed = newBoxTypeValue + " cannot be used in this system.";
                return false;
            }
            int before = boxIndex - TraverseOneBox;
            int after = boxIndex + TraverseOneBox * Math.Max(1, groupSize);
            if (IsWithinBoundary(before) && family.IndexOf(Speakers[before].Type) > at)
            {
                msgIfNotAllowed = newBoxTypeValue + " cannot be placed after " + MappingModel.GetDescription(Speakers[before].Type) + ".";
                return false;
            }
            if (IsWithinBoundary(after) && family.IndexOf(Speakers[after].Type) >= 0 && family.IndexOf(Speakers[after].Type) < at)
            {
                msgIfNotAllowed = MappingModel.GetDescription(Speakers[after].Type) + " cannot be placed after " + newBoxTypeValue + ".";
                return false;
            }
            return true;
        }
    }
}
