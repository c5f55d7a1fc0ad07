/*
 * Exports the current speaker array and its top rigging frame as DXF drawing text. The constructor
 * copies the model references and the per-box corner coordinates, scaled to feet when the options
 * select imperial units. WriteDXFFile opens one writer and then appends, in a fixed order: the
 * header, the entity section start, one solid per box (chosen by box type), the rigging hardware
 * (chosen by the top rigging setting), and the end. Each part builds 3D points through CalcPoints
 * and emits them as 3DFACE quads. Ysh and Zsh are fields shared between the frame writers, so each
 * writer resets them before it computes points.
 */
using System;
using System.IO;
using LACModel;
using LACUtilities;
using System.Windows.Forms;
using System.Collections;
using System.Globalization;
using ELRITRA;
using System.Linq;
using System.Numerics;
using System.Windows;
using Vector3 = System.Numerics.Vector3;

namespace ELRITRA
{
    partial class DXF : IDisposable
    {
        /// <summary>
        /// Parser state for the read side of this partial class; nothing in this file uses it.
        /// </summary>
        private int nFState;
        private bool bPushState;
        private int nDataType = -1;
        private string String;
        /// <summary>
        /// Invariant culture, so numbers written to or read from DXF text use '.' as the decimal
        /// mark whatever the machine locale.
        /// </summary>
        private readonly IFormatProvider Form = CultureInfo.InvariantCulture;
        /// <summary>
        /// Reader and writer are opened by the methods that use them and closed by Dispose if still
        /// set.
        /// </summary>
        private StreamReader sr;
        private StreamWriter sw;
        private float Factor = 1.0F;
        public ArrayList PlaneArr;
        /// <summary>
        /// Factor applied to model coordinates when the options ask for imperial output.
        /// </summary>
        private const float M2Ft = 3.281F;

        /// <summary>
        /// Layer name passed to Write3DFACE for every box and frame face.
        /// </summary>
        private const string strBoxes = "Boxes";

        /// <summary>
        /// Per-box corner coordinates, one slot per box in ArrayMdl order, already scaled to output
        /// units by the constructor; index NumBoxes - 1 is the last (lowest) box.
        /// </summary>
        private readonly float[] _boxTopX;
        private readonly float[] _boxTopY;
        private readonly float[] _boxBottomX;
        private readonly float[] _boxBottomY;
        /// <summary>
        /// The _xb3/_yb3 and _xb4/_yb4 sets are copied from ConfigMdl; the frame code anchors top
        /// hardware at index 0 of set 3 and bottom hardware at the last index of set 4.
        /// </summary>
        private readonly float[] _xb3;
        private readonly float[] _yb3;
        private readonly float[] _xb4;
        private readonly float[] _yb4;
        private float HorDist;
        private float VerDist;
        /// <summary>
        /// Conversion factor taken from LAC; WritePB_SRX multiplies its profile table and thickness
        /// by it.
        /// </summary>
        private float UnitsCF;

        private ConfigModel ConfigMdl;
        private ArrayModel ArrayMdl;
        private OptionsModel OptionsMdl;
        private MappingGSoEModel MappingGSoEMdl;
        private MappingVM MappingVM;
        private ConfigVM ConfigVM;
        /// <summary>
        /// Sideways (Ysh) and vertical (Zsh) shifts set by WriteA8_EB for the left or right bar of
        /// a quad pick-up; zero means centred.
        /// </summary>
        private float Ysh = 0;
        private float Zsh = 0;

        /// <summary>
        /// Takes its models and unit factor from the given LAC and snapshots box geometry at
        /// construction time, so later model edits are not reflected in this instance.
        /// </summary>
        public DXF(LAC Lac)
        {
            ConfigMdl = Lac.ConfigMdl;
            ArrayMdl = Lac.ArrayMdl;
            OptionsMdl = Lac.OptionsMdl;
            MappingGSoEMdl = Lac.MappingGSoEMdl;
            MappingVM = Lac.MappingVM;
            ConfigVM = Lac.ConfigVM;

            // Kept as given; unlike the box arrays, it is not switched by the Units option.
            UnitsCF = Lac.UnitsCF;

            // PlaneArr has no initializer, so at construction this takes the first branch and
            // creates an empty list.
            if (PlaneArr == null)
                PlaneArr = new ArrayList();
            else
                PlaneArr.Clear();

            // All eight arrays are sized from NumBoxes; with zero boxes they are empty, and the
            // frame code's indexing of [0] or [NumBoxes - 1] would then fail.
            _boxTopX = new float[ArrayMdl.NumBoxes];
            _boxTopY = new float[ArrayMdl.NumBoxes];
            _boxBottomX = new float[ArrayMdl.NumBoxes];
            _boxBottomY = new float[ArrayMdl.NumBoxes];
            _xb3 = new float[ArrayMdl.NumBoxes];
            _yb3 = new float[ArrayMdl.NumBoxes];
            _xb4 = new float[ArrayMdl.NumBoxes];
            _yb4 = new float[ArrayMdl.NumBoxes];

            int n;

            // Metric keeps the stored values; imperial multiplies by 3.281, e.g. a corner at 2.0
            // becomes 6.562.
            float f = 1.0F;
            if (OptionsMdl.Units == DataUnits.Imperial)
                f = M2Ft;

            for (n = 0; n < ArrayMdl.NumBoxes; n++)
            {
                _boxTopX[n] = ArrayMdl.Speakers[n].XTopOfBox * f;
                _boxTopY[n] = ArrayMdl.Speakers[n].YTopOfBox * f;
                _boxBottomX[n] = ArrayMdl.Speakers[n].XBotOfBox * f;
                _boxBottomY[n] = ArrayMdl.Speakers[n].YBotOfBox * f;
                _xb3[n] = ConfigMdl._xb3[n] * f;
                _yb3[n] = ConfigMdl._yb3[n] * f;
                _xb4[n] = ConfigMdl._xb4[n] * f;
                _yb4[n] = ConfigMdl._yb4[n] * f;
            }

            // Top distances are read once here from the mapping view model's current values.
            HorDist = MappingVM.TopHorDist.Value;
            VerDist = MappingVM.TopVerDist.Value;
        }

