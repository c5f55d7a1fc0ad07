/*
 * Presents one venue plane, chosen by its index into VenueModel.VenuePlanes, for editing: its
 * type, visibility, color, listening offset and five coordinate texts. IsDisplayCoordinates picks
 * how the texts read: either raw floor coordinates, or each vertex's distance and angle from the
 * range finder point. Setters write to the plane model, restart the acoustic prediction when the
 * mapping view is in SPL mode, refresh the venue text panel and call DataChanged. Model changes
 * come back through the constructor's handler, which re-raises notifications so bound views
 * re-read the coordinate strings. CheckHandlesHover keeps the hover state of the plane's drag
 * handles and its highlight.
 */
using Util = LACUtilities.ModelUtilities;
using System;
using System.Linq;
using System.Drawing;
using LACModel;
using System.Windows.Media;
using LACUtilities;

namespace ELRITRA
{
    public class VenuePlaneVM : VMBase
    {
        /// <summary>
        /// Position of the plane in VenueModel.VenuePlanes. Number shows it one-based, and
        /// frequency probes refer to planes by this index.
        /// </summary>
        private int _index;
        private VenueModel _model;
        private VenuePlaneModel _planeMdl;
        private ProjectModel _projMdl;
        private OptionsModel _optionsMdl;

        /// <summary>
        /// Hover flags set by CheckHandlesHover and read by its callers. ClearHandleFlags resets
        /// the three handle flags but not IsHilited.
        /// </summary>
        public bool OnFrontHandle;
        public bool OnMoveHandle;
        public bool OnRearHandle;
        public bool IsHilited;

        /// <summary>
        /// Starts true. It is reset to true on every plane whenever any plane is unhidden.
        /// </summary>
        private bool _canHide = true;

        public bool IsHidden
        {
            get { return _planeMdl.IsHidden; }
            set
            {
                if (IsHidden == value)
                    return;
                _planeMdl.IsHidden = value;
                // Hiding clears each of the eight frequency probes whose plane is this index.
                if (value)
                {
                    for (int t = 0; t < 8; t++)
                    {
                        if (_lac.VenueMdl.FreqProbes[t].plane == _index)
                            _lac.VenueMdl.FreqProbes[t].Clear();
                    }
                }

                // The null-conditional treats a missing MappingVM as not in SPL mode, so no
                // restart happens.
                if (_lac.MappingVM?.InSPLMode ?? false)
                    _lac.AcousticRestart(true);

                _lac.VenueVM.panelTextV.Refresh();

                OnPropertyChanged(nameof(IsHidden));
                _lac.DataChanged();
                // Unhiding makes every plane hideable again, while hiding asks VenueVM to
                // recompute which planes may still be hidden. All is used only to visit each
                // plane, since its lambda always returns true.
                if (!value)
                {
                    _lac.VenueVM.PlaneList.All(t => { t.CanHide = true; return true; } );
                }
                else
                {
                    _lac.VenueVM.UpdateCanHidePlanes();
                }
            }
        }

        /// <summary>
        /// Audience, architectural, ceiling or virtual: only audience planes take part in the
        /// prediction, so a change restarts it as hiding does.
        /// </summary>
        public PlaneTypeEnum PlaneType
        {
            get { return _planeMdl.PlaneType; }
            set
            {
                if (PlaneType == value)
                    return;
                _planeMdl.PlaneType = value;
                if (_lac.MappingVM?.InSPLMode ?? false)
                    _lac.AcousticRestart(true);
                _lac.VenueVM.panelTextV.Refresh();
                OnPropertyChanged(nameof(PlaneType));
                _lac.DataChanged();
            }
        }

        public bool CanHide
        {
            get { return _canHide; }
            set
            {
                if (_canHide == value)
                    return;
                _canHide = value;
                OnPropertyChanged(nameof(CanHide));
            }
        }

