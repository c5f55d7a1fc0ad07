using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using LACUtilities;

namespace LACModel
{
    /// <summary>
    /// One box's accessory as a project file keeps it.
    /// </summary>
    public class AccessoryIO
    {
        public float Angle;
        public AccessoryType Type;
        public bool IsEnabled;
    }

    /// <summary>
    /// The preset and amplification chosen for one cabinet type, as a project file keeps them.
    /// </summary>
    public class SpeakerSettings
    {
        public BoxTypes BoxType;
        public string Preset = "";
        public string AmplificationMode = "";
        public string AmplificationType = "";
        public bool IsSpeaker;
        public string CircuitMode = "";
    }

    /// <summary>
    /// The project file (.lac3). Before a save the application fills the fields and the model
    /// references (FileIOLogic.Setup and LAC.SaveProject); SaveProject writes them. OpenProject
    /// reads the same fields back in the same order, fills the referenced models and the shared
    /// arrays in place (the application keeps its instances), and leaves the remaining values in
    /// the fields for the application to apply. The file is binary: the version number first,
    /// then every value in one fixed order. A file of another version, or one that ends early or
    /// does not parse, is refused.
    /// </summary>
    public class FileIO
    {
        /// <summary>Version written first in every file; OpenProject reads no other.</summary>
        public const int FileVersion = 1;

        public FileIO(ClusterType clusterType)
        {
            ClusterType = clusterType;
        }

        /// <summary>The stream last opened for reading or writing.</summary>
        public FileStream fs;

        #region Models the file fills in place
        public ProjectModel ProjMdl;
        public VenueModel VenueMdl;
        public ArrayModel ArrayMdl;
        public MappingModel MappingMdl;
        public OptionsModel OptionsMdl;
        #endregion

        #region Shared with the application (filled in place when they are the same size)
        public int[] nIsoR = new int[3], nIsoG = new int[3], nIsoB = new int[3];
        public int[] nLineR = new int[4], nLineG = new int[4], nLineB = new int[4];
        public bool[] bEnableAllBtn = new bool[ArrayModel.MaxBoxes];
        public float[,] GainEQ = new float[0, 0];
        public Collection<Collection<int>> colGroups = new Collection<Collection<int>>();
        public BoxTypes[] dataContSubs = new BoxTypes[12];
        public filter[,] FltsArray;
        #endregion

        #region Array and mapping
        public int nLev, nR, nG, nB;
        /// <summary>The units were imperial when the file was saved.</summary>
        public bool Units;
        public Guid GroupId;
        public List<Guid> ArrayIds = new List<Guid>();

        public ClusterType ClusterType;
        public SystemTypes SystemType;
        public MappingModel.GraphType TempGraphType;
        public ProductType? ProductType;
        public int NumBoxes;
        /// <summary>Array angle, and each box's splay as pin index and degrees.</summary>
        public float SA;
        public int[] SAarr = new int[24];
        public float[] SAdeg = new float[24];
        public int NumFilters = 8;
        public bool HorizontalGSoEBoxes;
        public List<AccessoryIO> AccessoriesIO = new List<AccessoryIO>();
        public List<SpeakerSettings> SpeakerSettings = new List<SpeakerSettings>();
        #endregion

        #region Configuration
        public Rigging RiggingTop;
        public Rigging RigBot;
        public float CableW;
        public bool bRevTop;
        public int nExtBar, nFrontPoint, nRearPoint;
        public int nScale;
        public SuspensionMode SuspensionMode;
        public SuspensionPointType SuspensionPoint;
        public FrameOrientationType FrameOrientation;
        public PullBackOption PullBackOption;
        #endregion

        #region Ground subs on end
        public int nCont, nSubs;
        public float ContDist, CoverAngle;
        public bool bFreqAver;
        public int FrequencyIndex;
        #endregion

        #region Presets, colours and panels
        public int nSpeakerPreset, nSubPreset, nDspPreset, nSubDspPreset;
        public int panRoomR, panRoomG, panRoomB;
        public int ListPlaneR, ListPlaneG, ListPlaneB;
        public bool LockArray, ShowRays, RaysShadowing, chbRelChecked;
        public int SmoothingNumber;
        public bool bPrFileName, bPrDate;
        public int ZoomValue;
        public int[] FrequencyIsoIndex = new int[4];
        public float ZoomWinV, RwShV, RhShV, BoundingWidthV, BoundingHeightV;
        public float ZoomWinM, RwShM, RhShM, BoundingWidthM, BoundingHeightM;
        /// <summary>Pmax, then Pmin, of the SPL mapping.</summary>
        public List<float> MappingSteps = new List<float>();
        #endregion

