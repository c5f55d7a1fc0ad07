/*
 * Computes and smooths sound pressure levels along a venue's planes for the speaker array held in
 * _lac, running on background workers. CalcAtten_BGW refreshes the speaker data, room and
 * positions in _lac. It then finds, for each usable plane, the range of box angles whose rays
 * reach it unblocked, and derives zoom factors and optional shadow trims. Finally it fills
 * per-plane level tables for the selected frequency slots. CalcAtten_OD_BGW instead samples each
 * plane at even X steps into SPLpl_OD, which SmoothSPLs_OD then smooths in place. Both poll their
 * worker for cancellation, return false to abandon, and reuse _lac's shared level buffer.
 */
using Util = LACUtilities.ModelUtilities;
using System;
using System.ComponentModel;
using System.Drawing;
using LACModel;
using LACUtilities;


namespace ELRITRA
{
	public partial class MappingVM : BaseVM
	{
		#region InternalVariables

		#region Variables

		/// <summary>
		/// Indices of the usable planes with the largest low angle (nLPl) and smallest high angle
		/// (nHPl), chosen at the start of CalcAtten_BGW; strict comparisons keep the first plane on
		/// ties.
		/// </summary>
		int nHPl = 0, nLPl = 0;
		/// <summary>
		/// nAngS of the top plane and nAngE of the bottom plane as first found, before the 30
		/// degree widening changes them.
		/// </summary>
		int nTopAng = 0, nBotAng = 0;
		/// <summary>
		/// Sample step along X for the overview, BoundingWidth / (200 * UnitsCF); a plane whose
		/// LengthX equals BoundingWidth / UnitsCF gets 201 points.
		/// </summary>
		float delX_OD;
		public float YmaxOD;
		public float YminOD;
		public float YintOD;
		public bool restartWorkerIso;
		public bool bDataISO = false;
		bool bIsoDraw = false;
		public System.ComponentModel.BackgroundWorker BgWorkerIso;
		public float[,] SPL;
		public float[, ,] Mesh;
		public float[,] Rp, Gp, Bp;
		float Xlen, Zlen;
		public int Xdim, Zdim;
		int Xdim0, Zdim0;
		public int npXrm, npZrm;
		static int nXb1dr, nXb2dr, nZb1dr, nZb2dr;
		public System.ComponentModel.BackgroundWorker BgWorkerSPL;
		public float GLPixelScaleX, GLPixelScaleY;
		public bool bBusy;
		private static System.Timers.Timer timer;
		private bool bMess;
		const string Form01 = "F01";
		readonly float MIN_SUB_COVERAGE;
		bool dz;
		public System.Windows.Forms.TextBox tbMess = new System.Windows.Forms.TextBox();
		public System.Windows.Forms.TextBox tbMessM = new System.Windows.Forms.TextBox();
		public System.Windows.Forms.TextBox tbMessM_OD = new System.Windows.Forms.TextBox();
		private Graphics grMess;
		const string Form02 = "F02";
		public const string CenterToCenter = "Center to Center";
		public const string EdgeToEdge = "Edge to Edge";
		public const string ArrayLength1 = "The Array Length entered is not sufficient given the number of subwoofers used.\n\n";
		public const string ArrayLength2 = "Increase the Array Length or reduce the number of subwoofers.";
		const string CtoCspacing1 = "The Center-to-Center spacing used is not sufficient given the number of subwoofers used.\n\n";
		const string CtoCspacing2 = "Increase the Subwoofer spacing before switching this setting.";
		public const string ON_END = "On-end";
		public const string HORIZONTAL = "Horizontal";
		public float MouseMoveX, MouseMoveY;
		public int nCalcNum = 0;
		float[,] R1;
		float[,] R1sm;
		public bool bSPLdraw = false;
		public float MaxSPL_OD;
		public int nSm = 0;
		private int nSmMap;
		private int nSmIso;
		private int nSmSPL;
		public System.Drawing.PointF[] pntsSPL;
		int NumberOfBoxesCalc;
		float SA1Calc;
		public float Pmax;
		public bool bDataSPL = false, bDataSPL_OD = false;
		public bool bEQctrlMouseDown = false;
		public bool RestartWorker;
		public bool restartWorkerSPL;
		public bool restartWorkerSPL_OD;

		#endregion

		/// <summary>
		/// Source of speaker data, room setup, box angles and points, and the level buffer _lev
		/// that every level call overwrites.
		/// </summary>
		private LAC _lac;
		/// <summary>
		/// CalcAtten_BGW polls this worker's CancellationPending and reports progress through it;
		/// ReportProgress throws unless WorkerReportsProgress is true.
		/// </summary>
		public System.ComponentModel.BackgroundWorker _bgWorkerAtten;
		public System.ComponentModel.BackgroundWorker _bgWorkerAtten_OD;
		private System.ComponentModel.BackgroundWorker _bgWorkerIPC;
		public System.ComponentModel.BackgroundWorker BgWorkerFR;
		public bool RestartWorkerFR;

