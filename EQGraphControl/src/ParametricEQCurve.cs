/*
 * Models one parametric EQ band as a curve on a frequency/gain graph. It turns the band's settings
 * into filter coefficients, evaluates the response for drawing and hit testing, and lets the user
 * reshape the band by dragging nubs. Each setter for type, gain, center frequency, Q or slope
 * stores the value, calls ComputeCoefficients and then InvalidateHelper, which keeps the
 * coefficients and the left/right Q frequencies in step with the settings. DrawNubs calls
 * ComputeNubs, and PointOnNubs hit-tests the positions that call stores. PointOnNubs records the
 * nub under the cursor, and Drag maps later cursor positions back into new settings. When IsSRX is
 * set, gain is clamped to ±16 dB, and fixed per-half-dB coefficient tables replace the biquad
 * evaluation.
 */
using LACUtilities;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Numerics;

namespace EQGraphControl
{
    /// <summary>
    /// Holds the band settings in protected fields behind recomputing properties, along with the
    /// last computed coefficients and the nub positions. Nub positions are graph-area pixels
    /// without the margins that drawing adds. Several drawing and mouse paths (Draw, ComputeNubs,
    /// DrawLabels, PointOnNubs) dereference _parentGraph or _parentChannel without a null check.
    /// Both must therefore be set before those paths run.
    /// </summary>
    public class ParametricEQCurve : EQCurve
    {
        /// <summary>
        /// Drag acts only on CENTER_NUB, LEFT_Q_NUB and RIGHT_Q_NUB. With NONE selected, Drag
        /// changes no setting but still calls Invalidate.
        /// </summary>
        public enum SelectedNub
        {
            NONE,           // no nub selected
            CENTER_NUB,     // center f/gain nub selected
            RIGHT_Q_NUB,    // right Q/freq nub selected
            LEFT_Q_NUB    // left Q/freq nub selected
        }

        /// <summary>
        /// Band gain before the channel's bandpass gain is added. On the IsSRX path, both
        /// ComputeCoefficients and ComputeGain clamp it in place to the range −16 to +16.
        /// </summary>
        protected double _gainDB;          // gain in dB
        /// <summary>
        /// Its integer value indexes FilterMath._filterSpecs, which supplies the genus, the short
        /// label and the Q/slope flag for this type.
        /// </summary>
        protected FilterType _filterType = FilterType.PARAMETRIC_2;
        protected double _centerFreq = 1000;   // in hertz
        /// <summary>
        /// Used directly for genera other than SHELF and LINKWITZ_RILEY. Those two genera derive a
        /// Q from _slope and the current gain instead.
        /// </summary>
        protected double _Q = 4;
        /// <summary>
        /// Converted to a Q by FilterMath.SlopeToQ for shelf and Linkwitz-Riley types. Dragging a
        /// shelf side nub writes it back through FilterMath.QToSlope.
        /// </summary>
        protected double _slope = 4;
        /// <summary>
        /// The Q frequencies are outputs of ComputeCoefficients, not inputs. ComputeNubs reads them
        /// to place the side nubs, and they are recomputed whenever any setting changes.
        /// </summary>
        protected double _leftQFreq;       // in hertz
        protected double _rightQFreq;      // in hertz
        /// <summary>
        /// Nub centers are graph-area pixels set by ComputeNubs. DrawNubs adds MarginLeft and
        /// MarginTop when painting, and PointOnNubs compares against these unoffset values.
        /// </summary>
        protected PointF _centerNub;
        protected PointF _leftNub;
        protected PointF _rightNub;
        /// <summary>
        /// The nub Drag moves. It is set through SetCurrentNub or by a PointOnNubs call with latch
        /// true.
        /// </summary>
        protected SelectedNub _selectedNub;
        protected SelectedNub _overNub;    // nub we are currently over
        /// <summary>
        /// Null until ComputeCoefficients first runs outside initialization. While null, Draw
        /// paints nothing, ComputeGain returns 1, and ComputeGainPhase returns magnitude 1 with
        /// phase 0.
        /// </summary>
        protected BiquadCoeff[] _biquadCoeffs;

        protected const float _activeStateCacheUnused = -1;
        protected const float _freqStateCacheUnused = -1;
        protected const float _gainStateCacheUnused = -1;
        protected const float _QStateCacheUnused = -1;
        protected const float _slopeStateCacheUnused = -1;
        protected const float _filterTypeStateCacheUnused = -1;

        /// <summary>
        /// These fields refer to the static arrays declared at the end of the class. Arrays are
        /// reference types, so all instances share the same table data rather than holding copies.
        /// </summary>
        private readonly double[,] Fdata = Fparams;
        /// <summary>
        /// CoeffShelf and CoeffParam are the two tables whose responses the IsSRX branch of
        /// ComputeGain multiplies together.
        /// </summary>
        private readonly double[,] CoeffShelf = Coeff1;
        private readonly double[,] CoeffParam = Coeff2;

        /// <summary>
        /// A new band starts active at 1 kHz with +10 dB gain and Q 4. Its slope of 4 comes from
        /// the field initializer.
        /// </summary>
        public ParametricEQCurve()
        {
            _active = true;
            _centerFreq = 1000;
            _gainDB = 10;
            _Q = 4;
            _curveType = CurveType.PARAMETRIC_EQ;
            // Filter is assigned last, so its setter computes coefficients once the center
            // frequency, gain and Q already hold their defaults.
            Filter = FilterType.PARAMETRIC_2;
        }

        /// <summary>
        /// Copies another band's state into a new curve. curve._biquadCoeffs must be non-null
        /// because Clone is called on it directly. Array.Clone returns a new array holding the same
        /// elements.
        /// </summary>
        public ParametricEQCurve(ParametricEQCurve curve)
        {
            Height = curve.Height;
            Width = curve.Width;
            Active = curve.Active;
            BandNumber = curve.BandNumber;
            _biquadCoeffs = (BiquadCoeff[])curve._biquadCoeffs.Clone();
            BlockLabel = curve.BlockLabel;
            // Every property setter in this sequence recomputes coefficients from whatever has
            // been copied so far, so each intermediate result is replaced by the next. By the time
            // Slope is assigned, the type, gain, frequency and Q all match the source, and that
            // last computation is the one kept. If _inInitialization is set, every recomputation
            // returns early and the cloned array stays.
            CenterFreq = curve.CenterFreq;
            _centerNub = curve._centerNub;
            _channelNumber = curve._channelNumber;
            // Builds FilterMath's spec table. CurveGenus and the other spec-reading properties
            // also build it lazily whenever they find it null.
            FilterMath.InitFilterSpecs();
            _curveType = curve.CurveType;
            CurveLabel = curve.CurveLabel;
            CurveIndex = curve.CurveIndex;
            Site = curve.Site;
            Filter = curve.Filter;
            GainDB = curve.GainDB;
            // The Q frequencies and nub positions are copied as stored. Any setter call that does
            // not return early recomputes the Q frequencies, and the next ComputeNubs recomputes
            // the nub positions.
            _leftQFreq = curve._leftQFreq;
            _leftNub = curve._leftNub;
            _parentChannel = curve._parentChannel;
            ParentGraph = curve.ParentGraph;
            Q = curve.Q;
            _rightQFreq = curve._rightQFreq;
            _rightNub = curve._rightNub;
            _selectedNub = curve._selectedNub;
            Slope = curve.Slope;
        }

        // Properties - Browsable
        #region Browsable Properties

        [Category("Filter Values")]
        [PropertyOrder(100)]
        [DisplayName("Filter Type")]
        [Description("The type of filter for this PEQ band.")]
        [TypeConverter(typeof(FilterTypeConverter))]
        [DefaultValue(FilterType.PARAMETRIC_2)]
        public FilterType Filter
        {
            get { return _filterType; }
            set
            {
                // A new type can change the genus. That switches ComputeCoefficients between the Q
                // path and the slope path, and changes the fill style and which nubs and drag
                // rules apply.
                _filterType = value;
                ComputeCoefficients();
                InvalidateHelper();
            }
        }

        [Category("Filter Values")]
        [PropertyOrder(110)]
        [DisplayName("Gain")]
        [Description("This PEQ band's gain in dB.")]
        [DefaultValue(10)]
        public double GainDB
        {
            get { return _gainDB; }
            set
            {
                // No range check is made here. A value of 0 makes IsFilterUsed false for
                // parametric, notch and shelf genera, and makes PointOnCurve return false for any
                // genus.
                _gainDB = value;
                ComputeCoefficients();
                InvalidateHelper();
            }
        }

        [Category("Filter Values")]
        [PropertyOrder(120)]
        [DisplayName("Center Frequency")]
        [Description("This PEQ band's center frequency in Hz.")]
        [DefaultValue(1000)]
        public double CenterFreq
        {
            get { return _centerFreq; }
            set
            {
                // Stored without a range check and passed straight into the coefficient and
                // Q-frequency calculations.
                _centerFreq = value;
                ComputeCoefficients();
                InvalidateHelper();
            }
        }

        [Category("Filter Values")]
        [PropertyOrder(130)]
        [DisplayName("Q")]
        [Description("This PEQ band's Q (bell).")]
        [DefaultValue(4)]
        public double Q
        {
            get { return _Q; }
            set
            {
                // Ignored by the coefficient math for shelf and Linkwitz-Riley genera, which take
                // their Q from Slope. Values written by Drag are capped at 35, but this setter
                // accepts any value.
                _Q = value;
                ComputeCoefficients();
                InvalidateHelper();
            }
        }

        [Category("Filter Values")]
        [PropertyOrder(140)]
        [DisplayName("Slope")]
        [Description("This PEQ band's slope (shelf)")]
        [DefaultValue(4)]
        public double Slope
        {
            get { return _slope; }
            set
            {
                // Only the SHELF and LINKWITZ_RILEY genera use it. ComputeCoefficients combines it
                // with the current gain to get their Q, so changing the gain alone also moves a
                // shelf's Q frequencies.
                _slope = value;
                ComputeCoefficients();
                InvalidateHelper();
            }
        }

        [Category("Filter Values")]
        [PropertyOrder(150)]
        [DisplayName("Active")]
        [Description("Is this PEQ band enabled?")]
        [DefaultValue(true)]
        public override bool Active
        {
            get { return _active; }
            set
            {
                // Only a redraw is needed because the coefficients do not depend on the active
                // flag.
                _active = value;
                InvalidateHelper();
            }
        }

        #endregion

        // Properties - Not Browsable
        #region Non-Browsable Properties

        [Browsable(false)]
        public SelectedNub CurrentNub
        {
            get { return _selectedNub; }
        }

        /// <summary>
        /// Lets the owner pick the nub Drag acts on without a hit test, or clear the choice with
        /// NONE.
        /// </summary>
        public void SetCurrentNub(SelectedNub nub)
        {
            _selectedNub = nub;
        }

