using System;
using System.ComponentModel;
using System.Drawing;
using LACUtilities;

namespace LACModel
{
    public enum PlaneTypeEnum { Audience, Architectural, Ceiling, Virtual }

    /// <summary>
    /// A point of the venue in metres whose changes are reported to its owner.
    /// </summary>
    public class VenuePoint
    {
        private readonly Action _changed;
        private float _x, _y;

        public VenuePoint(Action changed = null) { _changed = changed; }

        public float X { get { return _x; } set { if (_x == value) return; _x = value; _changed?.Invoke(); } }
        public float Y { get { return _y; } set { if (_y == value) return; _y = value; _changed?.Invoke(); } }

        public PointF Get() { return new PointF(_x, _y); }
        public void Set(PointF p) { Set(p.X, p.Y); }
        public void Set(float x, float y)
        {
            if (_x == x && _y == y) return;
            _x = x; _y = y;
            _changed?.Invoke();
        }
    }

    /// <summary>
    /// One venue plane: a segment from the front vertex P1F to the rear vertex P2F, in metres.
    /// </summary>
    public class VenuePlaneModel : BaseVM
    {
        // The colour is kept as ARGB so that the model loads without WPF; Color converts on demand.
        private int _argb = unchecked((int)0xFF00007F);
        private PlaneTypeEnum _planeType = PlaneTypeEnum.Audience;
        private bool _isHidden, _isStandingHt;

        public VenuePlaneModel()
        {
            P1F = new VenuePoint(() => OnPropertyChanged("P1F"));
            P2F = new VenuePoint(() => OnPropertyChanged("P2F"));
        }

        public VenuePoint P1F { get; }
        public VenuePoint P2F { get; }

        public PointF CenterPtF
        {
            get { return new PointF((P1F.X + P2F.X) / 2, (P1F.Y + P2F.Y) / 2); }
        }

        public int ColorArgb
        {
            get { return _argb; }
            set { if (_argb == value) return; _argb = value; OnPropertyChanged("Color"); }
        }

        public System.Windows.Media.Color Color
        {
            get { return System.Windows.Media.Color.FromArgb((byte)(_argb >> 24), (byte)(_argb >> 16), (byte)(_argb >> 8), (byte)_argb); }
            set { ColorArgb = (value.A << 24) | (value.R << 16) | (value.G << 8) | value.B; }
        }

        public PlaneTypeEnum PlaneType
        {
            get { return _planeType; }
            set { if (_planeType == value) return; _planeType = value; OnPropertyChanged("PlaneType"); }
        }
        public bool IsVirtual { get { return _planeType == PlaneTypeEnum.Virtual; } }
        public bool IsArchitectural { get { return _planeType == PlaneTypeEnum.Architectural || _planeType == PlaneTypeEnum.Ceiling; } }

        public bool IsHidden
        {
            get { return _isHidden; }
            set { if (_isHidden == value) return; _isHidden = value; OnPropertyChanged("IsHidden"); }
        }
        public bool IsStandingHt
        {
            get { return _isStandingHt; }
            set { if (_isStandingHt == value) return; _isStandingHt = value; OnPropertyChanged("IsStandingHt"); }
        }

        /// <summary>
        /// A plane is in use once it has a length.
        /// </summary>
        public bool IsUsed { get { return Length() > 0; } }

        public float Length() { return (float)Math.Sqrt(LengthX() * LengthX() + LengthY() * LengthY()); }
        public float LengthX() { return Math.Abs(P2F.X - P1F.X); }
        private float LengthY() { return P2F.Y - P1F.Y; }
        public double Angle() { return Math.Atan2(P2F.Y - P1F.Y, P2F.X - P1F.X); }
        public double Slope() { return (P2F.Y - P1F.Y) / (double)(P2F.X - P1F.X); }