        /// <summary>
        /// Standard dispose pattern: only the managed streams are closed, and only when called from
        /// Dispose() rather than from a finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (sw != null)
                    sw.Close();
                if (sr != null)
                    sr.Close();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns false, after showing the exception text in a message box, if the file cannot be
        /// created; otherwise writes the whole drawing and returns true.
        /// </summary>
        public bool WriteDXFFile(string FileName)
        {
            try
            {
                sw = new StreamWriter(FileName);
            }

            catch (Exception ex)
            {
                BaseMessageBox.Show(ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // Order matters because every Write* call appends to sw: the header comes first, then
            // box and frame entities go between WriteEntBegin and WriteEnd.
            WriteHeader();
            WriteEntBegin();
            WriteBoxes();
            WriteTopFrame();
            WriteEnd();
            // Closing here flushes the file; Dispose may later call Close again on the same
            // writer.
            sw.Close();

            return true;
        }

        /// <summary>
        /// Emits one solid per box, in array order, by passing the box index to the writer for its
        /// type; a type with no case writes nothing for that box.
        /// </summary>
        private void WriteBoxes()
        {
            int i;

            for (i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                switch (ArrayMdl.Speakers[i].Type)
                {
                    case BoxTypes.V25:
                    case BoxTypes.V25A:
                    {
                        WriteV25(i);
                        break;
                    }

                    case BoxTypes.V20:
                    {
                        WriteV20(i);
                        break;
                    }

                    case BoxTypes.A6:
                    {
                        WriteA6(i);
                        break;
                    }

                    case BoxTypes.A8:
                    {
                        WriteA8(i);
                        break;
                    }

                    case BoxTypes.B15Af:
                    case BoxTypes.B15Hf:
                    case BoxTypes.B15Ab:
                    case BoxTypes.B15Hb:
                    {
                        WriteB15(i);
                        break;
                    }
                    
                    case BoxTypes.B18HA:
                    case BoxTypes.B18HB:
                    {
                        WriteB18(i);
                        break;
                    }

                    case BoxTypes.B28SH:
                    case BoxTypes.B28SL:
                    {
                        WriteB28(i);
                        break;
                    }

                    case BoxTypes.A12:
                    case BoxTypes.A12S:
                    {
                        WriteA12(i);
                        break;
                    }

                    case BoxTypes.S28:
                    case BoxTypes.S28T:
                    {
                        // S28 and S25 boxes in a GSE cluster use their own GSoE drawing routines;
                        // every other cluster type uses the standard one.
                        if (ArrayMdl.ClusterType == ClusterType.GSE)
                            WriteS28_GSoE(i);
                        else
                            WriteS28(i);

                        break;
                    }

                    case BoxTypes.S25:
                    case BoxTypes.S25T:
                    {
                        if (ArrayMdl.ClusterType == ClusterType.GSE)
                            WriteS25_GSoE(i);
                        else
                            WriteS25(i);
                        break;
                    }

                    case BoxTypes.G28T:
                    case BoxTypes.G28:
                    {
                        WriteG28(i);
                        break;
                    }

                    // Both section types share one SRX writer; the second argument (1 or 2)
                    // selects the section.
                    case BoxTypes.ASec:
                    {
                        WriteSRX_LA(i, 1);
                        break;
                    }

                    case BoxTypes.BSec:
                    {
                        WriteSRX_LA(i, 2);
                        break;
                    }

                    case BoxTypes.SRX1:
                    case BoxTypes.SRX2:
                    case BoxTypes.SRX3:
                    case BoxTypes.SRX4:
                    {
                        WriteSRX_S(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the top rigging hardware selected by ConfigMdl.RiggingTop, plus for several
        /// options a bottom piece chosen by RiggingBot; an unmatched setting draws nothing.
        /// </summary>
        private void WriteTopFrame()
        {
            // Frame dimensions below are literal inch values divided by fDivisor: 12 gives feet,
            // and 12 × 3.281 ≈ 39.37 gives metres for metric output.
            float fDivisor = 12.0F;
            if (OptionsMdl.Units == DataUnits.Metric)
                fDivisor *= M2Ft;

            switch (ConfigMdl.RiggingTop)
            {
                case Rigging.T25A1:
                {
                    WriteV25_AF();
                    break;
                }

                // Extension bar offset moves 2.5 in per bar position; e.g. ExtBarPos 3 gives (17.5
                // - 2 × 2.5) / 12 ≈ 1.042 ft behind the frame.
                case Rigging.T25A1EXTA:
                {
                    WriteV25_AF();
                    WriteV25_EB_rear((17.5F - ((ConfigMdl.ExtBarPos - 1) * 2.5F)) / fDivisor, 0);
                    break;
                }

                // The B variant draws two rear bars mirrored at ±21.375 in to the sides.
                case Rigging.T25A1EXTB:
                {
                    WriteV25_AF();
                    WriteV25_EB_rear((17.5F - ((ConfigMdl.ExtBarPos - 1) * 2.5F)) / fDivisor, -21.375F / fDivisor);
                    WriteV25_EB_rear((17.5F - ((ConfigMdl.ExtBarPos - 1) * 2.5F)) / fDivisor, 21.375F / fDivisor);
                    break;
                }

                case Rigging.T25A1EXTF:
                {
                    WriteV25_AF();
                    WriteV25_EB_front((12.5F - ((ConfigMdl.ExtBarPos - 1) * 2.5F)) / fDivisor, 0);
                    break;
                }

                case Rigging.T25A1EXTFL:
                {
                    WriteV25_AF();
                    // Unlike the centred front bar, the paired front bars move outward with
                    // position (12.5 + …), each at ±21.375 in sideways.
                    WriteV25_EB_front((12.5F + ((ConfigMdl.ExtBarPos - 1) * 2.5F)) / fDivisor, -21.375F / fDivisor);
                    WriteV25_EB_front((12.5F + ((ConfigMdl.ExtBarPos - 1) * 2.5F)) / fDivisor, 21.375F / fDivisor);
                    break;
                }

                case Rigging.T25A1EXTAF:
                {
                    WriteV25_AF();
                    WriteV25_EB_front((12.5F - ((ConfigMdl.ExtBarPos - 1) * 2.5F)) / fDivisor, 0);
                    WriteV25_EB_rear((17.5F - ((ConfigMdl.ExtBarPos - 1) * 2.5F)) / fDivisor, 0);
                    break;
                }

                case Rigging.T20A1:
                {
                    WriteV20_AF();
                    break;
                }

                case Rigging.T20A1EXTA:
                {
                    WriteV20_AF();
                    // The 20-series frame uses a 3.0 in step per bar position and a 14.63 in side
                    // spacing.
                    WriteV20_EB_rear((8.985F - ((ConfigMdl.ExtBarPos - 1) * 3.0F)) / fDivisor, 0);
                    break;
                }

                case Rigging.T20A1EXTB:
                {
                    WriteV20_AF();
                    WriteV20_EB_rear((8.985F - ((ConfigMdl.ExtBarPos - 1) * 3.0F)) / fDivisor, -14.63F / fDivisor);
                    WriteV20_EB_rear((8.985F - ((ConfigMdl.ExtBarPos - 1) * 3.0F)) / fDivisor, 14.63F / fDivisor);
                    break;
                }

                case Rigging.T20A1EXTF:
                {
                    WriteV20_AF();
                    WriteV20_EB_front((8.985F - ((ConfigMdl.ExtBarPos - 1) * 3.0F)) / fDivisor, 0);
                    break;
                }

                case Rigging.T20A1EXTFL:
                {
                    WriteV20_AF();
                    // As with the 25-series paired front bars, the offset grows with position,
                    // starting from 11.015 in.
                    WriteV20_EB_front((11.015F + ((ConfigMdl.ExtBarPos - 1) * 3.0F)) / fDivisor, -14.63F / fDivisor);
                    WriteV20_EB_front((11.015F + ((ConfigMdl.ExtBarPos - 1) * 3.0F)) / fDivisor, 14.63F / fDivisor);
                    break;
                }

                case Rigging.A12F:
                case Rigging.A12FC:
                {
                    WriteA12_AF();
                    // A quad suspension point draws two bars (types 1 and 2, shifted to each
                    // side); otherwise one centred bar (type 0).
                    if (ConfigVM.IsQuadSuspensionPoint())
                    {
                        WriteA12_EB(1);
                        WriteA12_EB(2);
                    }

                    else
                        WriteA12_EB(0);

                    // Optional bottom bracket at the last box's set-4 corner, pulled 0.62 in back
                    // in X, with direction -1 so it is drawn flipped relative to a top bracket.
                    if (ConfigMdl.RiggingBot == Rigging.A8SA)
                        WriteA8_SB(_xb4[ArrayMdl.NumBoxes - 1] - ((0.62F) / fDivisor), _yb4[ArrayMdl.NumBoxes - 1], -1);

                    break;
                }

                case Rigging.A12F2:
                {
                    WriteA12_AF_rev();
                    if (ConfigVM.IsQuadSuspensionPoint())
                    {
                        WriteA12_EB(1);
                        WriteA12_EB(2);
                    }

                    else
                        WriteA12_EB(0);

                    if (ConfigMdl.RiggingBot == Rigging.A8SA)
                        WriteA8_SB(_xb4[ArrayMdl.NumBoxes - 1] - ((0.62F) / fDivisor), _yb4[ArrayMdl.NumBoxes - 1], -1);

                    break;
                }

                // This option always draws both side bars, and picks the normal or reversed frame
                // from the frame-orientation setting.
                case Rigging.S1A12:
                {
                    if (ConfigVM.FrameOrientation.ModelValue == FrameOrientationType.Reverse)
                        WriteA12_AF_rev();
                    else
                        WriteA12_AF();

                    WriteA12_EB(1);
                    WriteA12_EB(2);
                    break;
                }

                case Rigging.A8F:
                {
                    WriteA8_AF();
                    WriteA8_EB(0);
                    if (ConfigMdl.RiggingBot == Rigging.A8SA)
                        WriteA8_SB(_xb4[ArrayMdl.NumBoxes - 1] - ((0.62F) / fDivisor), _yb4[ArrayMdl.NumBoxes - 1], -1);

                    break;
                }

                case Rigging.S1A8:
                {
                    WriteA8_AF();
                    WriteA8_EB(1);
                    WriteA8_EB(2);
                    break;
                }

                case Rigging.A8SA:
                {
                    // Top bracket sits at the first box's set-3 corner with direction +1.
                    WriteA8_SB(_xb3[0], _yb3[0], 1.0F);

                    if (ConfigMdl.RiggingBot == Rigging.A8SA)
                        WriteA8_SB(_xb4[ArrayMdl.NumBoxes - 1] - ((0.62F) / fDivisor), _yb4[ArrayMdl.NumBoxes - 1], -1);

                    break;
                }

                case Rigging.A8GRAZE:
                {
                    WriteA8_MF();
                    break;
                }
                
                case Rigging.A6F:
                {

                    WriteA6_MF();
                    if (ConfigMdl.RiggingBot == Rigging.A6SA)
                        WriteA6_SB(_xb4[ArrayMdl.NumBoxes - 1] - ((0.4F) / fDivisor), _yb4[ArrayMdl.NumBoxes - 1], -1);
                
                    break;
                }

                case Rigging.A8SR:
                {
                    // When box zero is not an A8, the bracket is placed at half the first box's
                    // set-3 coordinates.
                    if(ArrayMdl.BoxZero.Type == BoxTypes.A8)
                         WriteA8_SB(_xb3[0], _yb3[0], 1.0F);
                    else
                        WriteA8_SB(_xb3[0]/2, _yb3[0]/2, 1.0F);

                    if (ConfigMdl.RiggingBot == Rigging.A8SR)
                        WriteA8_SB(_xb4[ArrayMdl.NumBoxes - 1] - ((0.62F) / fDivisor), _yb4[ArrayMdl.NumBoxes - 1], -1);

                    break;
                }

                // Top bracket at the origin, plus a second flipped bracket 0.62 in back from the
                // first box's set-3 corner.
                case Rigging.A8SAR:
                {
                    WriteA8_SB(0, 0, 1.0F);
                    WriteA8_SB(_xb3[0] - ((0.62F) / fDivisor), _yb3[0], -1);
                    break;
                }
                // Same pairing as A8SAR but with the A6 bracket and a 0.57 in set-back.
                case Rigging.A6SAR:
                {
                    WriteA6_SB(0, 0, 1.0F);
                    WriteA6_SB(_xb3[0] - ((0.57F) / fDivisor), _yb3[0], -1);
                    break;
                }

                // Bracket placed at half the first box's set-3 coordinates.
                case Rigging.B28F:
                {
                    WriteB28_SB(_xb3[0]/2, _yb3[0]/2, 1.0F);
                    break;
                }

                case Rigging.SX1:
                {
                    WriteSRX_AF(1);

                    // A pull-back piece is added under the array only when the bottom rigging is
                    // PBPW.
                    if (ConfigMdl.RiggingBot == Rigging.PBPW)
                        WritePB_SRX();
                    break;
                }

                case Rigging.SX2:
                {
                    WriteSRX_AF(2);

                    if (ConfigMdl.RiggingBot == Rigging.PBPW)
                        WritePB_SRX();

                    break;
                }
            }
        }

        /// <summary>
        /// Builds the pull-back piece as an extruded plate: a 22-point outline is placed at the
        /// last box's bottom corner, and closed with front and back faces and a ring of edge faces.
        /// </summary>
        private void WritePB_SRX()
        {
            Point3d[] pts = new Point3d[22];
            Point3d[] pts2 = new Point3d[22];
            // Degrees-to-radians factor.
            const float radian = 0.017453292F;
            // Tilts the outline 38° less than the last box's pointing angle. Positive results are
            // clamped to 0, so the piece is never drawn rotated upward; e.g. a last-box angle of
            // 20° gives -18°.
            var angle = ArrayMdl.LastBox.ActualPointingAngle - 38 * radian;
            if (angle > 0) angle = 0;
            var ca = (float)Math.Cos(angle);
            var sa = (float)Math.Sin(angle);
            // Half of the plate thickness, passed to CalcPoints as the lateral offset that
            // separates the pts and pts2 outlines.
            float offset = 0.004F * UnitsCF;
            // Reference corner is the last box's set-4 point, already in output units.
            var i = ArrayMdl.NumBoxes - 1;
            var xref = _xb4[i];
            var yref = _yb4[i];


            // Outline coordinates in unit-factor-scaled form, in order around the contour; points
            // 0 and 21 close the loop.
            float[] xa1 = { 0.0F, -0.0041F, -0.0094F, -0.0165F, -0.0206F,
                            -0.0226F, -0.0209F, -0.0159F, -0.0079F, 0.0F,
                            0.0074F, 0.0118F, 0.0147F, 0.0156F, 0.0147F,
                            0.0103F, 0.0038F, 0.0009F, -0.0009F, 0.0044F,
                            0.0059F, 0.0044F };

            float[] ya1 = { -0.0056F, -0.0047F, 0.0F, 0.0088F, 0.0182F,
                             0.0309F, 0.0432F, 0.0541F, 0.0621F, 0.0647F,
                             0.0629F, 0.0588F, 0.0544F, 0.0488F, 0.0432F,
                             0.0376F, 0.0324F, 0.0285F, 0.0229F, 0.0047F,
                             0.0F, -0.0038F };
            // Ysh is shared field state that WriteA8_EB may have left nonzero; it is zeroed here
            // before any points are computed.
            Ysh = 0;
            // Each outline point is scaled by UnitsCF, rotated and split into two sides by
            // CalcPoints, and then translated to the reference corner; only X and Z are shifted,
            // so Y stays as CalcPoints set it.
            for (var j = 0; j < 22; j++)
            {
                var dx = xa1[j] * UnitsCF;
                var dy = ya1[j] * UnitsCF;
                CalcPoints(pts, pts2, j, dx, offset, dy, ca, sa);

                pts[j].X += xref;
                pts[j].Z += yref;
                pts2[j].X += xref;
                pts2[j].Z += yref;
            }



            // The front face is tiled by quads that pair point j with point 21 - j from both ends
            // of the outline toward the middle, with an end quad at each extreme.
            Write3DFACE(strBoxes, pts[0], pts[1], pts[20], pts[21], 2);
            for (var j = 1; j < 9; j++)
            {
                Write3DFACE(strBoxes, pts[j], pts[j + 1], pts[20 - j], pts[21 - j], 10);
            }
            Write3DFACE(strBoxes, pts[9], pts[10], pts[11], pts[12], 8);

            // The back face repeats the same tiling on pts2 in reversed vertex order, so it faces
            // the opposite way.
            Write3DFACE(strBoxes, pts2[21], pts2[20], pts2[1], pts2[0], 2);

            for (var j = 1; j < 9; j++)
            {
                Write3DFACE(strBoxes, pts2[21 - j], pts2[20 - j], pts2[j + 1], pts2[j], 10);
            }

            Write3DFACE(strBoxes, pts2[12], pts2[11], pts2[10], pts2[9], 8);

            // Edge quads join consecutive outline points on both sides; the last face closes the
            // ring from point 21 back to point 0.
            for (var j = 0; j < 21; j++)
            {
                Write3DFACE(strBoxes, pts[j], pts[j + 1], pts2[j + 1], pts2[j], 10);
            }

            Write3DFACE(strBoxes, pts[21], pts[0], pts2[0], pts2[21], 10);
        }

        /// <summary>
        /// Draws an A8 extension bar (outer rounded bar) and the suspension interface under it,
        /// rotated by the first box's pointing angle. nType 0 centres it, while 1 and 2 shift it
        /// ±11.91 in sideways and 0.82 in down, for the two bars of a quad suspension.
        /// </summary>
        private void WriteA8_EB(int nType)
        {
            float fDivisor = 12.0F;

            if (OptionsMdl.Units == DataUnits.Metric)
                fDivisor *= M2Ft;

            // Rotation comes from box 0, so the bar follows the top box's tilt.
            var zq = ArrayMdl.Speakers[0].ActualPointingAngle;
            // Each profile has 15 points. Index 0 is the start end, 1–5 follow a quarter-arc in
            // 15° steps, 6 ends the arc, 7 is the mid peak, and 8–14 mirror 6–0 about the bar
            // centre. The A/B arrays are the two sides that each CalcPoints call fills.
            Point3d[] B0 = new Point3d[15];
            Point3d[] B2 = new Point3d[15];
            Point3d[] A0 = new Point3d[15];
            Point3d[] A2 = new Point3d[15];
            Point3d[] B1suspif = new Point3d[15];
            Point3d[] B1suspif_offset = new Point3d[15];
            Point3d[] A1suspif = new Point3d[15];
            Point3d[] A1suspif_offset = new Point3d[15];


            // Corner radii: FA6EB rounds the outer bar and FA6EBs the smaller suspension piece.
            float FA6EB = 0.65F / fDivisor;
            float FA6EBs = 0.4F / fDivisor;
            float APairSH = 3.526F / fDivisor;
            // Ysh and Zsh are reset each call, so a centred bar drawn after a side bar is not left
            // shifted.
            Ysh = 0;
            Zsh = 0;
            if (nType == 1)
            {
                Ysh = 11.91F / fDivisor;
                Zsh = 0.82F / fDivisor;
            }

            else if (nType == 2)
            {
                Ysh = -11.91F / fDivisor;
                Zsh = 0.82F / fDivisor;
            }

            // Lowering the base plane by Zsh is how types 1 and 2 sit 0.82 in lower than the
            // centred bar.
            APairSH = APairSH - Zsh;
            float cs = (float)Math.Cos(zq);
            float sn = (float)Math.Sin(zq);
            // LegThick is the bar thickness across Y; CalcPoints receives half of it. It is later
            // reused to hold half the suspension bar thickness.
            float LegThick = 1.022F / fDivisor;
            float SuspbarThick = 2.27F / fDivisor;
            float SuspbarWidth = 5.424F / fDivisor;
            float APairW = 3.7565F / fDivisor;
            float FA8EB = 2.0F / fDivisor;
            float FA8suspH = 3.592F / fDivisor;
            float hi = 28.91F / fDivisor;
            float mid = 14.985F / fDivisor;
            float EbSX = 12.55F / fDivisor;
            float EbWidth = 24.07F / fDivisor;


            // Fixed cosines and sines for 15°, 30°, 45°, 60° and 75°, used to place the arc points
            // without calling Math.Cos.
            const float co15 = 0.965925826F;
            const float si15 = 0.258819045F;
            const float co30 = 0.866025404F;
            const float si30 = 0.5F;
            const float co45 = 0.707106781F;
            const float si45 = 0.707106781F;
            const float co60 = 0.5F;
            const float si60 = 0.866025404F;
            const float co75 = 0.258819045F;
            const float si75 = 0.965925826F;


            // Bar start along X moves 0.64 in per extension-bar position from a 0.13 in inset;
            // e.g. position 1 in imperial gives 0.13 / 12 ≈ 0.0108 ft.
            float ebxsh = ((ConfigMdl.ExtBarPos - 1) * 0.640F + 0.130F) / fDivisor;
            // Location 1 measures the start from the other end of the frame (hi - mid), and the
            // peak offset EbSX is mirrored to hi - EbSX to match.
            if (ConfigMdl.ExtBarLocation == 1)
            {
                ebxsh = hi - mid - ((0.130F + (ConfigMdl.ExtBarPos - 1) * 0.640F) / fDivisor);
                EbSX = hi - EbSX;
            }

            // The outer bar spans from APairSH up to EBPlaneRear. A0/B0 trace its upper edge,
            // starting FA6EB below the top, and A2/B2 its lower edge, starting FA6EB above the
            // base.
            float EBPlaneRear = APairSH + APairW;
            float BoxAPlaneRear = EBPlaneRear - FA6EB;
            CalcPoints(A0, B0, 0, ebxsh, LegThick / 2, BoxAPlaneRear, cs, sn);
            float BoxBPlaneRear = APairSH + FA6EB;
            CalcPoints(A2, B2, 0, ebxsh, LegThick / 2, BoxBPlaneRear, cs, sn);

            // The arc centre sits FA6EB in from the start. The upper-edge points rise by FA6EB·sin
            // while the lower-edge points fall by it, so both ends are rounded to meet the top and
            // base planes at point 6.
            float arcX = ebxsh - FA6EB;
            float x15 = arcX + FA6EB * co15;
            float dz = FA6EB * si15;
            float zA15 = BoxAPlaneRear + dz;
            CalcPoints(A0, B0, 1, x15, LegThick / 2, zA15, cs, sn);
            float zB15 = BoxBPlaneRear - dz;
            CalcPoints(A2, B2, 1, x15, LegThick / 2, zB15, cs, sn);

            float x30 = arcX + FA6EB * co30;
            dz = FA6EB * si30;
            float zA30 = BoxAPlaneRear + dz;
            CalcPoints(A0, B0, 2, x30, LegThick / 2, zA30, cs, sn);
            float zB30 = BoxBPlaneRear - dz;
            CalcPoints(A2, B2, 2, x30, LegThick / 2, zB30, cs, sn);

            float x45 = arcX + FA6EB * co45;
            dz = FA6EB * si45;
            float zA45 = BoxAPlaneRear + dz;
            CalcPoints(A0, B0, 3, x45, LegThick / 2, zA45, cs, sn);
            float zB45 = BoxBPlaneRear - dz;
            CalcPoints(A2, B2, 3, x45, LegThick / 2, zB45, cs, sn);

            float x60 = arcX + FA6EB * co60;
            dz = FA6EB * si60;
            float zA60 = BoxAPlaneRear + dz;
            CalcPoints(A0, B0, 4, x60, LegThick / 2, zA60, cs, sn);
            float zB60 = BoxBPlaneRear - dz;
            CalcPoints(A2, B2, 4, x60, LegThick / 2, zB60, cs, sn);

            float x75 = arcX + FA6EB * co75;
            dz = FA6EB * si75;
            float zA75 = BoxAPlaneRear + dz;
            CalcPoints(A0, B0, 5, x75, LegThick / 2, zA75, cs, sn);
            float zB75 = BoxBPlaneRear - dz;
            CalcPoints(A2, B2, 5, x75, LegThick / 2, zB75, cs, sn);

            // Point 6 finishes the arc: the upper edge reaches EBPlaneRear and the lower edge
            // reaches APairSH.
            CalcPoints(A0, B0, 6, arcX, LegThick / 2, EBPlaneRear, cs, sn);
            CalcPoints(A2, B2, 6, arcX, LegThick / 2, APairSH, cs, sn);

            // Point 7 is a peak on the upper edge at EbSX from the start, raised to APairSH +
            // SuspbarWidth; the lower edge stays flat at the base there.
            float ebxPos = ebxsh - EbSX;
            float zTop = APairSH + SuspbarWidth;
            CalcPoints(A0, B0, 7, ebxPos, LegThick / 2, zTop, cs, sn);
            CalcPoints(A2, B2, 7, ebxPos, LegThick / 2, APairSH, cs, sn);

            // Subtracting from mirror = 2·ebxsh - hi reflects each X about ebxsh - hi/2, so point
            // 14 lands at ebxsh - hi, one frame length hi from point 0.
            float mirror = 2 * ebxsh - hi;
            CalcPoints(A0, B0, 8, mirror - arcX, LegThick / 2, EBPlaneRear, cs, sn);
            CalcPoints(A2, B2, 8, mirror - arcX, LegThick / 2, APairSH, cs, sn);
            CalcPoints(A0, B0, 9, mirror - x75, LegThick / 2, zA75, cs, sn);
            CalcPoints(A2, B2, 9, mirror - x75, LegThick / 2, zB75, cs, sn);
            CalcPoints(A0, B0, 10, mirror - x60, LegThick / 2, zA60, cs, sn);
            CalcPoints(A2, B2, 10, mirror - x60, LegThick / 2, zB60, cs, sn);
            CalcPoints(A0, B0, 11, mirror - x45, LegThick / 2, zA45, cs, sn);
            CalcPoints(A2, B2, 11, mirror - x45, LegThick / 2, zB45, cs, sn);
            CalcPoints(A0, B0, 12, mirror - x30, LegThick / 2, zA30, cs, sn);
            CalcPoints(A2, B2, 12, mirror - x30, LegThick / 2, zB30, cs, sn);
            CalcPoints(A0, B0, 13, mirror - x15, LegThick / 2, zA15, cs, sn);
            CalcPoints(A2, B2, 13, mirror - x15, LegThick / 2, zB15, cs, sn);
            CalcPoints(A0, B0, 14, mirror - ebxsh, LegThick / 2, BoxAPlaneRear, cs, sn);
            CalcPoints(A2, B2, 14, mirror - ebxsh, LegThick / 2, BoxBPlaneRear, cs, sn);

            // End caps at points 0 and 14 close the bar across its thickness, and faces for the
            // first and last arc segments close the sides there.
            Write3DFACE("Boxes", A0[0], A2[0], B2[0], B0[0], 10);
            Write3DFACE("Boxes", A2[0], A0[0], A0[1], A2[1], 4);
            Write3DFACE("Boxes", B0[0], B2[0], B2[1], B0[1], 4);
            Write3DFACE("Boxes", A2[13], A0[13], A0[14], A2[14], 1);
            Write3DFACE("Boxes", B0[13], B2[13], B2[14], B0[14], 1);
            Write3DFACE("Boxes", A2[14], A0[14], B0[14], B2[14], 10);

            // Upper and lower surface strips run between A and B along all 14 segments.
            for (var i = 0; i < 14; i++)
            {
                int j = i + 1;
                Write3DFACE("Boxes", A2[i], A2[j], B2[j], B2[i], 10);
                Write3DFACE("Boxes", A0[j], A0[i], B0[i], B0[j], 10);
            }

            // Side walls between the upper and lower edges for segments 1–12; segments 0–1 and
            // 13–14 are covered by the separate faces above.
            for (int i = 1; i < 13; i++)
            {
                var j = i + 1;
                Write3DFACE("Boxes", A2[i], A0[i], A0[j], A2[j], 5);
                Write3DFACE("Boxes", B0[i], B2[i], B2[j], B0[j], 5);
            }

            // The suspension piece is shorter (EbWidth instead of hi), so its start is moved in by
            // half the difference to keep it centred under the outer bar.
            ebxsh -= (hi - EbWidth) / 2;
            // Its top sits FA8EB above the base. Its lower profile (the _offset arrays) stays flat
            // at APairSH for every point, so the piece has a flat underside.
            EBPlaneRear = APairSH + FA8EB;
            BoxAPlaneRear = EBPlaneRear - FA6EBs;
            CalcPoints(A1suspif, B1suspif, 0, ebxsh, LegThick / 2, BoxAPlaneRear, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 0, ebxsh, LegThick / 2, APairSH, cs, sn);

            // Same quarter-arc construction as the outer bar, with the smaller radius FA6EBs and
            // only the upper edge rounded.
            arcX = ebxsh - FA6EBs;
            x15 = arcX + FA6EBs * co15;
            zA15 = BoxAPlaneRear + FA6EBs * si15;
            CalcPoints(A1suspif, B1suspif, 1, x15, LegThick / 2, zA15, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 1, x15, LegThick / 2, APairSH, cs, sn);

            x30 = arcX + FA6EBs * co30;
            zA30 = BoxAPlaneRear + FA6EBs * si30;
            CalcPoints(A1suspif, B1suspif, 2, x30, LegThick / 2, zA30, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 2, x30, LegThick / 2, APairSH, cs, sn);

            x45 = arcX + FA6EBs * co45;
            zA45 = BoxAPlaneRear + FA6EBs * si45;
            CalcPoints(A1suspif, B1suspif, 3, x45, LegThick / 2, zA45, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 3, x45, LegThick / 2, APairSH, cs, sn);

            x60 = arcX + FA6EBs * co60;
            zA60 = BoxAPlaneRear + FA6EBs * si60;
            CalcPoints(A1suspif, B1suspif, 4, x60, LegThick / 2, zA60, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 4, x60, LegThick / 2, APairSH, cs, sn);

            x75 = arcX + FA6EBs * co75;
            zA75 = BoxAPlaneRear + FA6EBs * si75;
            CalcPoints(A1suspif, B1suspif, 5, x75, LegThick / 2, zA75, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 5, x75, LegThick / 2, APairSH, cs, sn);

            CalcPoints(A1suspif, B1suspif, 6, arcX, LegThick / 2, EBPlaneRear, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 6, arcX, LegThick / 2, APairSH, cs, sn);

            // The peak reuses ebxPos from the outer bar, at height APairSH + FA8suspH.
            zTop = APairSH + FA8suspH;
            CalcPoints(A1suspif, B1suspif, 7, ebxPos, LegThick / 2, zTop, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 7, ebxPos, LegThick / 2, APairSH, cs, sn);

            // Mirrors about ebxsh - EbWidth/2, so point 14 is EbWidth from point 0.
            mirror = 2 * ebxsh - EbWidth;
            CalcPoints(A1suspif, B1suspif, 8, mirror - arcX, LegThick / 2, EBPlaneRear, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 8, mirror - arcX, LegThick / 2, APairSH, cs, sn);
            CalcPoints(A1suspif, B1suspif, 9, mirror - x75, LegThick / 2, zA75, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 9, mirror - x75, LegThick / 2, APairSH, cs, sn);
            CalcPoints(A1suspif, B1suspif, 10, mirror - x60, LegThick / 2, zA60, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 10, mirror - x60, LegThick / 2, APairSH, cs, sn);
            CalcPoints(A1suspif, B1suspif, 11, mirror - x45, LegThick / 2, zA45, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 11, mirror - x45, LegThick / 2, APairSH, cs, sn);
            CalcPoints(A1suspif, B1suspif, 12, mirror - x30, LegThick / 2, zA30, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 12, mirror - x30, LegThick / 2, APairSH, cs, sn);
            CalcPoints(A1suspif, B1suspif, 13, mirror - x15, LegThick / 2, zA15, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 13, mirror - x15, LegThick / 2, APairSH, cs, sn);
            CalcPoints(A1suspif, B1suspif, 14, mirror - ebxsh, LegThick / 2, BoxAPlaneRear, cs, sn);
            CalcPoints(A1suspif_offset, B1suspif_offset, 14, mirror - ebxsh, LegThick / 2, APairSH, cs, sn);

            // The suspension profile is copied into A0, A2, B0 and B2. The faces below pair these
            // with A1suspif and its partners, whose Y is then set to the wider suspension-bar
            // thickness.
            A1suspif.CopyTo(A0, 0);
            A1suspif_offset.CopyTo(A2, 0);
            B1suspif.CopyTo(B0, 0);
            B1suspif_offset.CopyTo(B2, 0);

            // From here LegThick holds half of SuspbarThick, for example 2.27 / 2 / 12 ≈ 0.0946 ft
            // in imperial.
            LegThick = SuspbarThick / 2;

            // Y is set directly rather than through CalcPoints: A arrays go to Ysh minus half the
            // bar thickness and B arrays to Ysh plus it, centring the piece on the bar's sideways
            // shift.
            for (var i = 0; i < A1suspif.Count(); i++)
            {
                A1suspif[i].Y = Ysh - LegThick;
                A1suspif_offset[i].Y = Ysh - LegThick;
                B1suspif[i].Y = Ysh + LegThick;
                B1suspif_offset[i].Y = Ysh + LegThick;
            }

            // End faces at points 0 and 14 and arc-segment faces close the shoulders between the
            // leg-width copies and the wider suspension outline.
            Write3DFACE("Boxes", A1suspif[0], A1suspif_offset[0], A2[0], A0[0], 8);
            Write3DFACE("Boxes", B0[0], B2[0], B1suspif_offset[0], B1suspif[0], 8);
            Write3DFACE("Boxes", A1suspif_offset[0], A1suspif[0], A1suspif[1], A1suspif_offset[1], 4);
            Write3DFACE("Boxes", B1suspif[0], B1suspif_offset[0], B1suspif_offset[1], B1suspif[1], 4);
            Write3DFACE("Boxes", A1suspif_offset[13], A1suspif[13], A1suspif[14], A1suspif_offset[14], 1);
            Write3DFACE("Boxes", B1suspif[13], B1suspif_offset[13], B1suspif_offset[14], B1suspif[14], 1);
            Write3DFACE("Boxes", A1suspif_offset[14], A1suspif[14], A0[14], A2[14], 2);
            Write3DFACE("Boxes", B2[14], B0[14], B1suspif[14], B1suspif_offset[14], 2);

            // Top surface strips join each wide-outline edge to the copied outline along all 14
            // segments, on the A and B sides.
            for (var i = 0; i < 14; i++)
            {
                var j = i + 1;
                Write3DFACE("Boxes", A1suspif[j], A1suspif[i], A0[i], A0[j], 10);
                Write3DFACE("Boxes", B0[j], B0[i], B1suspif[i], B1suspif[j], 10);
            }
            
            // Side walls of the wide outline for segments 1–12, between its flat underside and its
            // top edge.
            for (int i = 1; i < 13; i++)
            {
                var j = i + 1;
                Write3DFACE("Boxes", A1suspif_offset[i], A1suspif[i], A1suspif[j], A1suspif_offset[j], 5);
                Write3DFACE("Boxes", B1suspif[i], B1suspif_offset[i], B1suspif_offset[j], B1suspif[j], 5);
            }
            
            // Two bottom faces join the flat underside from point 0 to point 14 on each side.
            Write3DFACE("Boxes", B2[0], B2[14], B1suspif_offset[14], B1suspif_offset[0], 0);    
            Write3DFACE("Boxes", A2[0], A1suspif_offset[0], A1suspif_offset[14], A2[14], 0);    
        }
    }
}