        /// <summary>
        /// Each coordinate property maps to a fixed index: 0 FrontX, 1 FrontY, 2 RearX, 3 RearY, 4
        /// PlaneWidth. The setter compares against the text now shown, so unchanged text does
        /// nothing. Afterwards the getter rebuilds the text from the model rather than returning
        /// the input.
        /// </summary>
        public String FrontX
        {
            get { return ConvertCoordToString(0); }
            set
            {
                if (string.Equals(FrontX, value, StringComparison.Ordinal))
                    return;
                ConvertStringToCoord(0, value);
                OnPropertyChanged(nameof(FrontX));
            }
        }
        public String FrontY
        {
            get { return ConvertCoordToString(1); }
            set
            {
                if (string.Equals(FrontY, value, StringComparison.Ordinal))
                    return;
                ConvertStringToCoord(1, value);
                OnPropertyChanged(nameof(FrontY));
            }
        }
        public String RearX
        {
            get { return ConvertCoordToString(2); }
            set
            {
                if (string.Equals(RearX, value, StringComparison.Ordinal))
                    return;
                ConvertStringToCoord(2, value);
                OnPropertyChanged(nameof(RearX));
            }
        }
        public String RearY
        {
            get { return ConvertCoordToString(3); }
            set
            {
                if (string.Equals(RearY, value, StringComparison.Ordinal))
                    return;
                ConvertStringToCoord(3, value);
                OnPropertyChanged(nameof(RearY));
            }
        }
        public String PlaneWidth
        {
            get { return ConvertCoordToString(4); }
            set
            {
                if (string.Equals(PlaneWidth, value, StringComparison.Ordinal))
                    return;
                ConvertStringToCoord(4, value);
                OnPropertyChanged(nameof(PlaneWidth));
            }
        }

        /// <summary>
        /// One-based for display, so index 0 shows as 1.
        /// </summary>
        public float Number
        {
            get { return _index + 1; }
        }

        public SolidColorBrush PlaneColor
        {
            // A new brush is built on every read, and the setter keeps only the brush's color.
            get { return new SolidColorBrush(_planeMdl.Color); }
            set
            {
                if (object.Equals(PlaneColor, value))
                    return;
                _planeMdl.Color = value.Color;
                OnPropertyChanged(nameof(PlaneColor));
            }
        }

        /// <summary>
        /// Height added to the plane's Y for listening positions. It is 0 for architectural or
        /// virtual planes, and otherwise the standing or sitting height from the options, as
        /// IsStandingHt chooses.
        /// </summary>
        public float ListeningOffset
        {
            get
            {
                if (_planeMdl.IsArchitectural || _planeMdl.IsVirtual)
                    return 0;
                return _planeMdl.IsStandingHt ? _optionsMdl.StandingHt : _optionsMdl.SittingHt;
            }
        }

        /// <summary>
        /// Front vertex lifted by ListeningOffset, with X unchanged. For example, P1F (2, 1) with a
        /// sitting height of 1.2 gives (2, 2.2).
        /// </summary>
        public PointF P1L
        {
            get { return new PointF(_planeMdl.P1F.X, _planeMdl.P1F.Y + ListeningOffset); }
        }

        public PointF P2L
        {
            get { return new PointF(_planeMdl.P2F.X, _planeMdl.P2F.Y + ListeningOffset); }
        }