		#endregion

		internal LACModel.MappingModel _model;
		public MappingGraphs MappingPanel;

		public PanelScale PanelScale;
		public bool SuppressComputeCabinets;
		private LACUtilities.ItemSelectionVM _plotOption;
		private LACUtilities.ItemSelectionVM _gainTypeStages;
		private LACUtilities.ItemSelectionVM _mainMappingCoverageUnits;
		private LACUtilities.ItemSelectionVM _mappingOption;
		private LACUtilities.ScrollableInteger _delayShading;
		private LACUtilities.ButtonVM _mappingCalculate;
		bool _enableSPLMappingCalculate;

		public Action FlownSubwooferDelayChanged;

		ItemCollection<string> _subwooferDataCollection;
		ScrollableFloatVM _mainMappingCoverageDist;
		ItemCollection<string> _frequencyResponseSubwoofer;
		ItemCollection<string> _spokenLanguagesCollection;
		ItemCollection<SignalType> _signalTypeCollection;
		bool _setSubwooferModified;
		private int _progressValue;
		FloatVM _mainMappingHighEndPositionFixed;
		FloatVM _mainMappingLowEndPositionFixed;
		FloatVM _mainMappingTopAngleFixed;
		FloatVM _mainMappingBottomAngleFixed;
		private bool _predictionSelected;
		private bool _IsPredectionExpanded;
		private double _dbLegendWidth;
		private System.Windows.Input.ICommand _calculateCommand;
		private System.Windows.Input.ICommand _cancelCommand;
		public bool SuppressResetAllDelays;

		public string[] strBoxTypes;
		ItemCollection<ProductType> _boxTypeCollection;