        [Browsable(false)]
        public SelectedNub OverNub
        {
            // Hover state. Unlike CurrentNub, it is updated on every PointOnNubs call, including
            // calls with latch false.
            get { return _overNub; }   // set by PointOnNubs call
        }

		[Browsable(false)]
        public bool UsesQSlopeParams
        {
            get
            {
                // Builds the spec table on first use if nothing has done so yet. CurveGenus and
                // FilterTypeLabelShort repeat the same check before indexing.
                if (FilterMath._filterSpecs == null)
                {
                    FilterMath.InitFilterSpecs();
                }

                // Indexing by the enum's integer value means the spec table's order must follow
                // the order of FilterType.
                return FilterMath._filterSpecs[(int)_filterType]._useQSlope;
            }
        }

        [Browsable(false)]
        public FilterGenus CurveGenus
        {
            get
            {
                if (FilterMath._filterSpecs == null)
                {
                    FilterMath.InitFilterSpecs();
                }

                // The genus, rather than the specific type, decides the fill style, which nubs
                // show, how Drag converts nub positions, and whether Q or slope feeds
                // ComputeCoefficients.
                return FilterMath._filterSpecs[(int)_filterType]._genus;
            }
        }

        [Browsable(false)]
        public string FilterTypeLabelShort
        {
            get
            {
                if (FilterMath._filterSpecs == null)
                {
                    FilterMath.InitFilterSpecs();
                }

                // Same lookup pattern, returning the spec table's short label for the current
                // type.
                return FilterMath._filterSpecs[(int)_filterType]._shortLabel;
            }
        }