        #region SPL over distance and flown subwoofers
        public SignalType SignalType;
        public int FreqRangeStart, FreqRangeStop;
        public Tuple<bool, int> SPLODFreq1 = new Tuple<bool, int>(false, 0);
        public Tuple<bool, int> SPLODFreq2 = new Tuple<bool, int>(false, 0);
        public bool ShowSPLODLegends;
        public string FlownSubwooferCalcMethod = "";
        public float FlownSubwooferCoverageAngle;
        public string FlownSubwooferCoverageDirection = "";
        public string FlownSubwooferFrequency = "";
        public List<float> FlownSubwooferDelays = new List<float>();
        public bool SubSpacingCtoC = true;
        #endregion

        #region Culture of the saving machine, SGF
        public string CultureInfo = "";
        public string CultureDateFormat = "";
        public string CultureDecimalFormat = "";
        /// <summary>SGF JSON of the design when it was saved.</summary>
        public string SGFData = "";
        #endregion

        /// <summary>The file's stream for reading; null, after a message saying why, when it cannot be opened.</summary>
        public FileStream OpenFileForRead(string fname)
        {
            try
            {
                fs = new FileStream(fname, FileMode.Open, FileAccess.Read);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                BaseMessageBox.Show(e.Message, "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                fs = null;
            }
            return fs;
        }

        /// <summary>Creates (or empties) the file and keeps its stream in fs; failures throw to the caller.</summary>
        public FileStream OpenFileForWrite(string fname)
        {
            fs = null;
            fs = new FileStream(fname, FileMode.Create, FileAccess.Write);
            return fs;
        }

        /// <summary>
        /// Writes the version and every value to the stream, which stays open for the caller.
        /// bSaveAs is the caller's (a Save As has already given the SGF data new ids).
        /// False when the stream cannot be written; the stream is then closed.
        /// </summary>
        public bool SaveProject(Stream stream, bool bSaveAs)
        {
            try
            {
                var w = new BinaryWriter(stream);
                w.Write(FileVersion);
                Exchange(new Packer(null, w));
                w.Flush();
                return true;
            }
            catch (IOException)
            {
                stream.Close();
                return false;
            }
        }

        /// <summary>
        /// Reads a file written by SaveProject from the stream and closes it. False when the file
        /// is of another version or cannot be read to its end; values read before the fault stay.
        /// fname is the file's name, for the caller's messages.
        /// </summary>
        public bool OpenProject(FileStream stream, string fname)
        {
            fs = stream;
            using (var r = new BinaryReader(stream))
            {
                try
                {
                    if (r.ReadInt32() != FileVersion)
                        return false;
                    Exchange(new Packer(r, null));
                    return stream.Position == stream.Length;
                }
                catch (Exception e) when (e is IOException || e is InvalidDataException || e is FormatException ||
                                          e is ArgumentException || e is OverflowException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// After a read: puts the essentials the file carries for the models (system type, graph
        /// type, SPL colours, the array angle, the boxes' splays) into them. False when the box
        /// count does not fit the array.
        /// </summary>
        public bool SetEssentialsFromFile()
        {
            if (NumBoxes < 0 || NumBoxes > ArrayModel.MaxBoxes || NumBoxes > SAarr.Length || NumBoxes > SAdeg.Length)
                return false;
            MappingMdl.SetCurrentSystemType(SystemType);
            MappingMdl.MappingGraphType = TempGraphType;
            MappingMdl.nLev = nLev;
            MappingMdl.nR = nR;
            MappingMdl.nG = nG;
            MappingMdl.nB = nB;
            ArrayMdl.Angle = SA;
            ArrayMdl.HorizontalGSoEBoxes = HorizontalGSoEBoxes;
            for (int i = 0; i < NumBoxes; i++)
            {
                ArrayMdl.Speakers[i].AngPin = SAarr[i];
                ArrayMdl.Speakers[i].AngDeg = SAdeg[i];
            }
            return true;
        }

        /// <summary>
        /// The file's content in its one order. Writing and reading both run through here, so the
        /// two cannot drift apart: each call writes the value it is given, or returns the value read.
        /// </summary>
        private void Exchange(Packer p)
        {
            ClusterType = p.Enum(ClusterType);
            SystemType = p.Enum(SystemType);
            TempGraphType = p.Enum(TempGraphType);
            ProductType = p.Bool(ProductType.HasValue) ? p.Enum(ProductType ?? default(ProductType)) : (ProductType?)null;
            NumBoxes = p.Int(NumBoxes);
            if (NumBoxes < 0 || NumBoxes > ArrayModel.MaxBoxes)
                throw new InvalidDataException("box count " + NumBoxes);
            SA = p.Float(SA);
            SAarr = p.Array(SAarr, p.Int);
            SAdeg = p.Array(SAdeg, p.Float);
            NumFilters = p.Int(NumFilters);
            HorizontalGSoEBoxes = p.Bool(HorizontalGSoEBoxes);
            Units = p.Bool(Units);
            nLev = p.Int(nLev); nR = p.Int(nR); nG = p.Int(nG); nB = p.Int(nB);
            nIsoR = p.Array(nIsoR, p.Int); nIsoG = p.Array(nIsoG, p.Int); nIsoB = p.Array(nIsoB, p.Int);
            nLineR = p.Array(nLineR, p.Int); nLineG = p.Array(nLineG, p.Int); nLineB = p.Array(nLineB, p.Int);
            bEnableAllBtn = p.Array(bEnableAllBtn, p.Bool);
            dataContSubs = p.Array(dataContSubs, p.Enum);
            GroupId = p.Guid(GroupId);
            ArrayIds = p.List(ArrayIds, p.Guid);
            p.Groups(colGroups);
            GainEQ = p.Array2(GainEQ, p.Float);
            FltsArray = p.Array2(FltsArray, f => new filter
            {
                enable = p.Bool(f.enable), type = p.String(f.type), freq = p.Int(f.freq),
                gain = p.Float(f.gain), q = p.Float(f.q), slope = p.Float(f.slope)
            });

            RiggingTop = p.Enum(RiggingTop);
            RigBot = p.Enum(RigBot);
            CableW = p.Float(CableW);
            bRevTop = p.Bool(bRevTop);
            nExtBar = p.Int(nExtBar); nFrontPoint = p.Int(nFrontPoint); nRearPoint = p.Int(nRearPoint);
            nScale = p.Int(nScale);
            SuspensionMode = p.Enum(SuspensionMode);
            SuspensionPoint = p.Enum(SuspensionPoint);
            FrameOrientation = p.Enum(FrameOrientation);
            PullBackOption = p.Enum(PullBackOption);

            nCont = p.Int(nCont); nSubs = p.Int(nSubs);
            ContDist = p.Float(ContDist); CoverAngle = p.Float(CoverAngle);
            bFreqAver = p.Bool(bFreqAver);
            FrequencyIndex = p.Int(FrequencyIndex);

            nSpeakerPreset = p.Int(nSpeakerPreset); nSubPreset = p.Int(nSubPreset);
            nDspPreset = p.Int(nDspPreset); nSubDspPreset = p.Int(nSubDspPreset);
            panRoomR = p.Int(panRoomR); panRoomG = p.Int(panRoomG); panRoomB = p.Int(panRoomB);
            ListPlaneR = p.Int(ListPlaneR); ListPlaneG = p.Int(ListPlaneG); ListPlaneB = p.Int(ListPlaneB);
            LockArray = p.Bool(LockArray); ShowRays = p.Bool(ShowRays);
            RaysShadowing = p.Bool(RaysShadowing); chbRelChecked = p.Bool(chbRelChecked);
            SmoothingNumber = p.Int(SmoothingNumber);
            bPrFileName = p.Bool(bPrFileName); bPrDate = p.Bool(bPrDate);
            ZoomValue = p.Int(ZoomValue);
            FrequencyIsoIndex = p.Array(FrequencyIsoIndex, p.Int);
            ZoomWinV = p.Float(ZoomWinV); RwShV = p.Float(RwShV); RhShV = p.Float(RhShV);
            BoundingWidthV = p.Float(BoundingWidthV); BoundingHeightV = p.Float(BoundingHeightV);
            ZoomWinM = p.Float(ZoomWinM); RwShM = p.Float(RwShM); RhShM = p.Float(RhShM);
            BoundingWidthM = p.Float(BoundingWidthM); BoundingHeightM = p.Float(BoundingHeightM);
            MappingSteps = p.List(MappingSteps, p.Float);

            SignalType = p.Enum(SignalType);
            FreqRangeStart = p.Int(FreqRangeStart); FreqRangeStop = p.Int(FreqRangeStop);
            SPLODFreq1 = Tuple.Create(p.Bool(SPLODFreq1.Item1), p.Int(SPLODFreq1.Item2));
            SPLODFreq2 = Tuple.Create(p.Bool(SPLODFreq2.Item1), p.Int(SPLODFreq2.Item2));
            ShowSPLODLegends = p.Bool(ShowSPLODLegends);
            FlownSubwooferCalcMethod = p.String(FlownSubwooferCalcMethod);
            FlownSubwooferCoverageAngle = p.Float(FlownSubwooferCoverageAngle);
            FlownSubwooferCoverageDirection = p.String(FlownSubwooferCoverageDirection);
            FlownSubwooferFrequency = p.String(FlownSubwooferFrequency);
            FlownSubwooferDelays = p.List(FlownSubwooferDelays, p.Float);
            SubSpacingCtoC = p.Bool(SubSpacingCtoC);

            AccessoriesIO = p.List(AccessoriesIO, a => new AccessoryIO
            {
                Angle = p.Float(a.Angle), Type = p.Enum(a.Type), IsEnabled = p.Bool(a.IsEnabled)
            });
            SpeakerSettings = p.List(SpeakerSettings, s => new SpeakerSettings
            {
                BoxType = p.Enum(s.BoxType), Preset = p.String(s.Preset), AmplificationMode = p.String(s.AmplificationMode),
                AmplificationType = p.String(s.AmplificationType), IsSpeaker = p.Bool(s.IsSpeaker), CircuitMode = p.String(s.CircuitMode)
            });

            CultureInfo = p.String(CultureInfo);
            CultureDateFormat = p.String(CultureDateFormat);
            CultureDecimalFormat = p.String(CultureDecimalFormat);
            SGFData = p.String(SGFData);

            ExchangeProject(p);
            ExchangeOptions(p);
            ExchangeVenue(p);
            ExchangeArray(p);
            ExchangeMapping(p);
        }

        private void ExchangeProject(Packer p)
        {
            ProjMdl.Name = p.String(ProjMdl.Name);
            ProjMdl.Location = p.String(ProjMdl.Location);
            ProjMdl.Description = p.String(ProjMdl.Description);
            ProjMdl.Date = p.String(ProjMdl.Date);
            ProjMdl.Author = p.String(ProjMdl.Author);
            ProjMdl.Version = p.String(ProjMdl.Version);
        }

        /// <summary>The project's air and listener settings; the units stay the user's choice (see Units).</summary>
        private void ExchangeOptions(Packer p)
        {
            OptionsMdl.Temperature = p.Float(OptionsMdl.Temperature);
            OptionsMdl.Humidity = p.Float(OptionsMdl.Humidity);
            OptionsMdl.SittingHt = p.Float(OptionsMdl.SittingHt);
            OptionsMdl.StandingHt = p.Float(OptionsMdl.StandingHt);
            OptionsMdl.GridSize = p.Float(OptionsMdl.GridSize);
            OptionsMdl.SnapToGrid = p.Bool(OptionsMdl.SnapToGrid);
        }

        private void ExchangeVenue(Packer p)
        {
            VenueMdl.NumPlanes = p.Int(VenueMdl.NumPlanes);
            if (VenueMdl.NumPlanes < 0 || VenueMdl.NumPlanes > VenueModel.MaxPlanes)
                throw new InvalidDataException("plane count " + VenueMdl.NumPlanes);
            for (int i = 0; i < VenueMdl.NumPlanes; i++)
            {
                VenuePlaneModel plane = VenueMdl.VenuePlanes[i];
                plane.P1F.Set(p.Float(plane.P1F.X), p.Float(plane.P1F.Y));
                plane.P2F.Set(p.Float(plane.P2F.X), p.Float(plane.P2F.Y));
                plane.ColorArgb = p.Int(plane.ColorArgb);
                plane.PlaneType = p.Enum(plane.PlaneType);
                plane.IsHidden = p.Bool(plane.IsHidden);
                plane.IsStandingHt = p.Bool(plane.IsStandingHt);
            }
            foreach (ProbeModel probe in VenueMdl.FreqProbes)
            {
                probe.pos.X = p.Float(probe.pos.X);
                probe.pos.Y = p.Float(probe.pos.Y);
                probe.plane = p.Int(probe.plane);
                probe.enabled = p.Bool(probe.enabled);
                probe.activated = p.Bool(probe.activated);
            }
            VenueMdl.RangeFinderPt.Set(p.Float(VenueMdl.RangeFinderPt.X), p.Float(VenueMdl.RangeFinderPt.Y));
            VenueMdl.IsDisplayCoordinates = p.Bool(VenueMdl.IsDisplayCoordinates);
            VenueMdl.LockPlanes = p.Bool(VenueMdl.LockPlanes);
            VenueMdl.ShowArray = p.Bool(VenueMdl.ShowArray);
            VenueMdl.ShowProbeAvg = p.Bool(VenueMdl.ShowProbeAvg);
        }

        /// <summary>The boxes in use; the count, angles and splays are in the fields above.</summary>
        private void ExchangeArray(Packer p)
        {
            ArrayMdl.HorDistTop = p.Float(ArrayMdl.HorDistTop);
            ArrayMdl.VerDistTop = p.Float(ArrayMdl.VerDistTop);
            ArrayMdl.HorDistBot = p.Float(ArrayMdl.HorDistBot);
            ArrayMdl.VerDistBot = p.Float(ArrayMdl.VerDistBot);
            ArrayMdl.PivotPointRight = p.Bool(ArrayMdl.PivotPointRight);
            for (int i = 0; i < NumBoxes; i++)
            {
                SpeakerModel box = ArrayMdl.Speakers[i];
                box.Type = p.Enum(box.Type);
                box.Orientation = p.Bool(box.Orientation);
                box.Polarity = p.Bool(box.Polarity);
                box.Att = p.Float(box.Att);
                box.Del = p.Float(box.Del);
                box.DelDisp = p.Float(box.DelDisp);
            }
        }

        private void ExchangeMapping(Packer p)
        {
            MappingMdl.NumberOfArrays = p.Int(MappingMdl.NumberOfArrays);
            foreach (MappingModel.FrequencyInfo frequency in MappingMdl.FrequencyModel)
            {
                frequency.FrequencyCheckbox = p.Bool(frequency.FrequencyCheckbox);
                frequency.FrequencyRadio = p.Bool(frequency.FrequencyRadio);
            }
        }

        /// <summary>Writes each value given (and returns it), or reads and returns the next one.</summary>
        private sealed class Packer
        {
            private readonly BinaryReader _r;
            private readonly BinaryWriter _w;

            public Packer(BinaryReader r, BinaryWriter w)
            {
                _r = r;
                _w = w;
            }

            public int Int(int v)
            {
                if (_r != null) return _r.ReadInt32();
                _w.Write(v);
                return v;
            }

            public float Float(float v)
            {
                if (_r != null) return _r.ReadSingle();
                _w.Write(v);
                return v;
            }

            public bool Bool(bool v)
            {
                if (_r != null) return _r.ReadBoolean();
                _w.Write(v);
                return v;
            }

            public string String(string v)
            {
                if (_r != null) return _r.ReadString();
                _w.Write(v ?? "");
                return v;
            }

            public Guid Guid(Guid v)
            {
                if (_r != null) return new Guid(_r.ReadBytes(16));
                _w.Write(v.ToByteArray());
                return v;
            }

            public T Enum<T>(T v) where T : struct, System.Enum
            {
                return (T)System.Enum.ToObject(typeof(T), Int(Convert.ToInt32(v)));
            }

            private int Count(int n)
            {
                n = Int(n);
                if (n < 0)
                    throw new InvalidDataException("negative count");
                return n;
            }

            /// <summary>An array of the same length as the one read is filled in place.</summary>
            public T[] Array<T>(T[] a, Func<T, T> item)
            {
                int n = Count(a?.Length ?? 0);
                if (_r != null && (a == null || a.Length != n))
                    a = new T[n];
                for (int i = 0; i < n; i++)
                    a[i] = item(a[i]);
                return a;
            }

            public T[,] Array2<T>(T[,] a, Func<T, T> item)
            {
                int rows = Count(a?.GetLength(0) ?? 0), cols = Count(a?.GetLength(1) ?? 0);
                if (_r != null && (a == null || a.GetLength(0) != rows || a.GetLength(1) != cols))
                    a = new T[rows, cols];
                for (int i = 0; i < rows; i++)
                    for (int k = 0; k < cols; k++)
                        a[i, k] = item(a[i, k]);
                return a;
            }

            /// <summary>A read list is a new one (item is given a blank element to fill).</summary>
            public List<T> List<T>(List<T> list, Func<T, T> item) where T : new()
            {
                int n = Count(list?.Count ?? 0);
                var result = new List<T>(n);
                for (int i = 0; i < n; i++)
                    result.Add(item(_r != null ? new T() : list[i]));
                return _r != null ? result : list;
            }

            /// <summary>Groups of box indices, refilled in place when read.</summary>
            public void Groups(Collection<Collection<int>> groups)
            {
                int n = Count(groups.Count);
                if (_r != null)
                    groups.Clear();
                for (int i = 0; i < n; i++)
                {
                    Collection<int> group = _r != null ? new Collection<int>() : groups[i];
                    int m = Count(group.Count);
                    for (int k = 0; k < m; k++)
                    {
                        if (_r != null) group.Add(Int(0));
                        else Int(group[k]);
                    }
                    if (_r != null)
                        groups.Add(group);
                }
            }
        }
    }
}