		/// <summary>
		/// Returns true at once when every checked frequency slot already has good data, and false
		/// as soon as cancellation is seen. Otherwise it recomputes plane ranges, zoom, shadow
		/// trims and levels, then marks the Freq1to4 slots good.
		/// </summary>
		private bool CalcAtten_BGW()
		{
			// A zero bounding width is treated as not yet sized, so the panel scale is auto-sized
			// first.
			if (PanelScale.BoundingWidth == 0f)
				PanelScale.CalcAutoSize();

			var allGood = true;
			// A single checked slot without good data forces the full recalculation; with no slot
			// checked, allGood stays true and nothing is recomputed.
			for (var ff = 0; ff < 4; ff++)
			{
				if (FrequencyCheckbox[ff].Value && !bSPLDataGood[ff])
				{
					allGood = false;
					break;
				}
			}
			if (allGood)
				return true;

			// Speaker data, room and positions are refreshed before any box data from _lac is
			// read.
			_lac.SetSpData.Invoke(_lac.SpData.IPValue);
			if (_bgWorkerAtten.CancellationPending)
				return false;
			_lac.SetRoom();
			_lac.SetSpPosition0();

			var boxPt = new PointF();
			var rayPt = new PointF();
			var hitPt = new PointF();
			// Indexed by plane number, so the method relies on there being at most 24 planes.
			var plStart = new PointF[24];
			var plEnd = new PointF[24];
			var otherStart = new PointF();
			var otherEnd = new PointF();
			double param;
			nHPl = 0;
			nLPl = 0;
			_lac._nAng = _lac.CalcBoxAngs();
			var boxAngles = _lac.BoxAngles;
			var boxPoints = _lac.BoxPoints;
			var levels = _lac._lev;
			var lowAng = new float[24];
			var highAng = new float[24];
			// Start values of plus and minus 2π, so any Atan2 result, which lies within ±π,
			// replaces them.
			var maxLowAng = -6.2831855f;
			var minHighAng = 6.2831855f;

			// find the planes seen at the lowest and highest angles from the array
			for (var pl = 0; pl < VenueMdl.NumPlanes; pl++)
			{
				// Zoom starts at 1 for each plane; every corner flag except index 3 is cleared and
				// rebuilt by the corner check below.
				ZoomN[pl] = 1f;
				if (pl != 3)
					bCr[pl] = false;
				if (!VenueMdl.VenuePlanes[pl].IsArchitectural && !VenueMdl.VenuePlanes[pl].IsHidden && !VenueMdl.VenuePlanes[pl].IsVirtual)
				{
					var plane = _lac.VenueVM.PlaneList[pl];
					// Low angle runs from the array bottom to the plane's start point, high angle
					// from the array top to its end point. Y is taken as array minus plane, so a
					// point below the array gives a positive angle. Example: array bottom at (0,
					// 5), plane start at (10, 0) gives Atan2(5, 10) ≈ 0.46 rad.
					lowAng[pl] = (float)Math.Atan2(ArrayMdl.VerDistBot - plane.P1L.Y, plane.P1L.X - ArrayMdl.HorDistBot);
					highAng[pl] = (float)Math.Atan2(ArrayMdl.VerDistTop - plane.P2L.Y, plane.P2L.X - ArrayMdl.HorDistTop);
					if (lowAng[pl] > maxLowAng)
					{
						maxLowAng = lowAng[pl];
						nLPl = pl;
					}
					if (highAng[pl] < minHighAng)
					{
						minHighAng = highAng[pl];
						nHPl = pl;
					}
				}
			}

			// find the first and last box angle hitting each plane without being blocked by another plane
			for (var pl = 0; pl < VenueMdl.NumPlanes; pl++)
			{
				if (_bgWorkerAtten.CancellationPending)
					return false;
				if (VenueMdl.VenuePlanes[pl].IsArchitectural || VenueMdl.VenuePlanes[pl].IsHidden || VenueMdl.VenuePlanes[pl].IsVirtual)
					continue;

				// -1 marks that no box ray reaches this plane; later passes skip such planes.
				nAngS[pl] = -1;
				nAngE[pl] = -1;
				var plane = _lac.VenueVM.PlaneList[pl];
				plStart[pl] = new PointF(plane.P1L.X, plane.P1L.Y);
				plEnd[pl] = new PointF(plane.P2L.X, plane.P2L.Y);
				PlAng[pl] = (float)VenueMdl.VenuePlanes[pl].Angle();
				bool blocked;
				// Scans forward from the first group box; the first box whose ray meets this plane
				// unblocked sets the start.
				for (var box = _lac.nGrSt; box < _lac.nGrEnd && box < boxAngles.Length; box++)
				{
					if (_bgWorkerAtten.CancellationPending)
						return false;
					// Box angles are held in degrees (LAC.RadToDeg = 180/π) and negated to match the Y
					// direction used for the rays.
					var angRad = -boxAngles[box] / LAC.RadToDeg;
					boxPt.X = ArrayMdl.HorDistTop + boxPoints[box].X;
					boxPt.Y = ArrayMdl.VerDistTop + boxPoints[box].Y;
					// The ray point lies 10 units out from the box along its angle; the out param
					// from LineSLineS places the hit point as a fraction along the plane from
					// start to end.
					rayPt.X = boxPt.X + (float)(10d * Math.Cos(angRad));
					rayPt.Y = boxPt.Y + (float)(10d * Math.Sin(angRad));
					if (!Util.LineSLineS(plStart[pl], plEnd[pl], boxPt, rayPt, out param))
						continue;
					hitPt.X = (float)(plStart[pl].X + param * (plEnd[pl].X - plStart[pl].X));
					hitPt.Y = (float)(plStart[pl].Y + param * (plEnd[pl].Y - plStart[pl].Y));
					var dist = Util.Distance(boxPt, hitPt);
					blocked = false;
					// The ray counts as blocked when any other usable plane is met closer to the
					// box than this plane.
					for (var other = 0; other < VenueMdl.NumPlanes; other++)
					{
						if (other == pl || VenueMdl.VenuePlanes[other].IsArchitectural || VenueMdl.VenuePlanes[other].IsHidden || VenueMdl.VenuePlanes[other].IsVirtual)
							continue;
						var otherPlane = _lac.VenueVM.PlaneList[other];
						otherStart.X = otherPlane.P1L.X;
						otherStart.Y = otherPlane.P1L.Y;
						otherEnd.X = otherPlane.P2L.X;
						otherEnd.Y = otherPlane.P2L.Y;
						if (Util.LineSLineS(otherStart, otherEnd, boxPt, rayPt, out param))
						{
							hitPt.X = (float)(otherStart.X + param * (otherEnd.X - otherStart.X));
							hitPt.Y = (float)(otherStart.Y + param * (otherEnd.Y - otherStart.Y));
							if (Util.Distance(boxPt, hitPt) < dist)
							{
								blocked = true;
								break;
							}
						}
					}
					if (!blocked)
					{
						// Start is one box before the first unblocked box, clamped to 0, or the
						// group start itself. Example: nGrSt 0 and first unblocked box 5 gives
						// nAngS 4.
						if (box > _lac.nGrSt)
							nAngS[pl] = box > 1 ? box - 1 : 0;
						else
							nAngS[pl] = _lac.nGrSt;
						break;
					}
				}

				// For the top plane the start is widened upward. The limit is the found box angle
				// minus 30 degrees, raised to at least 5 minus the plane angle in degrees.
				// Example: found angle 20 on a flat plane gives -10, raised to 5, so the first box
				// from nGrSt with angle above 5 becomes the start.
				if (nHPl == pl && nAngS[pl] != -1)
				{
					nTopAng = nAngS[pl];
					var topLimit = boxAngles[nAngS[pl]] - 30f;
					var plDeg = (float)VenueMdl.VenuePlanes[pl].Angle() * LAC.RadToDeg;
					if (topLimit < -(plDeg - 5f))
						topLimit = -plDeg + 5f;
					// If the limit is at or below the first group box angle, the whole upper part
					// of the group is used.
					if (topLimit <= boxAngles[_lac.nGrSt])
						nAngS[pl] = _lac.nGrSt;
					else
					{
						for (var box = _lac.nGrSt; box < nAngS[pl] && box < boxAngles.Length; box++)
						{
							if (topLimit < boxAngles[box])
							{
								nAngS[pl] = box;
								break;
							}
						}
					}
				}

				if (nAngS[pl] == -1)
					nAngE[pl] = -1;
				else
				{
					// Scans back from the last group box down to just above the start. A plane
					// reached only by its start box therefore keeps nAngE at -1 and is skipped
					// later.
					for (var box = _lac.nGrEnd - 1; box > nAngS[pl] && box < boxAngles.Length; box--)
					{
						if (_bgWorkerAtten.CancellationPending)
							return false;
						var angRad = -boxAngles[box] / LAC.RadToDeg;
						boxPt.X = ArrayMdl.HorDistTop + boxPoints[box].X;
						boxPt.Y = ArrayMdl.VerDistTop + boxPoints[box].Y;
						rayPt.X = boxPt.X + (float)(10d * Math.Cos(angRad));
						rayPt.Y = boxPt.Y + (float)(10d * Math.Sin(angRad));
						if (!Util.LineSLineS(plStart[pl], plEnd[pl], boxPt, rayPt, out param))
							continue;
						hitPt.X = (float)(plStart[pl].X + param * (plEnd[pl].X - plStart[pl].X));
						hitPt.Y = (float)(plStart[pl].Y + param * (plEnd[pl].Y - plStart[pl].Y));
						var dist = Util.Distance(boxPt, hitPt);
						blocked = false;
						for (var other = 0; other < VenueMdl.NumPlanes; other++)
						{
							if (other == pl || VenueMdl.VenuePlanes[other].IsArchitectural || VenueMdl.VenuePlanes[other].IsHidden || VenueMdl.VenuePlanes[other].IsVirtual)
								continue;
							var otherPlane = _lac.VenueVM.PlaneList[other];
							otherStart.X = otherPlane.P1L.X;
							otherStart.Y = otherPlane.P1L.Y;
							otherEnd.X = otherPlane.P2L.X;
							otherEnd.Y = otherPlane.P2L.Y;
							if (Util.LineSLineS(otherStart, otherEnd, boxPt, rayPt, out param))
							{
								hitPt.X = (float)(otherStart.X + param * (otherEnd.X - otherStart.X));
								hitPt.Y = (float)(otherStart.Y + param * (otherEnd.Y - otherStart.Y));
								if (Util.Distance(boxPt, hitPt) < dist)
								{
									blocked = true;
									break;
								}
							}
						}
						if (!blocked)
						{
							nAngE[pl] = box;
							break;
						}
					}

					// For the bottom plane the end is widened downward by 30 degrees, capped 5
					// degrees below 90 for a vertical plane or below 180 minus the plane angle
					// otherwise. Example: end angle 40 on a flat plane gives limit 70, cap 175, so
					// the last box below 70 becomes the end.
					if (nLPl == pl && nAngE[pl] != -1)
					{
						nBotAng = nAngE[pl];
						var botLimit = boxAngles[nAngE[pl]] + 30f;
						float maxDeg;
						if (VenueMdl.VenuePlanes[pl].P2F.X == VenueMdl.VenuePlanes[pl].P1F.X)
							maxDeg = 90f;
						else
							maxDeg = 180f - (float)VenueMdl.VenuePlanes[pl].Angle() * LAC.RadToDeg;
						if (botLimit > maxDeg - 5f)
							botLimit = maxDeg - 5f;
						// This index can reach nGrEnd itself, one past the last box the scans
						// above visit.
						var endIdx = Math.Min(_lac.nGrEnd, boxAngles.Length - 1);
						if (botLimit >= boxAngles[endIdx])
							nAngE[pl] = endIdx;
						else
						{
							for (var box = endIdx; box > nAngE[pl] && box < boxAngles.Length; box--)
							{
								if (botLimit > boxAngles[box])
								{
									nAngE[pl] = box;
									break;
								}
							}
						}
					}
				}

				if (_bgWorkerAtten.CancellationPending)
					return false;

				// a corner shared with the previous plane
				if (pl > 0
					&& _lac.VenueVM.PlaneList[pl].P1L.X == _lac.VenueVM.PlaneList[pl - 1].P2L.X
					&& _lac.VenueVM.PlaneList[pl].P1L.Y == _lac.VenueVM.PlaneList[pl - 1].P2L.Y)
				{
					bCr[pl - 1] = true;
					PntsDrCr[pl - 1] = new PointF(_lac.VenueVM.PlaneList[pl].P1L.X, _lac.VenueVM.PlaneList[pl].P1L.Y);
					for (var ff = 0; ff < 4; ff++)
					{
						if (FrequencyCheckbox[ff].Value && !bSPLDataGood[ff])
						{
							var freqIdx = FreqInd1to4[ff];
							CalcPlaneSPL1(PntsDrCr[pl - 1], levels, freqIdx);
							SPLplCr[pl - 1, freqIdx] = levels[freqIdx];
						}
					}
				}
			}

			// zoom factor of each plane relative to the previous one
			for (var pl = 0; pl < _lac.VenueMdl.NumPlanes; pl++)
			{
				if (_bgWorkerAtten.CancellationPending)
					return false;
				if (_lac.VenueMdl.VenuePlanes[pl].IsArchitectural || VenueMdl.VenuePlanes[pl].IsHidden || VenueMdl.VenuePlanes[pl].IsVirtual
					|| nAngS[pl] == -1 || nAngE[pl] == -1 || pl == 0)
					continue;

				float ang;
				// At a corner, the reference point is midway between the end box and the next box,
				// or the end box when it is the last of the group. The angle to the corner scales
				// the previous zoom by sin(ang + PlAng[pl]) / sin(ang + PlAng[pl-1]). Example: ang
				// 0.5, PlAng 0.5 and 0 gives sin 1 / sin 0.5 ≈ 1.76 times.
				if (bCr[pl - 1])
				{
					float rx, ry;
					if (nAngE[pl] < _lac.nGrEnd - 1)
					{
						rx = (boxPoints[nAngE[pl]].X + boxPoints[nAngE[pl] + 1].X) / 2f + ArrayMdl.HorDistTop;
						ry = (boxPoints[nAngE[pl]].Y + boxPoints[nAngE[pl] + 1].Y) / 2f + ArrayMdl.VerDistTop;
					}
					else
					{
						rx = boxPoints[nAngE[pl]].X + ArrayMdl.HorDistTop;
						ry = boxPoints[nAngE[pl]].Y + ArrayMdl.VerDistTop;
					}
					ang = (float)Math.Atan2(ry - PntsDrCr[pl - 1].Y, PntsDrCr[pl - 1].X - rx);
					// Only an exact zero angle sum is caught; it sets the zoom to 0 rather than
					// dividing by sin 0.
					if (ang + PlAng[pl - 1] == 0f)
						ZoomN[pl] = 0f;
					else
						ZoomN[pl] = (float)(ZoomN[pl - 1] * Math.Sin(ang + PlAng[pl]) / Math.Sin(ang + PlAng[pl - 1]));
				}
				else if (nAngS[pl - 1] != -1 && nAngS[pl - 1] >= nAngE[pl])
				{
					int mid;
					if (nAngS[pl - 1] == nAngE[pl] + 1)
					{
						nAngS[pl - 1] = nAngE[pl];
						mid = nAngE[pl];
					}
					else
						mid = (nAngS[pl - 1] + nAngE[pl]) / 2;
					ang = boxAngles[mid] / LAC.RadToDeg;
					if (ang + PlAng[pl - 1] == 0f)
						ZoomN[pl] = 0f;
					else
						ZoomN[pl] = (float)(ZoomN[pl - 1] * Math.Sin(ang + PlAng[pl]) / Math.Sin(ang + PlAng[pl - 1]));
				}
			}

			// MaxSPL is cleared only for slots whose Freq1to4 flag is set and whose data is not
			// good, so maxima of good slots survive.
			_bgWorkerAtten.ReportProgress(0);
			for (var ff = 0; ff < 4; ff++)
			{
				if (Freq1to4[ff] && !bSPLDataGood[ff])
					MaxSPL[FreqInd1to4[ff]] = 0f;
			}

			// coverage shadowing
			for (var pl = 0; pl < _lac.VenueMdl.NumPlanes; pl++)
			{
				if (_bgWorkerAtten.CancellationPending)
					return false;
				if (_lac.VenueMdl.VenuePlanes[pl].IsArchitectural || VenueMdl.VenuePlanes[pl].IsHidden || VenueMdl.VenuePlanes[pl].IsVirtual
					|| nAngS[pl] == -1 || nAngE[pl] == -1)
					continue;

				// Drawing range defaults to the full hit range and is trimmed only when coverage
				// shadowing is enabled.
				var leading = true;
				nAngDrawS[pl] = nAngS[pl];
				nAngDrawE[pl] = nAngE[pl];
				if (!_lac.OptionsMdl.EnableCoverageShadowing)
					continue;
				for (var box = nAngS[pl]; box <= nAngE[pl] && box < boxAngles.Length; box++)
				{
					if (_bgWorkerAtten.CancellationPending)
						return false;
					// Shadowed boxes before the first unshadowed one move the draw start onto
					// themselves; after that, the first shadowed box becomes the draw end.
					// Example: range 3 to 10 shadowed at 3, 4 and 8 gives draw range 4 to 8.
					if (CheckShadow(box, pl))
					{
						if (leading)
						{
							nAngDrawS[pl] = box;
							continue;
						}
						nAngDrawE[pl] = box;
						break;
					}
					leading = false;
				}
			}

			// levels along each plane
			for (var pl = 0; pl < VenueMdl.NumPlanes; pl++)
			{
				if (_bgWorkerAtten.CancellationPending)
					return false;
				if (VenueMdl.VenuePlanes[pl].IsArchitectural || VenueMdl.VenuePlanes[pl].IsHidden || VenueMdl.VenuePlanes[pl].IsVirtual
					|| nAngS[pl] == -1 || nAngE[pl] == -1 || nAngE[pl] < nAngS[pl])
					continue;

				// One row per box in the plane's range, 29 columns indexed by frequency index.
				// Length of a 2D array is its total element count, hence count * 29. Tables are
				// reallocated only when the size changes, so reused ones keep values in cells not
				// rewritten.
				var count = nAngE[pl] - nAngS[pl] + 1;
				if (SPLpl0[pl] == null || SPLpl0[pl].Length != count * 29)
					SPLpl0[pl] = new float[count, 29];
				if (SPLsm[pl] == null || SPLsm[pl].Length != count * 29)
					SPLsm[pl] = new float[count, 29];
				if (PntsPl1[pl] == null || PntsPl1[pl].Length != count)
					PntsPl1[pl] = new PointF[count];
				if (PntsPl2[pl] == null || PntsPl2[pl].Length != count)
					PntsPl2[pl] = new PointF[count];
				if (PntsPl3[pl] == null || PntsPl3[pl].Length != count)
					PntsPl3[pl] = new PointF[count];
				if (PntsPl4[pl] == null || PntsPl4[pl].Length != count)
					PntsPl4[pl] = new PointF[count];
				if (PntsDr[pl] == null || PntsDr[pl].Length != count)
					PntsDr[pl] = new PointF[count];

				var span = nAngE[pl] - nAngS[pl];
				var nextProgress = 5;
				for (var box = nAngS[pl]; box <= nAngE[pl] && box < boxAngles.Length; box++)
				{
					if (_bgWorkerAtten.CancellationPending)
						return false;
					// Progress restarts for each plane and is reported in 5 percent steps using
					// integer division. Example: span 40 at offset 3 gives 7, which reports 5 and
					// moves the next step to 10.
					if (span > 0 && 100 * (box - nAngS[pl]) / span > nextProgress)
					{
						_bgWorkerAtten.ReportProgress(nextProgress);
						nextProgress += 5;
					}
					var angRad = -boxAngles[box] / LAC.RadToDeg;
					boxPt.X = ArrayMdl.HorDistTop + _lac.BoxPoints[box].X;
					boxPt.Y = ArrayMdl.VerDistTop + _lac.BoxPoints[box].Y;
					// The ray here runs 100 units; the hit point is stored in PntsDr at row box -
					// nAngS.
					rayPt.X = boxPt.X + (float)(100d * Math.Cos(angRad));
					rayPt.Y = boxPt.Y + (float)(100d * Math.Sin(angRad));
					Util.LineSLineS(plStart[pl], plEnd[pl], boxPt, rayPt, out param);
					hitPt.X = (float)(plStart[pl].X + param * (plEnd[pl].X - plStart[pl].X));
					hitPt.Y = (float)(plStart[pl].Y + param * (plEnd[pl].Y - plStart[pl].Y));
					PntsDr[pl][box - nAngS[pl]] = hitPt;
					for (var ff = 0; ff < 4; ff++)
					{
						if (Freq1to4[ff] && !bSPLDataGood[ff])
						{
							var freqIdx = FreqInd1to4[ff];
							if (freqIdx >= 0)
							{
								// CalcPlaneSPL1 writes into the shared levels buffer, so the value
								// is copied into the table and compared with the maximum straight
								// away.
								CalcPlaneSPL1(hitPt, levels, freqIdx);
								SPLpl0[pl][box - nAngS[pl], freqIdx] = levels[freqIdx];
								if (MaxSPL[freqIdx] < levels[freqIdx])
									MaxSPL[freqIdx] = levels[freqIdx];
							}
						}
					}
				}
			}

			if (_bgWorkerAtten.CancellationPending)
				return false;
			_bgWorkerAtten.ReportProgress(100);
			// Slots are marked good before SmoothSPLs runs, so a later call with the same checked
			// slots returns at the first check.
			nSm = Smoothing.Number;
			for (var ff = 0; ff < 4; ff++)
			{
				if (Freq1to4[ff])
					bSPLDataGood[ff] = true;
			}
			SmoothSPLs();
			return true;
		}