        [Browsable(false)]
        public override bool IsFilterUsed
        {
            get
            {
                // The base class rules on the band first. Only a band it accepts reaches the gain
                // test below.
                if (!base.IsFilterUsed)
                {
                    return false;
                }

                FilterGenus genus = CurveGenus;

                // Bell, notch and shelf genera have no effect at 0 dB, so they count as unused.
                // Every other genus counts as used at any gain, including 0.
                if ((genus == FilterGenus.PARAMETRIC) ||
                    (genus == FilterGenus.NOTCH) ||
                    (genus == FilterGenus.SHELF)
                    )
                {
                    if (_gainDB == 0)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        [Browsable(false)]
        public override bool IsWorthDrawing
        {
            get
            {
                // Without a graph to map coordinates and a channel to supply the bandpass gain,
                // there is nothing to draw against.
                if (_parentGraph == null || _parentChannel == null)
                {
                    return false;
                }

                // When the graph forces nubs and labels to show, this overrides both the base
                // check and the zero-gain tests below.
                if (_parentGraph.AlwaysDrawNubsAndLabels)
                {
                    return true;
                }

                if (!base.IsWorthDrawing)
                {
                    return false;
                }

                CurveFillStyle fillStyle = FillStyle;

                // ZERO_FILL shades down to the 0 dB line, so the band is skipped only when its
                // gain and the channel's bandpass gain are both 0. BANDPASS_FILL shades to the
                // bandpass line, so the band's own zero gain is enough to skip it. BASE_FILL is
                // never skipped here.
                if (fillStyle == CurveFillStyle.ZERO_FILL)
                {
                    if ((_gainDB == 0) && (_parentChannel.BandpassGain == 0))
                    {
                        return false;
                    }
                }
                else if (fillStyle == CurveFillStyle.BANDPASS_FILL)
                {
                    if (_gainDB == 0)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        #endregion
        
        // Draw code
        #region Drawing

        public override void Draw(Graphics graphGr)
        {
            // Samples the response at every pixel column from 0 to Width inclusive and adds the
            // bandpass gain. It then closes the outline with two baseline points so FillPolygon
            // shades between the curve and the baseline. _parentGraph must be set. Example: Width
            // 400 gives 401 curve points plus 2 baseline points, 403 in all, which is why the
            // buffer holds Width + 3.
            if (_biquadCoeffs == null)
            {
                return;
            }

            // The point buffer is reused across calls and replaced only when Width has changed.
            if (_points == null || (_points.Length != (Width + 3)))
            {
                _points = new PointF[Width + 3];
            }

            double bandPassGain = 0;

            if (_parentChannel != null)
            {
                bandPassGain = _parentChannel.BandpassGain;
            }

            // gainBelow is the baseline Y for the closing edge. A fill style other than the three
            // handled here leaves it at 0.
            float gainBelow = 0;

            CurveFillStyle fillStyle = FillStyle;

            if (fillStyle == CurveFillStyle.ZERO_FILL)
            {
                gainBelow = _parentGraph.ConvertGainToY(0);
            }
            else if (fillStyle == CurveFillStyle.BANDPASS_FILL)
            {
                gainBelow = _parentGraph.ConvertGainToY(bandPassGain);
            }
            else if (fillStyle == CurveFillStyle.BASE_FILL)
            {
                gainBelow = _parentGraph.ConvertGainToY(_parentGraph.MinGain);
            }

            int count = 0;
            // x0 is the pixel column nearest the center frequency, found by rounding
            // ConvertFreqToX.
            int x0 = (int)Math.Round((double)_parentGraph.ConvertFreqToX(CenterFreq));
            int xAxis = 0;
            int xAxisOffset = _parentGraph.MarginLeft;
            int yAxisOffset = _parentGraph.MarginTop;

            for (; xAxis <= Width; xAxis++)
            {
                double dbInDouble;

                // At the center column the exact CenterFreq is evaluated instead of that column's
                // converted frequency. This makes the drawn peak or dip reach the band's full gain
                // even when no pixel maps exactly onto the center.
                if (xAxis != x0)
                {
                    dbInDouble = ComputeGainDB(_parentGraph.ConvertXToFreq(xAxis)) + bandPassGain;
                }
                else
                {
                    dbInDouble = ComputeGainDB(CenterFreq) + bandPassGain;
                }

                float dbInFloat = _parentGraph.ConvertGainToY(dbInDouble);
                // Margins are added here, so _points holds control coordinates, unlike the nub
                // fields.
                _points[count].X = xAxis + xAxisOffset;
                _points[count].Y = dbInFloat + yAxisOffset;
                count++;
            }

            // After the loop, count equals Width + 1. The closing points go to the right edge and
            // then the left edge at the baseline, so the polygon returns along the bottom before
            // FillPolygon joins it to the first point.
            _points[count].X = Width + xAxisOffset;
            _points[count].Y = gainBelow + yAxisOffset;
            _points[count + 1].X = xAxisOffset;
            _points[count + 1].Y = gainBelow + yAxisOffset;

            SolidBrush fillBrush = new SolidBrush(AdjustColorReguardless(_color, ColorMatrix));

            // FillPolygon gets a copy holding exactly count + 2 points.
            PointF[] points = new PointF[count + 2];

            for (int i = 0; i < (count + 2); i++)
            {
                points[i] = _points[i];
            }

            graphGr.FillPolygon(fillBrush, points);
            fillBrush.Dispose();
        }
        #endregion
        

        /// <summary>
        /// Bell, notch and shelf bands follow the graph's PeqFillStyle setting. Any other genus,
        /// such as Linkwitz-Riley or variable Q, always fills down to the graph's MinGain line.
        /// Draw, IsWorthDrawing and PointOnCurve all branch on this value, so changing it changes
        /// both what is painted and what counts as a hit.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        private CurveFillStyle FillStyle
        {
            get
            {
                CurveFillStyle fillStyle;
                FilterGenus genus = CurveGenus;

                if ((genus == FilterGenus.PARAMETRIC) || (genus == FilterGenus.NOTCH) || (genus == FilterGenus.SHELF))
                {
                    fillStyle = _parentGraph.PeqFillStyle;
                }
                else
                {
                    fillStyle = CurveFillStyle.BASE_FILL;
                }

                return fillStyle;
            }
        }


        // computed delta is used when compute the curve points
        public override int ComputeSampleDelta(int x)
        {
            // Returns how many pixels to step from x before the next sample, keeping steps fine
            // near the center pixel and coarser far from it. Without a parent graph every pixel is
            // sampled.
            if (_parentGraph == null)
            {
                return 1;
            }

            int delta;
            int px = (int)Math.Abs(_parentGraph.ConvertFreqToX(CenterFreq) - x);

            // Beyond 20 pixels from center, the coarse step is twice SampleRate. If that step
            // would bring the distance under 20, it is cut to px − 20, with a minimum of 1.
            // Example: SampleRate 5 gives 10. At px 25, 25 − 10 = 15 < 20, so the step becomes 5.
            // At px 21 it becomes 1.
            if (px > 20)
            {
                delta = _parentGraph.SampleRate * 2;

                if ((px - delta) < 20)
                {
                    delta = Math.Max(px - 20, 1);
                }
            }
            else if (px > 10)
            {
                // From 11 to 20 pixels away, the step is SampleRate capped at 2. Within 10 pixels
                // every pixel is sampled.
                delta = Math.Min(_parentGraph.SampleRate, 2);
            }
            else
            {
                delta = 1;
            }

            // The final step is trimmed so x + delta lands exactly on GraphWidth instead of
            // passing it. An x already at or beyond GraphWidth keeps its step unchanged.
            if (x < _parentGraph.GraphWidth)
            {
                if ((delta + x) > _parentGraph.GraphWidth)
                {
                    delta = _parentGraph.GraphWidth - x;
                }
            }

            return delta;
        }

        // should we should draw the nubs?
        protected bool ShouldDrawNubs()
        {
            // Without a graph there is nowhere to draw nubs. PointOnNubs also uses this check, so
            // hidden nubs cannot be grabbed.
            if (_parentGraph == null)
            {
                return false;
            }

            if (_parentGraph.AlwaysDrawNubsAndLabels)
            {
                return true;
            }

            bool drawNubs = true;

            // A NubDrawWhen value not listed, such as SECONDARYWHENSELECTED, leaves drawNubs true.
            // DrawNubs then applies that setting to the side nubs only.
            switch (_parentGraph.NubDrawPeqWhen)
            {
                case NubDrawWhen.NEVER:
                    drawNubs = false;
                    break;
                case NubDrawWhen.SELECTED:
                    drawNubs = IsSelected;
                    break;
                case NubDrawWhen.ACTIVE:
                    drawNubs = Active;
                    break;
                case NubDrawWhen.ALWAYS:
                    drawNubs = true;
                    break;
            }

            return drawNubs;
        }

        // compute nub positions
        protected void ComputeNubs()
        {
            // Places the nubs in graph-area pixels and requires both _parentGraph and
            // _parentChannel. A nub the current NubDrawPeqWhich setting excludes keeps its
            // previous position, and PointOnNubs skips the same nubs, so old positions are never
            // hit-tested.
            double combinedGain = _parentChannel.BandpassGain + GainDB;

            // The center nub is also placed in SECONDARY mode for Q/slope types, because the
            // non-bell branch below can place the side nubs relative to _centerNub.X.
            if (_parentGraph.NubDrawPeqWhich == NubDrawWhich.ALL ||
                _parentGraph.NubDrawPeqWhich == NubDrawWhich.PRIMARY ||
                (UsesQSlopeParams && _parentGraph.NubDrawPeqWhich == NubDrawWhich.SECONDARY))
            {
                _centerNub.X = _parentGraph.ConvertFreqToX(CenterFreq);
                // Y uses the band gain plus the bandpass gain, so the nub sits on the displayed
                // peak rather than on the band's own gain.
                _centerNub.Y = _parentGraph.ConvertGainToY(combinedGain);
            }

            if (UsesQSlopeParams &&
                (_parentGraph.NubDrawPeqWhich == NubDrawWhich.ALL || _parentGraph.NubDrawPeqWhich == NubDrawWhich.SECONDARY))
            {
                FilterGenus genus = CurveGenus;

                if (genus == FilterGenus.PARAMETRIC || genus == FilterGenus.NOTCH)
                {
                    // Parametric and notch filters scoot their left and right nubs up or down a little
                    // in the event of a big boost or cut on the parent curve

                    float leftNubGain;
                    
                    if (genus == FilterGenus.PARAMETRIC)
                    {
                        // For a bell, a boost of at least 6 dB over the bandpass level puts the
                        // side nubs 3 dB below the combined peak. A cut of at least 6 dB puts them
                        // 3 dB above it, and anything in between puts them at half the combined
                        // gain. Example: bandpass 0 and gain +12 put the side nubs at 9 dB, while
                        // gain +4 puts them at 2 dB.
                        if (GainDB >= _parentChannel.BandpassGain + 6)
                        {
                            leftNubGain = _parentGraph.ConvertGainToY(combinedGain - 3);
                        }
                        else if (GainDB <= _parentChannel.BandpassGain - 6)
                        {
                            leftNubGain = _parentGraph.ConvertGainToY(combinedGain + 3);
                        }
                        else
                        {
                            leftNubGain = _parentGraph.ConvertGainToY(combinedGain / 2);
                        }
                    }
                    else
                    {
                        // A notch instead pins its side nubs 3 dB above or below the bandpass
                        // level itself, independent of how deep the band goes.
                        if (GainDB >= _parentChannel.BandpassGain + 6)
                        {
                            leftNubGain = _parentGraph.ConvertGainToY(_parentChannel.BandpassGain + 3);
                        }
                        else if (GainDB <= _parentChannel.BandpassGain - 6)
                        {
                            leftNubGain = _parentGraph.ConvertGainToY(_parentChannel.BandpassGain - 3);
                        }
                        else
                        {
                            leftNubGain = _parentGraph.ConvertGainToY(combinedGain / 2);
                        }
                    }

                    // The selected band uses the larger diameter, matching the size DrawNubs draws
                    // before any DrawLargeNubs scaling.
                    float diameter;

                    if (IsSelected)
                    {
                        diameter = _parentGraph.NubDiameterEx;
                    }
                    else
                    {
                        diameter = _parentGraph.NubDiameter;
                    }

                    // The side nubs are pushed one diameter outward from the Q frequencies, which
                    // keeps them apart from the center nub on narrow bands. Drag subtracts the
                    // same diameter when converting a side-nub position back into Q. Both side
                    // nubs share one Y.
                    _leftNub.X = _parentGraph.ConvertFreqToX(_leftQFreq) - diameter;
                    _leftNub.Y = leftNubGain;
                    _rightNub.X = _parentGraph.ConvertFreqToX(_rightQFreq) + diameter;
                    _rightNub.Y = leftNubGain;
                }
                else
                {
                    // Shelf, Linkwitz-Riley, variable-Q and any other non-bell genus place the
                    // side nubs at the Q frequencies with no diameter offset. When nubs are forced
                    // visible and the gain is 0, they sit 23 pixels either side of the center nub
                    // instead.
                    if (_parentGraph.AlwaysDrawNubsAndLabels && GainDB == 0)
                    {
                        _leftNub.X = _centerNub.X - 23;
                        _rightNub.X = _centerNub.X + 23;
                    }
                    else
                    {
                        _leftNub.X = _parentGraph.ConvertFreqToX(_leftQFreq);
                        _rightNub.X = _parentGraph.ConvertFreqToX(_rightQFreq);
                    }

                    // Y is read from the band's own response at each Q frequency plus the bandpass
                    // gain, so these nubs ride on the drawn curve.
                    _leftNub.Y = _parentGraph.ConvertGainToY(ComputeGainDB(_leftQFreq) + _parentChannel.BandpassGain);
                    _rightNub.Y = _parentGraph.ConvertGainToY(ComputeGainDB(_rightQFreq) + _parentChannel.BandpassGain);
                }
            }
        }

        public override void DrawNubs(Graphics graphGr)
        {
            if (!ShouldDrawNubs())
            {
                return;
            }

            // Positions are recomputed on every paint, so a PointOnNubs call after drawing
            // hit-tests exactly what was shown.
            ComputeNubs();

            // Margins are added only when painting. The stored nub positions and the hit test both
            // work without them.
            int marginLeft = _parentGraph != null ? _parentGraph.MarginLeft : 0;
            int marginTop = _parentGraph != null ? _parentGraph.MarginTop : 0;

            AdjustColor(_color, ColorMatrix);

            // Each nub outline is stroked twice: first with a 2.5-pixel pen in a color built from
            // the back color, then with a 1-pixel gray pen. This gives a halo around the gray
            // outline.
            Pen blackPen = new Pen(ColorUtility.Instance.GetDrawingColor("GrayColor"), 1);
            Color backColor = _parentGraph.BackColor;
            Pen fillPen = new Pen(ColorUtility.Instance.GetDrawingColor(190, backColor.R, backColor.G, backColor.B), 2.5f);

            float diameter;

            if (IsSelected)
            {
                diameter = _parentGraph.NubDiameterEx;
            }
            else
            {
                diameter = _parentGraph.NubDiameter;
            }

            // DrawLargeNubs enlarges the drawn nubs by half again. PointOnNubs still uses half of
            // NubDiameterEx as its hit radius regardless.
            if (_parentGraph.DrawLargeNubs)
            {
                diameter *= 1.5f;
            }

            float radius = diameter / 2;

            if (_parentGraph.NubDrawPeqWhich == NubDrawWhich.ALL ||
                _parentGraph.NubDrawPeqWhich == NubDrawWhich.PRIMARY)
            {
                NubDrawStyle nubDrawStylePeqPrimary = _parentGraph.NubDrawStylePeqPrimary;

                // SQUARE, DIAMOND and POINTER are drawn as line segments around the nub center.
                // POINTER is a triangle with its apex radius pixels above the center. A style not
                // handled here draws no primary nub.
                switch (nubDrawStylePeqPrimary)
                {
                    case NubDrawStyle.CIRCLE:
                        graphGr.DrawEllipse(fillPen, _centerNub.X - radius + marginLeft, _centerNub.Y - radius + marginTop, diameter, diameter);
                        graphGr.DrawEllipse(blackPen, _centerNub.X - radius + marginLeft, _centerNub.Y - radius + marginTop, diameter, diameter);
                        break;

                    case NubDrawStyle.SQUARE:
                        graphGr.DrawLine(fillPen, _centerNub.X - radius + marginLeft, _centerNub.Y - radius + marginTop, _centerNub.X + radius + marginLeft, _centerNub.Y - radius + marginTop);
                        graphGr.DrawLine(fillPen, _centerNub.X + radius + marginLeft, _centerNub.Y - radius + marginTop, _centerNub.X + radius + marginLeft, _centerNub.Y + radius + marginTop);
                        graphGr.DrawLine(fillPen, _centerNub.X + radius + marginLeft, _centerNub.Y + radius + marginTop, _centerNub.X - radius + marginLeft, _centerNub.Y + radius + marginTop);
                        graphGr.DrawLine(fillPen, _centerNub.X - radius + marginLeft, _centerNub.Y + radius + marginTop, _centerNub.X - radius + marginLeft, _centerNub.Y - radius + marginTop);
                        graphGr.DrawLine(blackPen, _centerNub.X - radius + marginLeft, _centerNub.Y - radius + marginTop, _centerNub.X + radius + marginLeft, _centerNub.Y - radius + marginTop);
                        graphGr.DrawLine(blackPen, _centerNub.X + radius + marginLeft, _centerNub.Y - radius + marginTop, _centerNub.X + radius + marginLeft, _centerNub.Y + radius + marginTop);
                        graphGr.DrawLine(blackPen, _centerNub.X + radius + marginLeft, _centerNub.Y + radius + marginTop, _centerNub.X - radius + marginLeft, _centerNub.Y + radius + marginTop);
                        graphGr.DrawLine(blackPen, _centerNub.X - radius + marginLeft, _centerNub.Y + radius + marginTop, _centerNub.X - radius + marginLeft, _centerNub.Y - radius + marginTop);
                        break;

                    case NubDrawStyle.DIAMOND:
                        graphGr.DrawLine(fillPen, _centerNub.X + marginLeft, _centerNub.Y - radius + marginTop, _centerNub.X + radius + marginLeft, _centerNub.Y + marginTop);
                        graphGr.DrawLine(fillPen, _centerNub.X + radius + marginLeft, _centerNub.Y + marginTop, _centerNub.X + marginLeft, _centerNub.Y + radius + marginTop);
                        graphGr.DrawLine(fillPen, _centerNub.X + marginLeft, _centerNub.Y + radius + marginTop, _centerNub.X - radius + marginLeft, _centerNub.Y + marginTop);
                        graphGr.DrawLine(fillPen, _centerNub.X - radius + marginLeft, _centerNub.Y + marginTop, _centerNub.X + marginLeft, _centerNub.Y - radius + marginTop);
                        graphGr.DrawLine(blackPen, _centerNub.X + marginLeft, _centerNub.Y - radius + marginTop, _centerNub.X + radius + marginLeft, _centerNub.Y + marginTop);
                        graphGr.DrawLine(blackPen, _centerNub.X + radius + marginLeft, _centerNub.Y + marginTop, _centerNub.X + marginLeft, _centerNub.Y + radius + marginTop);
                        graphGr.DrawLine(blackPen, _centerNub.X + marginLeft, _centerNub.Y + radius + marginTop, _centerNub.X - radius + marginLeft, _centerNub.Y + marginTop);
                        graphGr.DrawLine(blackPen, _centerNub.X - radius + marginLeft, _centerNub.Y + marginTop, _centerNub.X + marginLeft, _centerNub.Y - radius + marginTop);
                        break;

                    case NubDrawStyle.POINTER:
                        graphGr.DrawLine(fillPen, _centerNub.X + marginLeft, _centerNub.Y - radius + marginTop, _centerNub.X + radius + marginLeft, _centerNub.Y + radius + marginTop);
                        graphGr.DrawLine(fillPen, _centerNub.X + radius + marginLeft, _centerNub.Y + radius + marginTop, _centerNub.X - radius + marginLeft, _centerNub.Y + radius + marginTop);
                        graphGr.DrawLine(fillPen, _centerNub.X - radius + marginLeft, _centerNub.Y + radius + marginTop, _centerNub.X + marginLeft, _centerNub.Y - radius + marginTop);
                        graphGr.DrawLine(blackPen, _centerNub.X + marginLeft, _centerNub.Y - radius + marginTop, _centerNub.X + radius + marginLeft, _centerNub.Y + radius + marginTop);
                        graphGr.DrawLine(blackPen, _centerNub.X + radius + marginLeft, _centerNub.Y + radius + marginTop, _centerNub.X - radius + marginLeft, _centerNub.Y + radius + marginTop);
                        graphGr.DrawLine(blackPen, _centerNub.X - radius + marginLeft, _centerNub.Y + radius + marginTop, _centerNub.X + marginLeft, _centerNub.Y - radius + marginTop);
                        break;

                    case NubDrawStyle.CIRCLEDNUMBER:
                        {
                            // The circled-number style fills a disc 2.5 times the nub diameter in
                            // the band's color at full opacity. It outlines the disc only for the
                            // selected band and writes the curve label inside in white. DrawLabels
                            // returns early for this style because the disc already carries the
                            // label.
                            Color fillColor = ColorUtility.Instance.GetDrawingColor(255, _color.R, _color.G, _color.B);

                            float bigDiameter = diameter * 2.5f;
                            float bigRadius = bigDiameter / 2;

                            graphGr.FillEllipse(new SolidBrush(fillColor), 
                                _centerNub.X - bigRadius + marginLeft, 
                                _centerNub.Y - bigRadius + marginTop, 
                                bigDiameter, 
                                bigDiameter);

                            if (IsSelected)
                            {
                                graphGr.DrawEllipse(blackPen, 
                                    _centerNub.X - bigRadius + marginLeft,
                                    _centerNub.Y - bigRadius + marginTop, 
                                    bigDiameter, 
                                    bigDiameter);
                            }

                            // The text origin is moved left by half the disc radius and up by 0.7
                            // of it to place the label near the disc's middle. Example: diameter 8
                            // gives a disc of 20 and a radius of 10, so the text starts 5 pixels
                            // left and 7 pixels above the center.
                            graphGr.DrawString(_curveLabel.ToString(), 
                                _parentGraph.CurveFont, 
                                ColorUtility.Instance.GetFixedBrush("WhiteColor"),
                                _centerNub.X + marginLeft - bigRadius / 2, 
                                _centerNub.Y + marginTop - 0.7f * bigRadius);
                            break;
                        }
                }
            }

            if (UsesQSlopeParams)
            {
                // Under SECONDARYWHENSELECTED the side nubs show only for the selected band. Every
                // other setting shows them whenever ShouldDrawNubs passed and the which-setting
                // allows secondaries.
                if ((_parentGraph.NubDrawPeqWhen != NubDrawWhen.SECONDARYWHENSELECTED) || IsSelected)
                {
                    if (_parentGraph.NubDrawPeqWhich == NubDrawWhich.ALL ||
                        _parentGraph.NubDrawPeqWhich == NubDrawWhich.SECONDARY)
                    {
                        NubDrawStyle nubDrawStylePeqSecondary = _parentGraph.NubDrawStylePeqSecondary;

                        switch (nubDrawStylePeqSecondary)
                        {
                            case NubDrawStyle.CIRCLE:
                                graphGr.DrawEllipse(fillPen, _leftNub.X - radius + marginLeft, _leftNub.Y - radius + marginTop, diameter, diameter);
                                graphGr.DrawEllipse(blackPen, _leftNub.X - radius + marginLeft, _leftNub.Y - radius + marginTop, diameter, diameter);
                                graphGr.DrawEllipse(fillPen, _rightNub.X - radius + marginLeft, _rightNub.Y - radius + marginTop, diameter, diameter);
                                graphGr.DrawEllipse(blackPen, _rightNub.X - radius + marginLeft, _rightNub.Y - radius + marginTop, diameter, diameter);
                                break;

                            case NubDrawStyle.SQUARE:
                                graphGr.DrawLine(fillPen, _leftNub.X - radius + marginLeft, _leftNub.Y - radius + marginTop, _leftNub.X + radius + marginLeft, _leftNub.Y - radius + marginTop);
                                graphGr.DrawLine(fillPen, _leftNub.X + radius + marginLeft, _leftNub.Y - radius + marginTop, _leftNub.X + radius + marginLeft, _leftNub.Y + radius + marginTop);
                                graphGr.DrawLine(fillPen, _leftNub.X + radius + marginLeft, _leftNub.Y + radius + marginTop, _leftNub.X - radius + marginLeft, _leftNub.Y + radius + marginTop);
                                graphGr.DrawLine(fillPen, _leftNub.X - radius + marginLeft, _leftNub.Y + radius + marginTop, _leftNub.X - radius + marginLeft, _leftNub.Y - radius + marginTop);
                                graphGr.DrawLine(blackPen, _leftNub.X - radius + marginLeft, _leftNub.Y - radius + marginTop, _leftNub.X + radius + marginLeft, _leftNub.Y - radius + marginTop);
                                graphGr.DrawLine(blackPen, _leftNub.X + radius + marginLeft, _leftNub.Y - radius + marginTop, _leftNub.X + radius + marginLeft, _leftNub.Y + radius + marginTop);
                                graphGr.DrawLine(blackPen, _leftNub.X + radius + marginLeft, _leftNub.Y + radius + marginTop, _leftNub.X - radius + marginLeft, _leftNub.Y + radius + marginTop);
                                graphGr.DrawLine(blackPen, _leftNub.X - radius + marginLeft, _leftNub.Y + radius + marginTop, _leftNub.X - radius + marginLeft, _leftNub.Y - radius + marginTop);
                                graphGr.DrawLine(fillPen, _rightNub.X - radius + marginLeft, _rightNub.Y - radius + marginTop, _rightNub.X + radius + marginLeft, _rightNub.Y - radius + marginTop);
                                graphGr.DrawLine(fillPen, _rightNub.X + radius + marginLeft, _rightNub.Y - radius + marginTop, _rightNub.X + radius + marginLeft, _rightNub.Y + radius + marginTop);
                                graphGr.DrawLine(fillPen, _rightNub.X + radius + marginLeft, _rightNub.Y + radius + marginTop, _rightNub.X - radius + marginLeft, _rightNub.Y + radius + marginTop);
                                graphGr.DrawLine(fillPen, _rightNub.X - radius + marginLeft, _rightNub.Y + radius + marginTop, _rightNub.X - radius + marginLeft, _rightNub.Y - radius + marginTop);
                                graphGr.DrawLine(blackPen, _rightNub.X - radius + marginLeft, _rightNub.Y - radius + marginTop, _rightNub.X + radius + marginLeft, _rightNub.Y - radius + marginTop);
                                graphGr.DrawLine(blackPen, _rightNub.X + radius + marginLeft, _rightNub.Y - radius + marginTop, _rightNub.X + radius + marginLeft, _rightNub.Y + radius + marginTop);
                                graphGr.DrawLine(blackPen, _rightNub.X + radius + marginLeft, _rightNub.Y + radius + marginTop, _rightNub.X - radius + marginLeft, _rightNub.Y + radius + marginTop);
                                graphGr.DrawLine(blackPen, _rightNub.X - radius + marginLeft, _rightNub.Y + radius + marginTop, _rightNub.X - radius + marginLeft, _rightNub.Y - radius + marginTop);
                                break;

                            case NubDrawStyle.DIAMOND:
                                graphGr.DrawLine(fillPen, _leftNub.X + marginLeft, _leftNub.Y - radius + marginTop, _leftNub.X + radius + marginLeft, _leftNub.Y + marginTop);
                                graphGr.DrawLine(fillPen, _leftNub.X + radius + marginLeft, _leftNub.Y + marginTop, _leftNub.X + marginLeft, _leftNub.Y + radius + marginTop);
                                graphGr.DrawLine(fillPen, _leftNub.X + marginLeft, _leftNub.Y + radius + marginTop, _leftNub.X - radius + marginLeft, _leftNub.Y + marginTop);
                                graphGr.DrawLine(fillPen, _leftNub.X - radius + marginLeft, _leftNub.Y + marginTop, _leftNub.X + marginLeft, _leftNub.Y - radius + marginTop);
                                graphGr.DrawLine(blackPen, _leftNub.X + marginLeft, _leftNub.Y - radius + marginTop, _leftNub.X + radius + marginLeft, _leftNub.Y + marginTop);
                                graphGr.DrawLine(blackPen, _leftNub.X + radius + marginLeft, _leftNub.Y + marginTop, _leftNub.X + marginLeft, _leftNub.Y + radius + marginTop);
                                graphGr.DrawLine(blackPen, _leftNub.X + marginLeft, _leftNub.Y + radius + marginTop, _leftNub.X - radius + marginLeft, _leftNub.Y + marginTop);
                                graphGr.DrawLine(blackPen, _leftNub.X - radius + marginLeft, _leftNub.Y + marginTop, _leftNub.X + marginLeft, _leftNub.Y - radius + marginTop);
                                graphGr.DrawLine(fillPen, _rightNub.X + marginLeft, _rightNub.Y - radius + marginTop, _rightNub.X + radius + marginLeft, _rightNub.Y + marginTop);
                                graphGr.DrawLine(fillPen, _rightNub.X + radius + marginLeft, _rightNub.Y + marginTop, _rightNub.X + marginLeft, _rightNub.Y + radius + marginTop);
                                graphGr.DrawLine(fillPen, _rightNub.X + marginLeft, _rightNub.Y + radius + marginTop, _rightNub.X - radius + marginLeft, _rightNub.Y + marginTop);
                                graphGr.DrawLine(fillPen, _rightNub.X - radius + marginLeft, _rightNub.Y + marginTop, _rightNub.X + marginLeft, _rightNub.Y - radius + marginTop);
                                graphGr.DrawLine(blackPen, _rightNub.X + marginLeft, _rightNub.Y - radius + marginTop, _rightNub.X + radius + marginLeft, _rightNub.Y + marginTop);
                                graphGr.DrawLine(blackPen, _rightNub.X + radius + marginLeft, _rightNub.Y + marginTop, _rightNub.X + marginLeft, _rightNub.Y + radius + marginTop);
                                graphGr.DrawLine(blackPen, _rightNub.X + marginLeft, _rightNub.Y + radius + marginTop, _rightNub.X - radius + marginLeft, _rightNub.Y + marginTop);
                                graphGr.DrawLine(blackPen, _rightNub.X - radius + marginLeft, _rightNub.Y + marginTop, _rightNub.X + marginLeft, _rightNub.Y - radius + marginTop);
                                break;

                            // The side pointers are triangles whose apexes face outward: the left
                            // nub points left and the right nub points right.
                            case NubDrawStyle.POINTER:
                                graphGr.DrawLine(fillPen, _leftNub.X + radius + marginLeft, _leftNub.Y - radius + marginTop, _leftNub.X - radius + marginLeft, _leftNub.Y + marginTop);
                                graphGr.DrawLine(fillPen, _leftNub.X - radius + marginLeft, _leftNub.Y + marginTop, _leftNub.X + radius + marginLeft, _leftNub.Y + radius + marginTop);
                                graphGr.DrawLine(fillPen, _leftNub.X + radius + marginLeft, _leftNub.Y + radius + marginTop, _leftNub.X + radius + marginLeft, _leftNub.Y - radius + marginTop);
                                graphGr.DrawLine(blackPen, _leftNub.X + radius + marginLeft, _leftNub.Y - radius + marginTop, _leftNub.X - radius + marginLeft, _leftNub.Y + marginTop);
                                graphGr.DrawLine(blackPen, _leftNub.X - radius + marginLeft, _leftNub.Y + marginTop, _leftNub.X + radius + marginLeft, _leftNub.Y + radius + marginTop);
                                graphGr.DrawLine(blackPen, _leftNub.X + radius + marginLeft, _leftNub.Y + radius + marginTop, _leftNub.X + radius + marginLeft, _leftNub.Y - radius + marginTop);
                                graphGr.DrawLine(fillPen, _rightNub.X - radius + marginLeft, _rightNub.Y - radius + marginTop, _rightNub.X + radius + marginLeft, _rightNub.Y + marginTop);
                                graphGr.DrawLine(fillPen, _rightNub.X + radius + marginLeft, _rightNub.Y + marginTop, _rightNub.X - radius + marginLeft, _rightNub.Y + radius + marginTop);
                                graphGr.DrawLine(fillPen, _rightNub.X - radius + marginLeft, _rightNub.Y + radius + marginTop, _rightNub.X - radius + marginLeft, _rightNub.Y - radius + marginTop);
                                graphGr.DrawLine(blackPen, _rightNub.X - radius + marginLeft, _rightNub.Y - radius + marginTop, _rightNub.X + radius + marginLeft, _rightNub.Y + marginTop);
                                graphGr.DrawLine(blackPen, _rightNub.X + radius + marginLeft, _rightNub.Y + marginTop, _rightNub.X - radius + marginLeft, _rightNub.Y + radius + marginTop);
                                graphGr.DrawLine(blackPen, _rightNub.X - radius + marginLeft, _rightNub.Y + radius + marginTop, _rightNub.X - radius + marginLeft, _rightNub.Y - radius + marginTop);
                                break;
                        }
                    }
                }
            }

            blackPen.Dispose();
            fillPen.Dispose();
        }

        // draw the curve label
        public override void DrawLabels(Graphics graphGr)
        {
			// Skips the label when the circled-number style already shows it, when curve labels
			// are turned off, when there is no label text, or when IsFilterUsed says the band does
			// nothing, such as a 0 dB bell.
			if (_parentGraph != null && _parentGraph.NubDrawStylePeqPrimary == NubDrawStyle.CIRCLEDNUMBER)
			{
			    return;     // Circled number acts as label
			}

            if (_parentGraph == null || !_parentGraph.PeqLabelCurves)
            {
                return;
            }

            if (_curveLabel == null || _curveLabel == "")
            {
                return;
            }

            if (!IsFilterUsed)
            {
                return;
            }

            // _parentChannel must be set here. Its bandpass gain raises the label to the displayed
            // peak.
            double combinedGain = _parentChannel.BandpassGain + _gainDB;

            float x = _parentGraph.ConvertFreqToX(CenterFreq);
            float y = _parentGraph.ConvertGainToY(combinedGain);
            SizeF size = GraphControl.MeasureString(graphGr, _curveLabel, Font);
            // The label is centered horizontally on the center-frequency pixel, using the measured
            // text width.
            int offsetX = (int)Math.Round((double)((x + _parentGraph.MarginLeft) - size.Width / 2));
            float diameter = _parentGraph.NubDiameterEx / 2;
            int offsetY;

            // A boost above the bandpass level puts the label above the peak, clear of half the
            // large nub diameter. Otherwise it goes below the dip with the same gap. Example:
            // NubDiameterEx 10 and text height 14 put a boosted label's top 19 pixels above the
            // peak.
            if (_gainDB > _parentChannel.BandpassGain)
            {
                offsetY = (int)Math.Round((double)((y + _parentGraph.MarginTop) - size.Height - diameter));
            }
            else
            {
                offsetY = (int)Math.Round((y + _parentGraph.MarginTop + diameter));
            }

            Color foreColor = _parentGraph.ForeColor;
            SolidBrush foreBrush = new SolidBrush(foreColor);
            // The shadow is black when the foreground's red, green and blue sum above 192, and
            // white otherwise. For example, foreground (100, 100, 100) sums to 300 and gets a
            // black shadow.
            SolidBrush shadowBrush = new SolidBrush(foreColor.R + foreColor.G + foreColor.B > 192 ? ColorUtility.Instance.GetDrawingColor("BlackColor") : ColorUtility.Instance.GetDrawingColor("WhiteColor"));

            // The shadow is offset one pixel right and down and drawn first, so the foreground
            // text paints over it.
            graphGr.DrawString(_curveLabel, _parentGraph.CurveFont, shadowBrush, offsetX + 1, offsetY + 1);
            graphGr.DrawString(_curveLabel, _parentGraph.CurveFont, foreBrush, offsetX, offsetY);

            foreBrush.Dispose();
            shadowBrush.Dispose();
        }

        // compute IIR biquad coefficients
        public void ComputeCoefficients()
        {
            // Skipped while _inInitialization is set, so setters called during initialization only
            // store values. The coefficients and Q frequencies then stay as they were until a
            // later setter call runs this method fully.
            if (_inInitialization)
            {
                return;
            }

            // compute FIR coefficients
            if (IsSRX && CurveIndex == 4)
            {
                // The clamp writes back into _gainDB, so on this path the stored gain itself is
                // limited. For example, setting GainDB to 20 leaves 16.
                if (_gainDB > 16)
                {
                    _gainDB = 16;
                }
                else if (_gainDB < -16)
                {
                    _gainDB = -16;
                }

                // Maps gain to a half-dB row: −16 dB gives 0, 0 dB gives 32 and +16 dB gives 64.
                // The decrement then shifts every row above 0 down by one, so 0 dB reads row 31,
                // +16 dB reads row 63, and both −16 and −15.5 read row 0. FIRcoeff needs at least
                // 64 rows of 128 taps.
                int i = (int)Math.Round(_gainDB * 2) + 32;

                if (i < 0)
                {
                    i = 0;
                }

                if (i > 0)
                {
                    i--;
                }

                // FIRcoeff is a public field that may be null. In that case FIRc keeps whatever
                // taps it held before.
                if (FIRcoeff != null)
                {
                    for (int k = 0; k < 128; k++)
                    {
                        FIRc[k] = FIRcoeff[i, k];
                    }
                }
            }

            // The coefficient computation below runs on every path, including after the FIR copy
            // above.
            FilterGenus genus = CurveGenus;

            if (genus == FilterGenus.SHELF || genus == FilterGenus.LINKWITZ_RILEY)
            {
                // This local Q hides the Q property. It comes from the slope and the current gain,
                // so a gain change alone also moves a shelf's effective Q and its Q frequencies.
                double Q = FilterMath.SlopeToQ(_slope, _gainDB);
                _biquadCoeffs = FilterMath.ComputeCoefficients(_gainDB, _centerFreq, Q, _filterType);
                // QToHz gives the lower Q frequency when its flag is true and the upper one when
                // false. ComputeNubs places the side nubs from these two values.
                _leftQFreq = FilterMath.QToHz(Q, _centerFreq, true);
                _rightQFreq = FilterMath.QToHz(Q, _centerFreq, false);
            }
            else
            {
                // Bells, notches and every genus other than shelf and Linkwitz-Riley use the
                // stored Q directly.
                _biquadCoeffs = FilterMath.ComputeCoefficients(_gainDB, _centerFreq, _Q, _filterType);
                _leftQFreq = FilterMath.QToHz(_Q, _centerFreq, true);
                _rightQFreq = FilterMath.QToHz(_Q, _centerFreq, false);
            }
        }

        // Compute the linear gain (magnitude) at the passed frequency
        public override double ComputeGain(double frequency)
        {
            // Returns the linear magnitude, where 1 means unchanged. Without coefficients it
            // returns 1.
            if (_biquadCoeffs == null)
            {
                return 1;
            }

            double omega = FilterMath.ComputeOmega(frequency);
            double gain = 1;

            // The IsSRX path ignores _biquadCoeffs. It evaluates two digital biquads taken from
            // CoeffShelf and CoeffParam at the row for the current gain and returns the magnitude
            // of their product.
            if (IsSRX)
            {
                double sinW = Math.Sin(omega);
                double cosW = Math.Cos(omega);
                double cos2W = Math.Cos(2 * omega);
                double sin2W = Math.Sin(2 * omega);

                // This is the same in-place clamp as in ComputeCoefficients, so evaluating the
                // curve on this path can change the stored gain.
                if (_gainDB > 16)
                {
                    _gainDB = 16;
                }
                else if (_gainDB < -16)
                {
                    _gainDB = -16;
                }

                // Rows run from 0 at −16 dB to 64 at +16 dB with no decrement, one row higher than
                // the FIR mapping. For example, +3 dB gives row 38.
                int gI = (int)Math.Round(_gainDB * 2) + 32;

                if (gI < 0)
                {
                    gI = 0;
                }

                double A = CoeffShelf[gI, 0];
                double B = CoeffShelf[gI, 1];
                double C = CoeffShelf[gI, 2];
                double D = CoeffShelf[gI, 3];
                double E = CoeffShelf[gI, 4];
                // Each row is read as b0, b1, b2, a1, a2 of H(z) = (b0 + b1 z^-1 + b2 z^-2) / (1 +
                // a1 z^-1 + a2 z^-2) evaluated at z = e^(jω). The real and imaginary parts expand
                // e^(−jω) and e^(−j2ω) into cosines and sines.
                System.Numerics.Complex zl1 = new System.Numerics.Complex(A + B * cosW + C * cos2W, -(B * sinW) - C * sin2W);
                System.Numerics.Complex zl2 = new System.Numerics.Complex(1 + D * cosW + E * cos2W, -(D * sinW) - E * sin2W);
                System.Numerics.Complex zl3 = zl1 / zl2;
                A = CoeffParam[gI, 0];
                B = CoeffParam[gI, 1];
                C = CoeffParam[gI, 2];
                D = CoeffParam[gI, 3];
                E = CoeffParam[gI, 4];
        
                System.Numerics.Complex zp1 = new System.Numerics.Complex(A + B * cosW + C * cos2W, -(B * sinW) - C * sin2W);
                System.Numerics.Complex zp2 = new System.Numerics.Complex(1 + D * cosW + E * cos2W, -(D * sinW) - E * sin2W);
                System.Numerics.Complex zp3 = zp1 / zp2;
                return (zl3 * zp3).Magnitude;
            } 
            else
            {
                // Each section's magnitude is |C·ωc² − A·ω² + j·B·ωc·ω| divided by |F·ωc² − D·ω² +
                // j·E·ωc·ω|. This is H(s) = (A s² + B ωc s + C ωc²) / (D s² + E ωc s + F ωc²) at s
                // = jω. The section magnitudes multiply, so an empty array gives 1.
                foreach (BiquadCoeff coeff in _biquadCoeffs)
                {
                    double left1 = coeff.C * coeff.OmegaC * coeff.OmegaC - coeff.A * omega * omega;
                    double left2 = coeff.B * coeff.OmegaC * omega;
                    double right1 = coeff.F * coeff.OmegaC * coeff.OmegaC - coeff.D * omega * omega;
                    double right2 = coeff.E * coeff.OmegaC * omega;

                    double currentGain = (Math.Sqrt(left1 * left1 + left2 * left2) /
                        Math.Sqrt(right1 * right1 + right2 * right2));

                    gain *= currentGain;
                }
            }

            return gain;
        }


        //FIR Implementation test

		public double[,] FIRcoeff;
        /// <summary>
        /// Taps for ComputeGainDB_FIR, copied from one row of FIRcoeff by ComputeCoefficients. They
        /// are all zero until the first copy.
        /// </summary>
        private double[] FIRc = new double[128];


        /// <summary>
        /// Sums the 128 taps as a discrete Fourier term at frequency / 48000 cycles per sample and
        /// converts the magnitude to dB. At 0 Hz the result is 20·log10 of the absolute sum of the
        /// taps. With GainDB at 0 it returns 0 without reading the taps. A zero sum gives negative
        /// infinity from Math.Log10.
        /// </summary>
        public override double ComputeGainDB_FIR(double frequency)
        {
            if (GainDB == 0)
            {
                return 0;
            }

            System.Numerics.Complex res = System.Numerics.Complex.Zero;
            int fir_half_n = 128;
            double f_Fs = 48000;
            double fir_w = -2 * Math.PI * frequency / f_Fs;

            for (int i = 0; i < fir_half_n; i++)
            {
                res += System.Numerics.Complex.FromPolarCoordinates(FIRc[i], i * fir_w);
            }

            return 20 * Math.Log10(res.Magnitude);
        }

        // Get the amount of magnitude / gain (0-1) and phase shift (radians,
        // from -π to +π) at the passed frequency.

        public override void ComputeGainPhase(double frequency, out double Mag, out double Phase)
        {
            // Multiplies each section's complex ratio, which has the same numerator and
            // denominator as ComputeGain's biquad branch, into one complex response. Mag is its
            // magnitude, equal to the product of the per-section magnitudes. Phase is the angle of
            // the product, so several sections' phases fold into a single wrapped value. This
            // method never takes the IsSRX table path.
            if (_biquadCoeffs == null)
            {
                Mag = 1;
                Phase = 0;
                return;
            }

            double omega = FilterMath.ComputeOmega(frequency);
            double mag = 1;
            System.Numerics.Complex phase = System.Numerics.Complex.One;

            foreach (BiquadCoeff coeff in _biquadCoeffs)
            {
                double left1 = coeff.C * coeff.OmegaC * coeff.OmegaC - coeff.A * omega * omega;
                double left2 = coeff.B * coeff.OmegaC * omega;
                double right1 = coeff.F * coeff.OmegaC * coeff.OmegaC - coeff.D * omega * omega;
                double right2 = coeff.E * coeff.OmegaC * omega;

                double currentGain = (Math.Sqrt(left1 * left1 + left2 * left2) /
                    Math.Sqrt(right1 * right1 + right2 * right2));

                mag *= currentGain;

                System.Numerics.Complex left = new System.Numerics.Complex(left1, left2);
                System.Numerics.Complex right = new System.Numerics.Complex(right1, right2);
                System.Numerics.Complex cur = (left / right);
                phase *= cur;
            }

            Mag = phase.Magnitude;
            Phase = phase.Phase;
        }

        // True if the passed x,y relative to control are on the curve
        public override bool PointOnCurve(int xx, int yy)
        {
            // Hit-tests the filled area rather than the line: it is true when yy lies strictly
            // between the curve's Y at column xx and the fill baseline. It is always false in
            // design mode, at 0 dB gain, or for a fill style outside the three handled.
            if (ParentGraphInDesignMode)
            {
                return false;
            }

            if (_gainDB == 0)
            {
                return false;
            }

            double bandPassGain = 0;

            if (_parentChannel != null)
            {
                bandPassGain = _parentChannel.BandpassGain;
            }

            // xx goes to ConvertXToFreq as given, with no margin subtracted. The variable phase
            // holds a Y pixel, not an angle.
            double frequency = _parentGraph.ConvertXToFreq(xx);
            double dB = ComputeGainDB(frequency) + bandPassGain;

            double phase = _parentGraph.ConvertGainToY(dB);

            bool isOnCurve = false;

            switch (FillStyle)
            {
                case CurveFillStyle.ZERO_FILL:
                    {
                        float zeroPhase = _parentGraph.ConvertGainToY(0);

                        // The sign of _gainDB, not the curve's value at xx, picks which side of
                        // the baseline counts. A boost accepts yy between the curve's Y and the
                        // baseline's Y in one order, and a cut accepts the reverse.
                        if (_gainDB > 0)
                        {
                            isOnCurve = (yy > phase && yy < zeroPhase);
                        }
                        else
                        {
                            isOnCurve = (yy < phase && yy > zeroPhase);
                        }

                        break;
                    }

                case CurveFillStyle.BANDPASS_FILL:
                    {
                        float bandPassPhase = _parentGraph.ConvertGainToY(bandPassGain);

                        if (_gainDB > 0)
                        {
                            isOnCurve = (yy > phase && yy < bandPassPhase);
                        }
                        else
                        {
                            isOnCurve = (yy < phase && yy > bandPassPhase);
                        }

                        break;
                    }

                // BASE_FILL ignores the gain sign and tests between the curve and the graph's
                // MinGain line.
                case CurveFillStyle.BASE_FILL:
                    {
                        float basePhase = _parentGraph.ConvertGainToY(_parentGraph.MinGain);
                        isOnCurve = (yy > phase && yy < basePhase);
                        break;
                    }
            }

            return isOnCurve;
        }

        // tests if the point (X, Y) is over any of this curve's control
        // points, if so set that nub to drag, otherwise degrad other nubs to non-drag
        public override bool PointOnNubs(int X, int Y, bool latch)
        {
            // Tests against positions from the last ComputeNubs run by DrawNubs, so results follow
            // what was last painted. The hit radius is half of NubDiameterEx for every band,
            // compared as a squared distance with a strict less-than.
            if (!ShouldDrawNubs())
            {
                return false;
            }

            double bandpassLevel = _parentChannel.BandpassGain;

            float diameter = (_parentGraph.NubDiameterEx) / 2;
            float distanceSquare = diameter * diameter;

            // Side nubs are tested before the center nub, so where they overlap the side nub wins.
            if (UsesQSlopeParams &&
                (_parentGraph.NubDrawPeqWhich == NubDrawWhich.ALL || _parentGraph.NubDrawPeqWhich == NubDrawWhich.SECONDARY))
            {
                // left Q nub
                float diffX = _leftNub.X - X;
                // Example: a radius of 5 gives distanceSquare 25, so a point 3 pixels right and 4
                // down, with squared distance 25, is not a hit.
                float diffY = _leftNub.Y - Y;

                if ((diffX * diffX + diffY * diffY) < distanceSquare)
                {
                    // With latch the hit also becomes the drag target. Without it, only the hover
                    // nub changes.
                    if (latch)
                    {
                        _selectedNub = SelectedNub.LEFT_Q_NUB;
                    }

                    _overNub = SelectedNub.LEFT_Q_NUB;
                    return true;
                }

                // right Q nub
                diffX = _rightNub.X - X;
                diffY = _rightNub.Y - Y;

                if ((diffX * diffX + diffY * diffY) < distanceSquare)
                {
                    if (latch)
                    {
                        _selectedNub = SelectedNub.RIGHT_Q_NUB;
                    }

                    _overNub = SelectedNub.RIGHT_Q_NUB;
                    return true;
                }
            }

            if (_parentGraph.NubDrawPeqWhich == NubDrawWhich.ALL ||
                _parentGraph.NubDrawPeqWhich == NubDrawWhich.PRIMARY)
            {
                // center nub
                float diffX = _centerNub.X - X;
                float diffY = _centerNub.Y - Y;

                if ((diffX * diffX + diffY * diffY) < distanceSquare)
                {
                    if (latch)
                    {
                        _selectedNub = SelectedNub.CENTER_NUB;
                    }

                    _overNub = SelectedNub.CENTER_NUB;
                    return true;
                }
            }

            // A latched miss clears the drag target, so a click away from every nub stops later
            // drags from moving any nub.
            if (latch)
            {
                _selectedNub = SelectedNub.NONE;
            }

            _overNub = SelectedNub.NONE;
            return false;
        }

        /// <summary>
        /// Turns a cursor position into new settings for the nub chosen by PointOnNubs or
        /// SetCurrentNub. Each property setter recomputes the coefficients, and Invalidate at the
        /// end repaints. Nothing changes without a parent graph or when the band is not writeable.
        /// </summary>
        public override void Drag(int X, int Y)
        {
            if (_parentGraph == null)
            {
                return;
            }

            if (!IsWriteable)
            {
                return;
            }

            // The drawn curve is raised by the bandpass gain. Shifting Y by the pixel gap between
            // 0 dB and that gain makes ConvertYToGain return the band's own gain, so the band does
            // not also take on the bandpass amount. Adding 0.5 before truncation rounds a positive
            // gap.
            if (_parentChannel != null && _parentChannel.BandpassGain != 0)
            {
                float diff = _parentGraph.ConvertGainToY(0) - _parentGraph.ConvertGainToY(_parentChannel.BandpassGain);
                Y += (int)(diff + 0.5f);
            }

            FilterGenus genus = CurveGenus;

            if (_selectedNub == SelectedNub.CENTER_NUB)
            {
                // CenterFreq and GainDB are set separately, so the coefficients are computed twice
                // per move.
                CenterFreq = _parentGraph.ConvertXToFreq(X);
                GainDB = _parentGraph.ConvertYToGain(Y);
            }
            else if (_selectedNub == SelectedNub.LEFT_Q_NUB)
            {
                float centerX = _parentGraph.ConvertFreqToX(CenterFreq);

                // A left nub dragged onto the center pixel can give zero width. The caps below
                // turn the resulting infinite Q into 35.
                if (X > centerX)
                {
                    // don't let the nub drag to the right of the center nub
                    X = (int)Math.Floor(centerX);
                }

                // For a shelf, X is mirrored across the center to get a symmetric width, and Q =
                // fc / (fRight − fLeft) is capped and converted into a slope for the current gain.
                // Example: fc 1000 Hz with mirrored edges at 800 and 1250 Hz gives Q = 1000 / 450
                // ≈ 2.22.
                if (genus == FilterGenus.SHELF)
                {
                    double fC = CenterFreq;
                    double fLeft = _parentGraph.ConvertXToFreq(X);
                    double fRight = _parentGraph.ConvertXToFreq(centerX + (centerX - X));
                    // A zero width divides to positive infinity, which the cap below turns into
                    // 35.
                    double Q = fC / (fRight - fLeft);

                    if (Q > 35)
                    {
                        Q = 35;
                    }

                    Slope = FilterMath.QToSlope(Q, _gainDB);
                }
                else if (genus == FilterGenus.PARAMETRIC || genus == FilterGenus.NOTCH || genus == FilterGenus.VARIABLE_Q)
                {
                    // Linkwitz-Riley and any other genus match neither branch, so dragging their
                    // side nubs changes no setting.
                    float diameter;

                    if (IsSelected)
                    {
                        diameter = _parentGraph.NubDiameterEx;
                    }
                    else
                    {
                        diameter = _parentGraph.NubDiameter;
                    }

                    // ComputeNubs places variable-Q width nubs with no diameter offset.
                    if (genus == FilterGenus.VARIABLE_Q)
                    {
                        diameter = 0;
                    }

                    // The diameter is taken back off each side to undo the outward offset
                    // ComputeNubs gave bell and notch side nubs. If the inset edges meet or cross,
                    // Q takes the cap of 35 and no frequency division happens.
                    float fLeftX = X + diameter;
                    float fRightX = centerX + (centerX - X) - diameter;
                    double cleanQ;

                    if (fLeftX >= fRightX)
                    {
                        cleanQ = 35;
                    }
                    else
                    {
                        double fC = CenterFreq;
                        double fCleanLeft = _parentGraph.ConvertXToFreq(fLeftX);
                        double fCleanRight = _parentGraph.ConvertXToFreq(fRightX);
                        cleanQ = fC / (fCleanRight - fCleanLeft);

                        if (cleanQ > 35)
                        {
                            cleanQ = 35;
                        }
                    }

                    // The Q setter recomputes the coefficients and Q frequencies, so the next
                    // ComputeNubs moves the side nubs to match.
                    Q = cleanQ;
                }
            }
            else if (_selectedNub == SelectedNub.RIGHT_Q_NUB)
            {
                float centerX = _parentGraph.ConvertFreqToX(CenterFreq);

                // This mirrors the left-nub case: the clamp rounds the center up, and the left
                // edge is reflected from X.
                if (X < centerX)
                {
                    // don't let the nub drag to the left of the center nub
                    X = (int)Math.Ceiling(centerX);
                }

                if (genus == FilterGenus.SHELF)
                {
                    double fC = CenterFreq;
                    double fLeft = _parentGraph.ConvertXToFreq(centerX - (X - centerX));
                    double fRight = _parentGraph.ConvertXToFreq(X);
                    double Q = fC / (fRight - fLeft);

                    if (Q > 35)
                    {
                        Q = 35;
                    }

                    Slope = FilterMath.QToSlope(Q, _gainDB);
                }
                else if (genus == FilterGenus.PARAMETRIC || genus == FilterGenus.NOTCH || genus == FilterGenus.VARIABLE_Q)
                {
                    float diameter;

                    if (IsSelected)
                    {
                        diameter = _parentGraph.NubDiameterEx;
                    }
                    else
                    {
                        diameter = _parentGraph.NubDiameter;
                    }

                    if (genus == FilterGenus.VARIABLE_Q)
                    {
                        diameter = 0;
                    }

                    // The same diameter rule applies as for the left nub, with the reflected left
                    // edge moved inward and the right edge pulled back.
                    float fLeftX = centerX - (X - centerX) + diameter;
                    float fRightX = X - diameter;
                    double cleanQ;

                    if (fLeftX >= fRightX)
                    {
                        cleanQ = 35;
                    }
                    else
                    {
                        double fC = CenterFreq;
                        double fCleanLeft = _parentGraph.ConvertXToFreq(fLeftX);
                        double fCleanRight = _parentGraph.ConvertXToFreq(fRightX);
                        cleanQ = fC / (fCleanRight - fCleanLeft);

                        if (cleanQ > 35)
                        {
                            cleanQ = 35;
                        }
                    }

                    Q = cleanQ;
                }
            }

            // Called even when no nub is selected, so a drag with NONE still repaints.
            Invalidate();
        }

        /// <summary>
        /// Has no effect for this curve type.
        /// </summary>
        public override void ResetCurve()
        {
        }

        /// <summary>
        /// A 65-row, six-column static table that Fdata refers to.
        /// </summary>
        private static readonly double[,] Fparams = new double[,]
        {
            {225,  -16.25, 4.5, 120, 0.7, 0.7},
            {232,  -15.72, 4.5, 120, 0.7, 0.7},
            {248,  -15.2,  4.5, 120, 0.7, 0.7},
            {260,  -14.65, 4.5, 135, 0.7, 0.7},
            {272,  -14.12, 4.5, 150, 0.7, 0.7},
            {286,  -13.6,  4.5, 165, 0.7, 0.7},
            {300,  -13.08, 4.5, 180, 0.7, 0.7},
            {315,  -12.57, 4.5, 187, 0.7, 0.7},
            {330,  -12.06, 4.5, 195, 0.7, 0.7},
            {345,  -11.55, 4.5, 213, 0.6, 0.7},
            {360,  -11.04, 4.5, 220, 0.5, 0.7},
            {380,  -10.53, 4.5, 244, 0.45,0.7},
            {400,  -10.02, 4.5, 264, 0.45,0.7},
            {415,  -9.52,  4.5, 300, 0.2, 0.7},
            {430,  -9.01,  4.5, 380, 0.2, 0.7},
            {448,  -8.51,  4.5, 380, 0.0, 0.7},
            {465,  -8.01,  4.5, 380, 0.0, 0.7},
            {490,  -7.5,   4.5, 380, 0.0, 0.7},
            {515,  -7.0,   4.5, 380, 0.0, 0.7},
            {548,  -6.5,   4.5, 380, 0.0, 0.7},
            {580,  -6.0,   4.5, 380, 0.0, 0.7},
            {620,  -5.5,   4.5, 380, 0.0, 0.7},
            {655,  -5.2,   4.5, 380, 0.0, 0.7},
            {692,  -4.5,   4.5, 380, 0.0, 0.7},
            {730,  -4.0,   4.5, 380, 0.0, 0.7},
            {765,  -3.5,   4.5, 560, -0.2, 1.3},
            {800,  -3.0,   4.5, 560, -0.2, 1.3},
            {850,  -2.5,   4.5, 618, -0.2, 1.3},
            {900,  -2.0,   4.5, 677, 0.0, 1.5},
            {955,  -1.5,   4.5, 682, 0.0, 1.5},
            {1010, -1.0,   4.5, 700, 0.0, 1.5},
            {1060, -0.5,   4.5, 700, 0.0, 1.5},
            {1000,  0.0,   4.5, 1000, 0.0, 1.5},
            {1236.160498,	0.5	,4.5	,227.3305744,	0.948937	,1.196396},
			{1300.788203	,1.0	,4.5	,228.6429681,	1.025342	,1.186723},
			{1368.794708	,1.5	,4.5	,229.9629384,	1.104985	,1.176090},
			{1440.356662	,2.0	,4.5	,231.2905289,	1.187908	,1.164491},
			{1515.659946	,2.5	,4.5	,232.6257837,	1.274153	,1.151920},
			{1594.900160	,3.0	,4.5	,233.9687470,	1.363762	,1.138371},
			{1678.283133	,3.5	,4.5	,235.3194633,	1.456777	,1.123838},
			{1766.025450	,4.0	,4.5	,236.6779774,	1.553240	,1.108315},
			{1858.355023	,4.5	,4.5	,238.0443343,	1.653193	,1.091796},
			{1955.511678	,5.0	,4.5	,239.4185792,	1.756678	,1.074275},
			{2057.747781	,5.5	,4.5	,240.8007578,	1.863737	,1.055746},
			{2165.328888	,6.0	,4.5	,242.1909157,	1.974412	,1.036203},
			{2278.534444	,6.5	,4.5	,243.5890991,	2.088745	,1.015640},
			{2397.658499	,7.0	,4.5	,244.9953543,	2.206778	,1.000000},
			{2523.010478	,7.5	,4.5	,246.4097280,	2.328553	,1.000000},
			{2654.915984	,8.0	,4.5	,247.8322668,	2.454112	,1.000000},
			{2793.717641	,8.5	,4.5	,249.2630181,	2.583497	,1.000000},
			{2939.775988	,9.0	,4.5	,250.7020292,	2.716750	,1.000000},
			{3093.470411	,9.5	,4.5	,252.1493479,	2.853913	,1.000000},
			{3255.200131	,10.0	,4.5	,253.6050219,	2.995028	,1.000000},
			{3425.385243	,10.5	,4.5	,255.0690997,	3.140137	,1.000000},
			{3604.467802	,11.0	,4.5	,256.5416297,	3.289282	,1.000000},
			{3792.912977	,11.5	,4.5	,258.0226607,	3.442505	,1.000000},
			{3991.210253	,12.0	,4.5	,259.5122417,	3.599848	,1.000000},
			{4199.874708	,12.5	,4.5	,261.0104223,	3.761353	,1.000000},
			{4419.448350	,13.0	,4.5	,262.5172519,	3.927062	,1.000000},
			{4650.501520	,13.5	,4.5	,264.0327805,	4.097017	,1.000000},
			{4893.634381	,14.0	,4.5	,265.5570584,	4.271260	,1.000000},
			{5149.478471	,14.5	,4.5	,267.0901360,	4.449833	,1.000000},
			{5418.698345	,15.0	,4.5	,268.6320642,	4.632778	,1.000000},
			{5701.993303	,15.5	,4.5	,270.1828940,	4.820137	,1.000000},
			{6000.099204	,16.0	,4.5	,271.7426769,	5.011952	,1.000000}
        };


        /// <summary>
        /// Holds 65 rows, one per half-dB gain step from −16 to +16 dB, indexed by the gI that
        /// ComputeGain computes. Row 32 is the 0 dB row. Each row's five values are b0, b1, b2, a1,
        /// a2 of the first section in that evaluation.
        /// </summary>
        private static readonly double[,] Coeff1 = new double[,]
        {
            {0.969945, -1.90132, 0.931696, -1.90043, 0.902531},
            {0.970526, -1.90126, 0.931088, -1.90035, 0.902520},
            {0.970074, -1.89765, 0.927994, -1.89666, 0.899059},
            {0.970298, -1.89604, 0.926219, -1.89500, 0.897557},
            {0.970560, -1.89451, 0.924483, -1.89342, 0.896131},
            {0.970685, -1.89237, 0.922289, -1.89122, 0.894122},
            {0.970915, -1.89043, 0.920201, -1.88923, 0.892321},
            {0.971127, -1.88828, 0.917936, -1.88702, 0.890329},
            {0.971444, -1.88634, 0.915774, -1.88502, 0.888541},
            {0.971860, -1.88458, 0.913712, -1.88321, 0.886946},
            {0.972371, -1.88301, 0.911743, -1.88158, 0.885535},
            {0.972624, -1.88008, 0.908723, -1.87858, 0.882846},
            {0.973007, -1.87739, 0.905834, -1.87582, 0.880410},
            {0.973784, -1.87631, 0.904128, -1.87471, 0.879508},
            {0.974673, -1.87543, 0.902529, -1.87382, 0.878814},
            {0.975441, -1.87380, 0.900336, -1.87216, 0.877421},
            {0.976350, -1.87260, 0.898439, -1.87094, 0.876449},
            {0.977012, -1.86955, 0.895037, -1.86783, 0.873764},
            {0.977774, -1.86667, 0.891737, -1.86491, 0.871269},
            {0.978357, -1.86207, 0.887017, -1.86023, 0.867211},
            {0.979154, -1.85803, 0.882672, -1.85614, 0.863716},
            {0.979862, -1.85242, 0.877012, -1.85045, 0.858843},
            {0.980062, -1.84673, 0.871715, -1.84466, 0.853844},
            {0.982103, -1.84402, 0.867770, -1.84203, 0.851861},
            {0.983437, -1.83981, 0.863065, -1.83785, 0.848460},
            {0.985005, -1.83650, 0.859049, -1.83462, 0.845929},
            {0.986726, -1.83342, 0.855184, -1.83166, 0.843662},
            {0.988392, -1.82756, 0.849006, -1.82591, 0.839040},
            {0.990285, -1.82202, 0.843067, -1.82056, 0.834819},
            {0.992358, -1.81584, 0.836575, -1.81460, 0.830167},
            {0.994672, -1.80997, 0.830334, -1.80905, 0.825924},
            {0.997234, -1.80530, 0.825084, -1.80480, 0.822823},
            {1.000000, -1.99642, 0.996431, -1.99642, 0.996431},
            {1.003230, -1.77818, 0.799173, -1.77886, 0.801729},
            {1.006890, -1.76651, 0.787084, -1.76800, 0.792485},
            {1.011030, -1.75420, 0.774308, -1.75667, 0.782865},
            {1.015670, -1.74120, 0.760814, -1.74483, 0.772857},
            {1.020880, -1.72747, 0.746568, -1.73247, 0.762453},
            {1.026710, -1.71297, 0.731539, -1.71958, 0.751641},
            {1.033220, -1.69764, 0.715693, -1.70614, 0.740412},
            {1.040470, -1.68142, 0.698998, -1.69213, 0.728757},
            {1.048530, -1.66424, 0.681420, -1.67753, 0.716667},
            {1.057470, -1.64605, 0.662929, -1.66232, 0.704133},
            {1.067380, -1.62677, 0.643493, -1.64650, 0.691147},
            {1.078340, -1.60631, 0.623082, -1.63003, 0.677702},
            {1.090450, -1.58458, 0.601670, -1.61291, 0.663790},
            {1.103800, -1.56149, 0.579228, -1.59512, 0.649405},
            {1.118510, -1.53692, 0.555736, -1.57663, 0.634542},
            {1.134710, -1.51075, 0.531173, -1.55744, 0.619195},
            {1.152510, -1.48285, 0.505524, -1.53752, 0.603362},
            {1.172060, -1.45306, 0.478777, -1.51687, 0.587037},
            {1.193510, -1.42123, 0.450929, -1.49545, 0.570220},
            {1.217030, -1.38716, 0.421981, -1.47327, 0.552909},
            {1.242800, -1.35065, 0.391944, -1.45029, 0.535104},
            {1.271010, -1.31147, 0.360837, -1.42651, 0.516804},
            {1.301870, -1.26936, 0.328691, -1.40191, 0.498013},
            {1.335620, -1.22403, 0.295549, -1.37646, 0.478732},
            {1.372500, -1.17516, 0.261470, -1.35016, 0.458965},
            {1.412790, -1.12238, 0.226528, -1.32299, 0.438717},
            {1.456800, -1.06529, 0.190821, -1.29492, 0.417994},
            {1.504850, -1.00342, 0.154467, -1.26593, 0.396804},
            {1.557320, -0.936233, 0.117612, -1.23601, 0.375153},
            {1.614590, -0.863145, 0.0804357, -1.20512, 0.353052},
            {1.677120, -0.783472, 0.0431542, -1.17324, 0.330510},
            {1.745410, -0.696435, 0.00602818, -1.14033, 0.307540},
		};

        /// <summary>
        /// Same layout and indexing as Coeff1. ComputeGain multiplies this section's response by
        /// the Coeff1 section's response at the same row.
        /// </summary>
        private static readonly double[,] Coeff2 = new double[,]
        {
            {1.000930, -1.97757, 0.976878, -1.97757, 0.977809},
            {1.000930, -1.97757, 0.976878, -1.97757, 0.977809},
            {1.000930, -1.97757, 0.976878, -1.97757, 0.977809},
            {1.001050, -1.97476, 0.974024, -1.97476, 0.975070},
            {1.001160, -1.97196, 0.971178, -1.97196, 0.972339},
            {1.001280, -1.96916, 0.968340, -1.96916, 0.969615},
            {1.001390, -1.96635, 0.965509, -1.96635, 0.966898},
            {1.001440, -1.96504, 0.964191, -1.96504, 0.965633},
            {1.001500, -1.96355, 0.962687, -1.96355, 0.964189},
            {1.001400, -1.96019, 0.959552, -1.96019, 0.960949},
            {1.001190, -1.95888, 0.958497, -1.95888, 0.959691},
            {1.001190, -1.95440, 0.954207, -1.95440, 0.955392},
            {1.001280, -1.95066, 0.950544, -1.95066, 0.951825},
            {1.000640, -1.94394, 0.944800, -1.94394, 0.945436},
            {1.000800, -1.92900, 0.930589, -1.92900, 0.931388},
            {1.000000, -1.92900, 0.931388, -1.92900, 0.931388},
            {1.000000, -1.92900, 0.931388, -1.92900, 0.931388},
            {1.000000, -1.92900, 0.931388, -1.92900, 0.931388},
            {1.000000, -1.92900, 0.931388, -1.92900, 0.931388},
            {1.000000, -1.92900, 0.931388, -1.92900, 0.931388},
            {1.000000, -1.92900, 0.931388, -1.92900, 0.931388},
            {1.000000, -1.92900, 0.931388, -1.92900, 0.931388},
            {1.000000, -1.92900, 0.931388, -1.92900, 0.931388},
            {1.000000, -1.92900, 0.931388, -1.92900, 0.931388},
            {1.000000, -1.92900, 0.931388, -1.92900, 0.931388},
            {0.999362, -1.93871, 0.944568, -1.93871, 0.943930},
            {0.999362, -1.93871, 0.944568, -1.93871, 0.943930},
            {0.999298, -1.93197, 0.939007, -1.93197, 0.938305},
            {1.000000, -1.93501, 0.942633, -1.93501, 0.942633},
            {1.000000, -1.93449, 0.942222, -1.93449, 0.942222},
            {1.000000, -1.93260, 0.940743, -1.93260, 0.940743},
            {1.000000, -1.93260, 0.940743, -1.93260, 0.940743},
            {1.000000, -1.99825, 0.998256, -1.99825, 0.998256},
            {1.000000, -1.97456, 0.975434, -1.97456, 0.975434},
            {1.000000, -1.97421, 0.975095, -1.97421, 0.975095},
            {1.000000, -1.97383, 0.974729, -1.97383, 0.974729},
            {1.000000, -1.97343, 0.974335, -1.97343, 0.974335},
            {1.000000, -1.97300, 0.973911, -1.97300, 0.973911},
            {1.000000, -1.97253, 0.973455, -1.97253, 0.973455},
            {1.000000, -1.97203, 0.972963, -1.97203, 0.972963},
            {1.000000, -1.97149, 0.972433, -1.97149, 0.972433},
            {1.000000, -1.97091, 0.971863, -1.97091, 0.971863},
            {1.000000, -1.97028, 0.971248, -1.97028, 0.971248},
            {1.000000, -1.96961, 0.970584, -1.96961, 0.970584},
            {1.000000, -1.96888, 0.969867, -1.96888, 0.969867},
            {1.000000, -1.96809, 0.969092, -1.96809, 0.969092},
            {1.000000, -1.96743, 0.968438, -1.96743, 0.968438},
            {1.000000, -1.96723, 0.968259, -1.96723, 0.968259},
            {1.000000, -1.96704, 0.968078, -1.96704, 0.968078},
            {1.000000, -1.96685, 0.967897, -1.96685, 0.967897},
            {1.000000, -1.96666, 0.967715, -1.96666, 0.967715},
            {1.000000, -1.96646, 0.967531, -1.96646, 0.967531},
            {1.000000, -1.96626, 0.967347, -1.96626, 0.967347},
            {1.000000, -1.96607, 0.967162, -1.96607, 0.967162},
            {1.000000, -1.96587, 0.966975, -1.96587, 0.966975},
            {1.000000, -1.96567, 0.966788, -1.96567, 0.966788},
            {1.000000, -1.96546, 0.966599, -1.96546, 0.966599},
            {1.000000, -1.96526, 0.966410, -1.96526, 0.966410},
            {1.000000, -1.96506, 0.966219, -1.96506, 0.966219},
            {1.000000, -1.96485, 0.966027, -1.96485, 0.966027},
            {1.000000, -1.96465, 0.965834, -1.96465, 0.965834},
            {1.000000, -1.96444, 0.965641, -1.96444, 0.965641},
            {1.000000, -1.96423, 0.965446, -1.96423, 0.965446},
            {1.000000, -1.96402, 0.965250, -1.96402, 0.965250},
            {1.000000, -1.96381, 0.965053, -1.96381, 0.965053}
        };
    }
}