        public VenuePlaneVM(int index, LAC lac, VenueModel model) : base(lac)
        {
            this._model = model;
            this._index = index;
            this._planeMdl = model.VenuePlanes[index];
            this._projMdl = lac.ProjMdl;
            this._optionsMdl = lac.OptionsMdl;
            // Every model change, whatever its name, ends in UpdateCoordinates, so the five
            // coordinate texts are re-read even after a color change.
            _planeMdl.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "Color")
                {
                    OnPropertyChanged("PlaneColor");
                }
                // A plane moved up by a delete, or read from an import or paste, shows its own
                // type and hidden state.
                else if (e.PropertyName == "PlaneType" || e.PropertyName == "IsHidden")
                {
                    OnPropertyChanged(e.PropertyName);
                }
                UpdateCoordinates();
            };
            // A units switch changes every coordinate text without changing the model, so the
            // texts are re-read here.
            PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "UnitsFeet")
                {
                    UpdateCoordinates();
                }
            };
        }

        public void UpdateCoordinates()
        {
            OnPropertyChanged("FrontX");
            OnPropertyChanged("FrontY");
            OnPropertyChanged("RearX");
            OnPropertyChanged("RearY");
            OnPropertyChanged("PlaneWidth");
        }

        /// <summary>
        /// Index 0 or 1 uses the front vertex P1F, and any other index uses the rear vertex P2F. In
        /// range finder mode, indices 0 and 2 give the distance to the vertex, and every other
        /// index, 4 included, gives the vertex angle. Lengths are multiplied by UnitsCF to go from
        /// model units to display units; angles are not.
        /// </summary>
        private String ConvertCoordToString(int coordIndex)
        {
            var lengthString = LengthSym;
            if (_model.IsDisplayCoordinates)
            {
                var str = (_planeMdl.CoordValFloor(coordIndex) * UnitsCF).ToString(Form01);
                return str + lengthString;
            }
            else
            {
                var vertexPos = coordIndex == 0
                    || coordIndex == 1 ? _planeMdl.P1F.Get() : _planeMdl.P2F.Get();
                if (coordIndex == 0 || coordIndex == 2)
                {
                    var str = (Util.Distance(_model.RangeFinderPt.Get(), vertexPos) * UnitsCF).ToString(Form01);
                    return str + lengthString;
                }
                // Angle of the vertex as seen from the range finder. Atan2 gives radians in the
                // range -π to π, and RadToDeg converts them to degrees, so π/2 shows as 90.
                var angleString = ((float)Math.Atan2(vertexPos.Y - _model.RangeFinderPt.Get().Y,
                    vertexPos.X - _model.RangeFinderPt.Get().X) * LAC.RadToDeg).ToString(Form01);
                return angleString + OptionsModel.DegreeSymbol;
            }
        }

        /// <summary>
        /// Reverses ConvertCoordToString, dividing lengths by UnitsCF to get back to model units.
        /// Text that is empty once the units are removed shows an error and changes nothing.
        /// </summary>
        private void ConvertStringToCoord(int coordIndex, String value)
        {
            value = value.NumberStringWithoutUnits();
            if (value == string.Empty)
            {
                BaseMessageBox.Show("Invalid Value!", "INVALID INPUT", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }
            if (_model.IsDisplayCoordinates)
            {
                // After the edit, each enabled probe on this plane keeps its distance if it still
                // fits: it is placed that far along the plane's new angle. If the plane is now
                // shorter than that distance, the probe is cleared. For example, a probe 6 away is
                // cleared on a plane now 5 long, and stays 6 away on one 10 long.
                _planeMdl.SetCoordValFloor(coordIndex, Local.parseUIFloat(value) / UnitsCF);
                float planeLength = _model.VenuePlanes[_index].Length();
                double planeAngle = _model.VenuePlanes[_index].Angle();
                for (int i = 0; i < 8; i++)
                {
                    if (_model.FreqProbes[i].enabled && _model.ProbePlane(i) == _index)
                    {
                        float probeDist = (float)_model.FreqProbes[i].PosDist();
                        if (probeDist < planeLength)
                        {
                            _model.FreqProbes[i].pos.X = (float)(probeDist * Math.Cos(planeAngle));
                            _model.FreqProbes[i].pos.Y = (float)(probeDist * Math.Sin(planeAngle));
                        }
                        else
                        {
                            _model.FreqProbes[i].Clear();
                        }
                    }
                }
            }
            else
            {
                // In range finder mode one vertex is edited in polar form around the range finder:
                // indices 0 and 1 move the front vertex, 2 and 3 the rear. Index 4 matches no
                // case, so width text leaves the plane unchanged here, but the restart and refresh
                // below still run.
                PointF vertex = (coordIndex >= 2) ? _planeMdl.P2F.Get() : _planeMdl.P1F.Get();
                PointF rangeFinder = _model.RangeFinderPt.Get();
                float distance = Util.Distance(rangeFinder, vertex);
                float scale = 0f;
                double angleRad = 0.0;
                switch (coordIndex)
                {
                    case 0:
                        // Scales the vertex along its ray from the range finder. For example, with
                        // a current distance of 5 and an input of 10, scale is 2 and the vertex
                        // moves twice as far in the same direction. A zero distance leaves the
                        // vertex in place.
                        if (distance == 0f)
                            break;
                        scale = Local.parseUIFloat(value) / UnitsCF / distance;
                        _planeMdl.P1F.Set(((vertex.X - rangeFinder.X) * scale) + rangeFinder.X, ((vertex.Y - rangeFinder.Y) * scale) + rangeFinder.Y);
                        break;
                    case 1:
                        {
                            // DegToRad converts degrees to radians. The vertex keeps its
                            // distance and is rotated about the range finder to the entered angle.
                            angleRad = (double)(Local.parseUIFloat(value) * LAC.DegToRad);
                            _planeMdl.P1F.Set((float)(distance * Math.Cos(angleRad)) + rangeFinder.X, (float)(distance * Math.Sin(angleRad)) + rangeFinder.Y);
                            break;
                        }
                    // Same scaling as case 0, applied to the rear vertex.
                    case 2:
                        if (distance == 0f)
                            break;
                        scale = Local.parseUIFloat(value) / UnitsCF / distance;
                        _planeMdl.P2F.Set(((vertex.X - rangeFinder.X) * scale) + rangeFinder.X, ((vertex.Y - rangeFinder.Y) * scale) + rangeFinder.Y);
                        break;
                    // Same rotation as case 1, applied to the rear vertex.
                    case 3:
                        {
                            angleRad = (Local.parseUIFloat(value) * LAC.DegToRad);
                            _planeMdl.P2F.Set((float)(distance * Math.Cos(angleRad)) + rangeFinder.X, (float)(distance * Math.Sin(angleRad)) + rangeFinder.Y);
                            break;
                        }
                }
            }
            // Runs after either mode, including when nothing moved.
            if (_lac.MappingVM.InSPLMode)
                _lac.AcousticRestart(true);

            _lac.VenueVM.panelTextV.Refresh();
            _lac.DataChanged();
        }

        /// <summary>
        /// Returns true when the highlight flips, when any handle is within dst, or when a handle
        /// flag turns off. When UnitsFeet is set, the mouse position is multiplied by 0.3048 to
        /// turn feet into meters before it is compared with plane points; dst is used as given.
        /// With LockPlanes set, the handle flags keep their old values and only the highlight is
        /// tested.
        /// </summary>
        public bool CheckHandlesHover(VenuePlaneModel plane, PointF mousePos, float dst)
        {
            float unitScale = (UnitsFeet ? 0.3048f : 1f);
            bool result = false;
            mousePos.X *= unitScale;
            mousePos.Y *= unitScale;
            PointF[] handles = new PointF[3] { plane.P1F.Get(), plane.P2F.Get(), plane.CenterPtF };
            // Working copies of the flags, in the same order as handles (front, rear, centre).
            // They are written back after the loop.
            bool[] hoverFlags = new bool[3] { OnFrontHandle, OnRearHandle, OnMoveHandle };
            bool onPlane;
            if (!_model.LockPlanes)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (Util.Distance(mousePos, handles[i]) < dst)
                    {
                        hoverFlags[i] = true;
                        result = true;
                    }
                    else if (hoverFlags[i])
                    {
                        hoverFlags[i] = false;
                        result = true;
                    }
                }
                OnFrontHandle = hoverFlags[0];
                OnRearHandle = hoverFlags[1];
                OnMoveHandle = hoverFlags[2];
            }
            // The highlight uses the distance to the segment between the two vertices. A highlight
            // change returns true at once, ahead of the handle result.
            onPlane = Util.PntToSegmentDistance(mousePos.X, mousePos.Y, plane.P2F.X, plane.P2F.Y, plane.P1F.X, plane.P1F.Y) < dst;
            if (onPlane && !IsHilited)
            {
                IsHilited = true;
                return true;
            }
            else if (!onPlane && IsHilited)
            {
                IsHilited = false;
                return true;
            }
            return result;
        }

        public void ClearHandleFlags()
        {
            OnRearHandle = OnFrontHandle = OnMoveHandle = false;
        }
    }
}