		/// <summary>
		/// Samples every usable plane at steps of delX_OD and stores one level per point and signal
		/// column in SPLpl_OD, tracking the peak in MaxSPL_OD. Returns false on cancellation.
		/// </summary>
		private bool CalcAtten_OD_BGW()
		{
			_lac._bRedraw = false;
			_lac.SetSpData.Invoke(_lac.SpData.IPValue);
			if (_bgWorkerAtten_OD.CancellationPending)
				return false;
			_lac.SetRoom();
			_lac.SetSpPosition0();
			var levels = _lac._lev;
			_bgWorkerAtten_OD.ReportProgress(0);

			// Only slots 0 and 1 are refreshed here, from the checkboxes and the two overview
			// frequency selectors.
			Freq1to4[0] = FrequencyCheckbox[0].Value;
			Freq1to4[1] = FrequencyCheckbox[1].Value;
			FreqInd1to4[0] = SPLODFreq1.Index;
			FreqInd1to4[1] = SPLODFreq2.Index;
			delX_OD = PanelScale.BoundingWidth / (200f * UnitsCF);

			// A first pass counts all points so progress can be reported as a cumulative share.
			// With no usable planes the second loop never runs, so totalPts of 0 is never divided
			// by.
			var totalPts = 0;
			for (var pl = 0; pl < VenueMdl.NumPlanes; pl++)
			{
				if (_bgWorkerAtten_OD.CancellationPending)
					return false;
				if (!VenueMdl.VenuePlanes[pl].IsArchitectural && !VenueMdl.VenuePlanes[pl].IsHidden && !VenueMdl.VenuePlanes[pl].IsVirtual)
					totalPts += (int)(VenueMdl.VenuePlanes[pl].LengthX() / delX_OD + 1f);
			}

			MaxSPL_OD = 0f;
			var donePts = 0;
			for (var pl = 0; pl < VenueMdl.NumPlanes; pl++)
			{
				if (_bgWorkerAtten_OD.CancellationPending)
					return false;
				if (VenueMdl.VenuePlanes[pl].IsArchitectural || VenueMdl.VenuePlanes[pl].IsHidden || VenueMdl.VenuePlanes[pl].IsVirtual)
					continue;

				// Points per plane are LengthX / delX_OD + 1, truncated; e.g. length 20 at step
				// 0.5 gives 41.
				var nPts = (int)(VenueMdl.VenuePlanes[pl].LengthX() / delX_OD + 1f);
				donePts += nPts;
				_bgWorkerAtten_OD.ReportProgress((int)(100f * donePts / totalPts));
				// The table is nPts by 2 and is reallocated only when its size changes.
				if (SPLpl_OD[pl] == null || SPLpl_OD[pl].Length != nPts * 2)
					SPLpl_OD[pl] = new float[nPts, 2];
				var nFreq = StopFrequency.Index - StartFrequency.Index + 1;
				for (var pt = 0; pt < nPts; pt++)
				{
					if (_bgWorkerAtten_OD.CancellationPending)
						return false;
					var plane = _lac.VenueVM.PlaneList[pl];
					var dx = pt * delX_OD;
					// Y follows the line between the plane ends at the sampled X; when both ends
					// share an X, Y stays at the start's Y.
					var pos = new PointF(plane.P1L.X + dx,
						plane.P2L.X == plane.P1L.X ? plane.P1L.Y : plane.P1L.Y + dx / (plane.P2L.X - plane.P1L.X) * (plane.P2L.Y - plane.P1L.Y));
					if (SignalTypeCollection.ModelValue == SignalType.Correlated)
					{
						// power average over the frequency band
						CalcPlaneSPL(pos, levels);
						var sum = 0f;
						for (var fr = StartFrequency.Index; fr <= StopFrequency.Index; fr++)
							sum += (float)Math.Pow(10d, levels[fr] / 10d);
						// Levels are averaged as powers, not as dB values. Example: 90 and 96 dB
						// over 2 bins gives 10^9 + 10^9.6 ≈ 4.98e9, halved to 2.49e9, which is ≈
						// 93.96 dB. Only column 0 is written in this mode.
						SPLpl_OD[pl][pt, 0] = (float)(10d * Math.Log10(sum / nFreq));
						if (MaxSPL_OD < SPLpl_OD[pl][pt, 0])
							MaxSPL_OD = SPLpl_OD[pl][pt, 0];
					}
					else
					{
						// Any signal type other than Correlated gives one column per checked slot,
						// each at that slot's own frequency index.
						for (var ff = 0; ff < 2; ff++)
						{
							if (Freq1to4[ff])
							{
								var freqIdx = FreqInd1to4[ff];
								CalcPlaneSPL1(pos, levels, freqIdx);
								SPLpl_OD[pl][pt, ff] = levels[freqIdx];
								if (MaxSPL_OD < levels[freqIdx])
									MaxSPL_OD = levels[freqIdx];
							}
						}
					}
				}
			}

			if (_bgWorkerAtten_OD.CancellationPending)
				return false;
			_bgWorkerAtten_OD.ReportProgress(100);
			return true;
		}