        /// <summary>
        /// Coordinates 0 and 1 are the front vertex (x, y), 2 and 3 the rear vertex.
        /// </summary>
        public float CoordValFloor(int coordIndex)
        {
            switch (coordIndex)
            {
                case 0: return P1F.X;
                case 1: return P1F.Y;
                case 2: return P2F.X;
                default: return P2F.Y;
            }
        }
        public void SetCoordValFloor(int coordIndex, float value)
        {
            switch (coordIndex)
            {
                case 0: P1F.X = value; break;
                case 1: P1F.Y = value; break;
                case 2: P2F.X = value; break;
                default: P2F.Y = value; break;
            }
        }
    }

    /// <summary>
    /// A frequency-response probe: its position along its plane (relative to the plane's front
    /// vertex) and whether it is placed and shown.
    /// </summary>
    public class ProbeModel
    {
        public PointF pos;
        private int _plane = -1;
        public int plane
        {
            get { return _plane; }
            set { if (_plane == value) return; _plane = value; ProbeChanged?.Invoke(this, EventArgs.Empty); }
        }
        public bool enabled;
        public bool activated;
        private int _argb = unchecked((int)0xFF000000);
        public event EventHandler ProbeChanged;

        public System.Windows.Media.Color color
        {
            get { return System.Windows.Media.Color.FromArgb((byte)(_argb >> 24), (byte)(_argb >> 16), (byte)(_argb >> 8), (byte)_argb); }
            set { _argb = (value.A << 24) | (value.R << 16) | (value.G << 8) | value.B; }
        }

        public double PosDist() { return Math.Sqrt(pos.X * pos.X + pos.Y * pos.Y); }

        public void Clear()
        {
            pos = PointF.Empty;
            enabled = false;
            activated = false;
            _plane = -1;
            ProbeChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The venue: up to 24 planes (NumPlanes of them in use), the frequency-response probes
    /// (8 and the average at index 8) and the range-finder point.
    /// </summary>
    public class VenueModel : BaseVM
    {
        public const int MaxPlanes = 24;
        public const int NumProbes = 9;

        public VenueModel()
        {
            for (int i = 0; i < MaxPlanes; i++) VenuePlanes[i] = new VenuePlaneModel();
            for (int i = 0; i < NumProbes; i++) FreqProbes[i] = new ProbeModel();
            RangeFinderPt = new VenuePoint(() => OnPropertyChanged("RangeFinderPt"));
        }

        public VenuePlaneModel[] VenuePlanes { get; } = new VenuePlaneModel[MaxPlanes];
        public ProbeModel[] FreqProbes { get; } = new ProbeModel[NumProbes];
        public VenuePoint RangeFinderPt { get; }

        private int _numPlanes = 1;
        public int NumPlanes
        {
            get { return _numPlanes; }
            set { if (_numPlanes == value) return; _numPlanes = value; OnPropertyChanged("NumPlanes"); }
        }

        public bool IsDisplayCoordinates { get; set; } = true;
        public bool LockPlanes { get; set; }
        public bool ShowArray { get; set; } = true;
        public bool ShowProbeAvg { get; set; }

        public int ProbePlane(int probe) { return FreqProbes[probe].plane; }

        public void DisableProbes()
        {
            foreach (var probe in FreqProbes) probe.Clear();
        }

        /// <summary>
        /// The planes as they were when the last calculation started (CopyPlanes), so a
        /// calculation running in the background is not disturbed by edits made meanwhile.
        /// </summary>
        public VenuePlaneModel[] CalcPlanes { get; private set; } = new VenuePlaneModel[0];

        public void CopyPlanes()
        {
            var copies = new VenuePlaneModel[NumPlanes];
            for (int i = 0; i < NumPlanes; i++)
            {
                var src = VenuePlanes[i];
                var copy = new VenuePlaneModel { ColorArgb = src.ColorArgb, PlaneType = src.PlaneType, IsHidden = src.IsHidden, IsStandingHt = src.IsStandingHt };
                copy.P1F.Set(src.P1F.Get());
                copy.P2F.Set(src.P2F.Get());
                copies[i] = copy;
            }
            CalcPlanes = copies;
        }
    }
}