		/// <summary>
		/// Smooths the overview levels along each plane in place, in SPLpl_OD, from a copy of the
		/// plane's levels; the planes the overview skips are skipped. Row 0 and the last row are
		/// copied unchanged, and the row next to each end uses at most 3 points. Setting 4 needs at
		/// least 4 rows.
		/// </summary>
		private void SmoothSPLs_OD()
		{
			// Correlated data has one column; Uncorrelated switches to two, and the value, set
			// inside the plane loop, holds for the remaining planes.
			var nSig = 1;
			var smoothing = SPLODSmoothing.Number;
			for (var pl = 0; pl < VenueMdl.NumPlanes; pl++)
			{
				if (VenueMdl.VenuePlanes[pl].IsArchitectural || VenueMdl.VenuePlanes[pl].IsHidden || VenueMdl.VenuePlanes[pl].IsVirtual)
					continue;
				var len = SPLpl_OD[pl].GetLength(0);
				// Reading from a clone means every output uses unsmoothed neighbours rather than
				// values already smoothed in this pass.
				var src = (float[,])SPLpl_OD[pl].Clone();
				var dst = SPLpl_OD[pl];
				if (SignalTypeCollection.ModelValue == SignalType.Uncorrelated)
					nSig = 2;
				for (var sig = 0; sig < nSig; sig++)
				{
					// An unchecked slot's column is left as computed.
					if (SignalTypeCollection.ModelValue == SignalType.Uncorrelated && !Freq1to4[sig])
						continue;

					int last;
					if (smoothing == 4)
					{
						dst[0, sig] = src[0, sig];
						dst[1, sig] = (src[0, sig] + src[1, sig] + src[2, sig]) / 3f;
						last = len - 2;
						for (var jj = 2; jj < last; jj++)
							dst[jj, sig] = (src[jj - 2, sig] + src[jj - 1, sig] + src[jj, sig] + src[jj + 1, sig] + src[jj + 2, sig]) / 5f;
						dst[last, sig] = (src[last - 1, sig] + src[last, sig] + src[last + 1, sig]) / 3f;
						dst[last + 1, sig] = src[last + 1, sig];
					}
					else if (smoothing == 3)
					{
						dst[0, sig] = src[0, sig];
						dst[1, sig] = (src[0, sig] + src[1, sig] + src[2, sig]) / 3f;
						last = len - 2;
						for (var jj = 2; jj < last; jj++)
							dst[jj, sig] = (src[jj - 1, sig] + src[jj, sig] + src[jj + 1, sig]) / 4f + (src[jj - 2, sig] + src[jj + 2, sig]) / 8f;
						dst[last, sig] = (src[last - 1, sig] + src[last, sig] + src[last + 1, sig]) / 3f;
						dst[last + 1, sig] = src[last + 1, sig];
					}
					else if (smoothing == 2)
					{
						dst[0, sig] = src[0, sig];
						last = len - 1;
						for (var jj = 1; jj < last; jj++)
							dst[jj, sig] = (src[jj - 1, sig] + src[jj, sig] + src[jj + 1, sig]) / 3f;
						dst[last, sig] = src[last, sig];
					}
					else
					{
						dst[0, sig] = src[0, sig];
						last = len - 1;
						for (var jj = 1; jj < last; jj++)
							dst[jj, sig] = (src[jj - 1, sig] + src[jj + 1, sig]) * 0.15f + src[jj, sig] * 0.7f;
						dst[last, sig] = src[last, sig];
					}
				}
			}
		}
	}
}
