/*
 * Computes splay angles for the array so its boxes aim at evenly spaced points along the visible
 * audience planes. It also handles several edits: the range-finder position, cable weight, box
 * type selection, frequency checkboxes and the EQ dialog with its per-box filter table Flts. Most
 * handlers mark the data changed with DataChanged. In Mapping mode they then either restart
 * acoustics (nonzero mapping type) or start the frequency response calculation (type 0). The EQ
 * methods share the eqgraph dialog, the box index nDlgEq and the _bEQclick flag, and
 * InitEqHandlers must run before InitEqControls.
 */
using Util = LACUtilities.ModelUtilities;
using LACModel;
using LACUtilities;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ELRITRA
{
	public partial class LAC : Form, IDisposable, IFileManager, IClipboardManager, IErrMessage, INotifyPropertyChanged
	{
		/// <summary>
		/// Aims the top full-range box at the highest-aimed plane and orders the other planes by
		/// distance. It links or trims neighbouring planes, then walks from the box below the
		/// cluster box toward index 0, picking each box's angle pin so successive aim points land
		/// about one spacing apart. BoxesInit rebuilds the geometry after every frame or pin
		/// change, because each box's position depends on the angles of the boxes above it.
		/// </summary>
		private void CalcAnglesGS()
		{
			CheckSubs();
			// With subs present the calculation only runs when bTop is set.
			if(bSub && !bTop){return;}
			// Redraw is suppressed and BusyOp is set while angles change; the two finishing blocks
			// below restore them.
			_bRedraw = false;
			BusyOp = true;
			int i, j;
			PlanesGMS[] aPlanes = new PlanesGMS[VenueMdl.NumPlanes];
			float[] fLenP = new float[VenueMdl.NumPlanes];
			float fTotalLength = 0;
			float[] fVec1 = new float[VenueMdl.NumPlanes];
			float[] fVec2 = new float[VenueMdl.NumPlanes];
			int iClusterBox = ArrayMdl.NumBoxes;
			int iCluster = -1;
			// Box 0 keeps its pin and angle; every other box is reset to zero splay, both in the
			// model and in the shown text.
			for(i = 1; i < ArrayMdl.NumBoxes; i++)
			{
				ArrayMdl.Speakers[i].AngPin = 0;
				ArrayMdl.Speakers[i].AngDeg = 0; // the angle BoxesInit lays the box out by

				ArrayVM.Speakers[i].BoxAngleString.Text = "0";
				ArrayVM.Speakers[i].BoxAngleStringC.Text = "0";
			}
			int iBoxTop = ArrayMdl.NumBoxes - 1;
			// iCluster becomes the highest-index box that is not a sub, and iClusterBox ends as
			// NumBoxes minus the sub count; e.g. 10 boxes with subs at 8 and 9 give iCluster 7 and
			// iClusterBox 8.
			if(bSub)
			{
				for(i = iBoxTop; i >= 0; i--)
				{
					if(ArrayMdl.Speakers[i].IsSub) { iClusterBox--; }
					else
					{
						if(iCluster == -1) { iCluster = i; }
					}
				}
				// No full-range box exists, so nothing is changed.
				if(iCluster == -1) { return; }
			}
			else
			{
				if(iCluster == -1) { iCluster = iBoxTop; }
			}
			float fMax = -100;
			int iPlanes = 0;
			int[] iMaxPlane = new int[VenueMdl.NumPlanes];
			float ang1, ang2;
			bool[] bRevised = new bool[VenueMdl.NumPlanes];
			float fXc = 0, fYc = 0;
			// Only planes that are not architectural, hidden or virtual take part. For each one,
			// the angle (atan2 of source y minus point y, point x minus source x) and the distance
			// are taken from the cluster box centre, offset by the top rigging position, to both
			// ends.
			for(i = 0; i < VenueMdl.NumPlanes; i++)
			{
				if(!VenueMdl.VenuePlanes[i].IsArchitectural && !VenueMdl.VenuePlanes[i].IsHidden && !VenueMdl.VenuePlanes[i].IsVirtual)
				{
					iPlanes++;
					fLenP[i] = VenueMdl.VenuePlanes[i].Length();
					VenuePlaneVM pLine = VenueVM.PlaneList[i];
					fXc = ArrayMdl.Speakers[iCluster].XCenterPt;
					fYc = ArrayMdl.Speakers[iCluster].YCenterPt;
					ang1 = (float)Math.Atan2((ArrayMdl.VerDistTop + fYc) - pLine.P1L.Y,
						pLine.P1L.X - (ArrayMdl.HorDistTop + fXc));
					ang2 = (float)Math.Atan2((ArrayMdl.VerDistTop + fYc) - pLine.P2L.Y,
						pLine.P2L.X - (ArrayMdl.HorDistTop + fXc));
					PointF ptMid = new PointF(ArrayMdl.HorDistTop + ArrayMdl.Speakers[iCluster].XCenterPt,
						ArrayMdl.VerDistTop + ArrayMdl.Speakers[iCluster].YCenterPt);
					float d1 = Util.Distance(ptMid, pLine.P1L);
					float d2 = Util.Distance(ptMid, pLine.P2L);
					// bRevised marks a plane whose P2L has the larger angle while P1L is the
					// farther end; such a plane is measured at P2L, others at P1L. fVec1 holds the
					// measured end's angle, fVec2 its distance, and iMaxPlane[0] the plane with
					// the largest fVec1.
					bRevised[i] = ang1 < ang2 && d1 > d2;
					fVec1[i] = bRevised[i] ? ang2 : ang1;
					fVec2[i] = bRevised[i] ? d2 : d1;
					if(fMax < fVec1[i])
					{
						fMax = fVec1[i];
						iMaxPlane[0] = i;
					}
					fTotalLength += fLenP[i];
				}
			}
			VenuePlaneVM MaxLine = VenueVM.PlaneList[iMaxPlane[0]];
			MappingVM.bFRCalc = false;
			// Tilting the frame moves the cluster box centre, so six rounds of BoxesInit and
			// re-aiming at the same plane end let the angle settle on the moved centre.
			SetFrameAngle((float)-fMax * RadToDeg);
			for(i = 0; i < 6; i++)
			{
				BoxesInit();
				fXc = ArrayMdl.Speakers[iCluster].XCenterPt;
				fYc = ArrayMdl.Speakers[iCluster].YCenterPt;
				if(!bRevised[iMaxPlane[0]])
				{
					fMax = (float)Math.Atan2((ArrayMdl.VerDistTop + fYc) - MaxLine.P1L.Y,
						MaxLine.P1L.X - (ArrayMdl.HorDistTop + fXc));
				}
				else
				{
					fMax = (float)Math.Atan2((ArrayMdl.VerDistTop + fYc) - MaxLine.P2L.Y,
						MaxLine.P2L.X - (ArrayMdl.HorDistTop + fXc));
				}
				SetFrameAngle((float)-fMax * RadToDeg);
			}
			BoxesInit();
			// fMax is the current aim direction in radians, taken from the settled frame angle;
			// each box's rig angle is subtracted from it as the walk proceeds.
			fMax = -ArrayMdl.Angle * DegToRad;
			int iLastPlane = iPlanes - 1;
			// Selection sort: slot 0 keeps the highest-aimed plane, and each later slot takes the
			// not yet chosen visible plane whose measured end is nearest the cluster box.
			if(iPlanes > 1)
			{
				bool bFound = false;
				for(i = 1; i < VenueMdl.NumPlanes; i++)
				{
					float fMaxTemp = 10000;
					for(j = 0; j < VenueMdl.NumPlanes; j++)
					{
						if(!VenueMdl.VenuePlanes[j].IsArchitectural && !VenueMdl.VenuePlanes[j].IsHidden && !VenueMdl.VenuePlanes[j].IsVirtual)
						{
							bFound = false;
							for(int k = 0; k < i; k++)
							{
								if(j == iMaxPlane[k]) { bFound = true; break; }
							}
							if(!bFound && fMaxTemp > fVec2[j])
							{
								fMaxTemp = fVec2[j];
								iMaxPlane[i] = j;
							}
						}
					}
				}
			}
			// aPlanes stores the ordered planes with the measured end always as P1L.
			for(int i1 = 0; i1 < iPlanes; i1++)
			{
				MaxLine = VenueVM.PlaneList[iMaxPlane[i1]];
				if(bRevised[iMaxPlane[i1]])
				{
					aPlanes[i1].P1L = MaxLine.P2L;
					aPlanes[i1].P2L = MaxLine.P1L;
				}
				else
				{
					aPlanes[i1].P1L = MaxLine.P1L;
					aPlanes[i1].P2L = MaxLine.P2L;
				}
			}
			// bRangeChecked[i] true means plane i is linked to, or trimmed against, plane i+1;
			// such planes are later spaced as one chain.
			bool[] bRangeChecked = new bool[24];
			PointF pt1 = new PointF();
			PointF pt2 = new PointF();
			PointF l11 = new PointF();
			PointF l12 = new PointF();
			PointF l21 = new PointF();
			// bx, by is the bottom of the cluster box in venue coordinates, the origin for the
			// slope tests between neighbouring planes.
			float bx = (ArrayMdl.HorDistBot - ArrayMdl.Speakers[iCluster].XBotOfBox) + fXc;
			float by = (ArrayMdl.VerDistBot - ArrayMdl.Speakers[iCluster].YBotOfBox) + fYc;
			for(i = 0; i < iPlanes; i++)
			{
				pt1 = aPlanes[i].P1L;
				pt2 = aPlanes[i].P2L;
				fLenP[i] = Util.Distance(aPlanes[i].P1L, aPlanes[i].P2L);
				fVec1[i] = (float)Math.Atan2(ArrayMdl.VerDistTop + ArrayMdl.Speakers[iCluster].YCenterPt - aPlanes[i].P2L.Y,
					aPlanes[i].P2L.X - (ArrayMdl.HorDistTop + ArrayMdl.Speakers[iCluster].XCenterPt));
				bRangeChecked[i] = false;
				// Compares the direction from the bottom point to the end of plane i with the
				// direction to the start of plane i+1.
				if(i < iLastPlane)
				{
					int iNext = i + 1;
					double slope1 = Math.Atan2(by - pt2.Y, pt2.X - bx);
					double slope2 = Math.Atan2(by - aPlanes[iNext].P1L.Y, aPlanes[iNext].P1L.X - bx);
					double angDiff = slope1 - slope2;
					// The ends lie within 3 degrees of each other. If the gap is also under a 25th
					// of the two planes' combined length, both ends move to the gap's midpoint.
					// E.g. lengths 20 and 30 with a gap of 1.5: 1.5 < 50/25 = 2, so they are
					// joined.
					if(angDiff >= 0 && angDiff < (3 * Math.PI / 180))
					{
						float dx = Util.Distance(aPlanes[i].P2L, aPlanes[iNext].P1L);
						float dxa = Util.Distance(aPlanes[i].P1L, aPlanes[i].P2L);
						float dxb = Util.Distance(aPlanes[iNext].P1L, aPlanes[iNext].P2L);
						if(dx < (dxa + dxb) / 25)
						{
							pt1.X = (aPlanes[i].P2L.X + aPlanes[iNext].P1L.X) / 2;
							pt1.Y = (aPlanes[i].P2L.Y + aPlanes[iNext].P1L.Y) / 2;
							aPlanes[i].P2L = pt1;
							aPlanes[iNext].P1L = pt1;
							bRangeChecked[i] = true;
						}
					}
					else if(angDiff < 0)
					{
						// The next plane starts at a larger angle than plane i ends. If plane i
						// crosses the line from the bottom point to the next plane's end, the ray
						// through plane i's start is intersected with the next plane; f1 is the
						// fraction along the ray. When f1 > 1, the next plane's end moves to that
						// hit. Otherwise plane i's start moves to where the ray toward the next
						// plane's start meets plane i.
						l11 = new PointF(bx, by);
						l21 = aPlanes[iNext].P2L;
						if(Util.LineSLineS(pt1, pt2, l11, l21, out double f1))
						{
							l21 = aPlanes[i].P1L;
							Util.LineSLineS(l11, l21, aPlanes[iNext].P1L, aPlanes[iNext].P2L, out f1);
							if(f1 > 1)
							{
								pt1.X = (float)(l11.X + f1 * (l21.X - l11.X));
								pt1.Y = (float)(l11.Y + f1 * (l21.Y - l11.Y));
								aPlanes[iNext].P2L = pt1;
							}
							else
							{
								l21 = aPlanes[iNext].P1L;
								Util.LineSLineS(l11, l21, aPlanes[i].P1L, aPlanes[i].P2L, out f1);
								pt1.X = (float)(l11.X + f1 * (l21.X - l11.X));
								pt1.Y = (float)(l11.Y + f1 * (l21.Y - l11.Y));
								aPlanes[i].P1L = pt1;
							}
						}
						// The pair counts as linked whether or not the segments crossed.
						bRangeChecked[i] = true;
					}
				}
			}
			// iAdjustedBox is the number of spacings to share out: boxes minus one, less one for
			// each unlinked boundary. E.g. 8 boxes and 3 unlinked planes give 8 - 1 - 2 = 5.
			int iAdjustedBox = iClusterBox - 1;
			for(i = 0; i < iLastPlane; i++)
			{
				if(!bRangeChecked[i]) { iAdjustedBox--; }
			}
			// A single full-range box has no splay to set; only CalcSA1 runs before the usual
			// refresh and acoustic restart.
			if(iClusterBox == 1)
			{
				BoxesInit();
				CalcSA1();
				BoxesInit();
				ConfigVM.CalcBoxes();
				MappingVM.ClearIsoSPLFlags(false);
				_bRedraw = true;
				DataChanged();
				ConfigVM.CalcRiggingValues();
				BusyOp = false;
				AcousticRestart(true);
				return;
			}
			// iClusterBoxL is the next box to angle, counting down from just below the cluster
			// box.
			int iClusterBoxL = iCluster - 1;
			fTotalLength = 0;
			for(i = 0; i < iPlanes; i++)
			{
				fLenP[i] = Util.Distance(aPlanes[i].P1L, aPlanes[i].P2L);
				fTotalLength += fLenP[i];
			}
			// Target spacing along the planes per box, from the lengths as adjusted above.
			float length = fTotalLength / iAdjustedBox;
			for(i = 0; i < iPlanes; i++)
			{
				// A plane linked to its predecessor was covered when its chain started, so it is
				// skipped.
				if(i <= 0 || !bRangeChecked[i - 1])
				{
					if(iClusterBoxL < 0) { break; }
					pt1 = aPlanes[i].P1L;
					pt2 = aPlanes[i].P2L;
					int iNumDivs;
					if(bRangeChecked[i])
					{
						fTotalLength = 0;
						for(j = i; j < iPlanes; j++)
						{
							fTotalLength += fLenP[j];
							if(!bRangeChecked[j]) { break; }
						}
						// Divisions use a 0.25 bias before truncation; e.g. total 12 with length 5
						// gives (int)(2.4 + 0.25) + 1 = 3. A chain sums plane lengths up to and
						// including the first unlinked plane.
						iNumDivs = (int)(fTotalLength / length + 0.25f) + 1;
					}
					else
					{
						iNumDivs = (int)(fLenP[i] / length + 0.25f) + 1;
					}
					// The last plane gets no more divisions than boxes remain. At least 2
					// divisions keep the divisor iNumDivs - 1 above zero.
					if(i > 0 && i == iPlanes - 1 && iNumDivs > iClusterBoxL + 1) { iNumDivs = iClusterBoxL + 1; }
					if(iNumDivs == 1) { iNumDivs++; }
					float fDiv;
					int icbn;
					float z1, z2, fAngle;
					BoxTypes nb;
					float a1, a2, a3, a4;
					BoxTypes cb, cb1;
					int iclb1, iclb;
					float fAdjacentVec;
					int imaxang1;
					// For a later plane, the next box is first turned toward the plane's start.
					// angLimit is the direction from that box's centre to P1L, and bAng is how
					// many degrees fMax exceeds it.
					if(i > 0)
					{
						fXc = ArrayMdl.Speakers[iClusterBoxL].XCenterPt;
						fYc = ArrayMdl.Speakers[iClusterBoxL].YCenterPt;
						a1 = ArrayMdl.HorDistTop + fXc;
						a2 = ArrayMdl.VerDistTop + fYc;
						bx = (ArrayMdl.HorDistBot - ArrayMdl.Speakers[iBoxTop].XBotOfBox) + fXc;
						by = (ArrayMdl.VerDistBot - ArrayMdl.Speakers[iBoxTop].YBotOfBox) + fYc;
						float angLimit = (float)Math.Atan2(a2 - aPlanes[i].P1L.Y, aPlanes[i].P1L.X - a1);
						bool bShrink = false;
						// The start lies beyond the current aim, so this box gets pin 0.
						if(angLimit > fMax)
						{
							ArrayMdl.Speakers[iClusterBoxL].AngPin = 0;
						}
						else
						{
							float bAng = (fMax - angLimit) * RadToDeg;
							float x = a1;
							float y = a2;
							bool bCheckPrev = false;
							icbn = ArrayModelLogic.GetMaxAngle(ArrayMdl, iClusterBoxL);
							bCheckPrev = bAng > icbn;
							// While the gap exceeds a box's maximum angle, that box takes its
							// maximum pin, fMax drops by its rig angle and the next lower box is
							// tried. Each box used this way consumes one division, and the loop
							// stops after iNumDivs + 1 boxes.
							for(j = 0; j < (iNumDivs + 1) && bAng > icbn; j++)
							{
								ArrayModelLogic.SetAngPin(ArrayMdl, iClusterBoxL, icbn);
								x = a1;
								y = a2;
								z1 = ArrayModelLogic.GetRAng(ArrayMdl, icbn, iClusterBoxL, ConfigMdl.RiggingBot);
								fMax -= z1 / RadToDeg;
								fXc = ArrayMdl.Speakers[iClusterBoxL].XCenterPt;
								fYc = ArrayMdl.Speakers[iClusterBoxL].YCenterPt;
								a1 = ArrayMdl.HorDistTop + fXc;
								a2 = ArrayMdl.VerDistTop + fYc;
								angLimit = (float)Math.Atan2(a2 - aPlanes[i].P1L.Y, aPlanes[i].P1L.X - a1);
								bAng = (fMax - angLimit) * RadToDeg;
								iClusterBoxL--;
								iNumDivs--;
								if(iClusterBoxL < 0) { break; }
								icbn = ArrayModelLogic.GetMaxAngle(ArrayMdl, iClusterBoxL);
							}
							// Running out of boxes ends the whole plane loop.
							if(iClusterBoxL < 0) { break; }
							// When the maximum pins leave under 3 degrees, the plane is cut
							// instead. Its P2L moves to where the ray from the last maximum-pinned
							// box centre, along the new fMax, meets it. One division is given back
							// and the box index is not advanced.
							if(bAng < 3 && bCheckPrev)
							{
								a3 = (float)(x + 10 * Math.Cos(fMax));
								a4 = (float)(y - 10 * Math.Sin(fMax));
								l11.X = x; l11.Y = y;
								l12.X = a3; l12.Y = a4;
								Util.LineSLineS(pt1, pt2, l11, l12, out double f1);
								z1 = (float)(pt1.X + f1 * (pt2.X - pt1.X));
								z2 = (float)(pt1.Y + f1 * (pt2.Y - pt1.Y));
								aPlanes[i].P2L = new PointF(z1, z2);
								fLenP[i] = Util.Distance(aPlanes[i].P1L, aPlanes[i].P2L);
								bShrink = true;
								iNumDivs++;
								if(!bRangeChecked[i])
								{
									fTotalLength = 0;
									for(j = i; j < iPlanes; j++)
									{
										fTotalLength += fLenP[j];
										if(!bRangeChecked[j]) { break; }
									}
								}
							}
							else
							{
								// Otherwise the box takes the remaining gap, truncated to a whole
								// pin. The type of the box below it (NOBOX under box 0) goes to
								// SetAngle with it.
								nb = ArrayMdl.Speakers[iClusterBoxL].Type;
								ArrayModelLogic.SetAngPin(ArrayMdl, iClusterBoxL, (int)bAng);
								if(iClusterBoxL == 0)
								{
									cb = BoxTypes.NOBOX;
								}
								else
								{
									cb = ArrayMdl.Speakers[iClusterBoxL - 1].Type;
								}
								SetAngle(iClusterBoxL, nb, cb, true);
							}
						}
						// Unless the plane was cut, fMax drops by this box's AngDeg and the bottom
						// point moves by the box height along the new aim.
						if(!bShrink)
						{
							fMax -= ArrayMdl.Speakers[iClusterBoxL].AngDeg / RadToDeg;
							float fHeight = RiggingSpeakerModel.BoxHeight(
								ArrayMdl.Speakers[iClusterBoxL],
								ConfigVM.Data,
								ArrayMdl.HorizontalGSoEBoxes);
							bx = (float)(bx + fHeight * Math.Sin(fMax));
							by = (float)(by + fHeight * Math.Cos(fMax));
							iClusterBoxL--;
						}
					}
					// fDiv is the spacing between aim points on this plane or chain; e.g. length
					// 12 with 3 divisions gives 6.
					if(bRangeChecked[i])
					{
						fDiv = fTotalLength / (iNumDivs - 1);
					}
					else
					{
						fDiv = fLenP[i] / (iNumDivs - 1);
					}
					icbn = iClusterBoxL;
					iclb1 = i;
					fAdjacentVec = 0;
					// Angles iNumDivs - 1 boxes downward from iClusterBoxL. fAdjacentVec is the
					// running target distance from the current plane's P1L. In a chain, it rolls
					// onto the next plane with its remainder once it passes the current plane's
					// length.
					iclb = iClusterBoxL - iNumDivs + 1;
					for(j = iClusterBoxL; icbn > iclb; j--)
					{
						if(j < 0) { break; }
						fAdjacentVec += fDiv;
						if(fAdjacentVec > fLenP[iclb1] && bRangeChecked[iclb1])
						{
							fAdjacentVec -= fLenP[iclb1];
							iclb1++;
							pt1 = aPlanes[iclb1].P1L;
							pt2 = aPlanes[iclb1].P2L;
						}
						icbn--;
						float angBRms = 0;
						int imaxangPrev, imaxangNew;
						imaxangPrev = 0;
						// Candidate pins run from 0 up to the maximum angle reported for box j+1.
						imaxangNew = ArrayModelLogic.GetMaxAngle(ArrayMdl, j + 1);
						nb = ArrayMdl.Speakers[j].Type;
						if(j == 0)
						{
							cb = ArrayMdl.Speakers[0].Type;
						}
						else
						{
							cb = ArrayMdl.Speakers[j - 1].Type;
						}
						float fBoxHeight = RiggingSpeakerModel.BoxHeight(
							ArrayMdl.Speakers[j],
							ConfigVM.Data,
							ArrayMdl.HorizontalGSoEBoxes);
						// a1, a2 is the top of the box above j. For each candidate rig angle, the
						// aim is tilted, the start point is moved half a box height along it, and
						// a 10-unit ray from there is intersected with the plane to get the hit's
						// distance from P1L.
						a1 = ArrayMdl.HorDistTop + ArrayMdl.Speakers[j + 1].XTopOfBox;
						a2 = ArrayMdl.VerDistTop + ArrayMdl.Speakers[j + 1].YTopOfBox;

						for(int m = imaxangPrev; m <= imaxangNew; m++)
						{
							z1 = ArrayModelLogic.GetRAng(ArrayMdl, m, j, ConfigMdl.RiggingBot);
							float ang3 = fMax - z1 / RadToDeg;
							a3 = (float)(a1 + (fBoxHeight / 2) * Math.Sin(ang3));
							a4 = (float)(a2 + (fBoxHeight / 2) * Math.Cos(ang3));
							float a5 = (float)(a3 + 10 * Math.Cos(ang3));
							float a6 = (float)(a4 - 10 * Math.Sin(ang3));
							l11.X = a3; l11.Y = a4;
							l12.X = a5; l12.Y = a6;
							Util.LineSLineS(pt1, pt2, l11, l12, out double f1);
							z1 = (float)(pt1.X + f1 * (pt2.X - pt1.X));
							z2 = (float)(pt1.Y + f1 * (pt2.Y - pt1.Y));
							float xd = aPlanes[iclb1].P1L.X - z1;
							float yd = aPlanes[iclb1].P1L.Y - z2;
							float fDist = (float)Math.Sqrt(xd * xd + yd * yd);
							// The first pin whose hit passes the target is kept if it overshoots
							// by less than the previous pin fell short; otherwise the previous pin
							// is used. E.g. target 4.0, previous hit 3.6, this hit 4.5: 0.5 is not
							// below 0.4, so m - 1 wins. If no pin reaches the target, the largest
							// is used.
							if(fDist > fAdjacentVec)
							{
								if(fDist - fAdjacentVec < fAdjacentVec - angBRms)
								{
									ArrayMdl.Speakers[j].AngPin = m;
								}
								else
								{
									ArrayMdl.Speakers[j].AngPin = (m > imaxangPrev) ? (m - 1) : imaxangPrev;
								}
								SetAngle(j, nb, cb, true);
								break;
							}
							else
							{
								angBRms = fDist;
								if(m == imaxangNew)
								{
									ArrayMdl.Speakers[j].AngPin = m;
									SetAngle(j, nb, cb, true);
								}
							}
						}
						// The chosen pin's rig angle is shown, subtracted from the aim, and the
						// layout rebuilt, so the next box starts from its updated position.
						z1 = ArrayModelLogic.GetRAng(ArrayMdl, ArrayMdl.Speakers[j].AngPin, j, ConfigMdl.RiggingBot);
						if((ArrayMdl.FirstBox.Type == BoxTypes.ARRAY221) ||
							(ArrayMdl.FirstBox.Type == BoxTypes.ARRAY121))
						{
							if(j == iBoxTop)
							{
								ArrayVM.Speakers[j].BoxAngleString.Text = "0";
								ArrayVM.Speakers[j].BoxAngleStringC.Text = "0";
							}
							else
							{
								ArrayVM.Speakers[j].BoxAngleString.Value = z1;
								ArrayVM.Speakers[j].BoxAngleString.Text = z1.ToString();
							}
						}
						else
						{
							ArrayVM.Speakers[j].BoxAngleString.Value = z1;
							ArrayVM.Speakers[j].BoxAngleString.Text = z1.ToString();
						}
						fMax -= z1 / RadToDeg;
						BoxesInit();
						ConfigVM.CalcBoxes();
						a1 = ArrayMdl.HorDistTop + ArrayMdl.Speakers[j].XTopOfBox;
						a2 = ArrayMdl.VerDistTop + ArrayMdl.Speakers[j].YTopOfBox;
					}
					// Later planes continue from the box where this loop stopped.
					iClusterBoxL = j;
				}
			}
			// Final layout: AUTO_SPLIT clusters also get CalcSA1 before rigging values and the
			// display are refreshed.
			BoxesInit();
			if(ArrayMdl.ClusterType == ClusterType.AUTO_SPLIT) { CalcSA1(); BoxesInit(); }
			ConfigVM.CalcBoxes();
			_bRedraw = true;
			DataChanged();
			ConfigVM.CalcRiggingValues();
			BusyOp = false;
			if(MappingVM.MappingGraphType == MappingModel.GraphType.Contour)
			{
				MappingVM.MappingPanel.PanelRoom.Refresh();
			}
			// Frequency response calculation is enabled again after being turned off before the
			// frame was aimed.
			MappingVM.bFRCalc = true;
			if(PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping)
			{
				if(MappingVM.MappingType.Index != 0) { AcousticRestart(true); }
				else
					MappingVM.StartFRcalc();
			}
		}
			/// <summary>
			/// Turns a bold label back to regular and clears the matching bGrNum flag; labels that
			/// are not bold are left as they are.
			/// </summary>
			private void UnselectSelectedBox(int i, Label[] lblArr)
			{
				if(lblArr[i].Font.Style == FontStyle.Bold)
				{
					lblArr[i].Font = new Font(lblArr[i].Font, FontStyle.Regular);
					bGrNum[i] = false;
				}
			}
		/// <summary>
		/// Shows the range-finder X or Y value, converted to feet when UnitsFeet is set, with the
		/// length symbol. The string is only reassigned when it differs from the shown text.
		/// </summary>
		public void HandleSLockMove(bool isX)
		{
			float value = isX ? VenueVM.RngX : VenueVM.RngY;
			if(UnitsFeet)
			{
				value *= M2Ft;
			}
			string strTemp = value.ToString(Form01) + ConfigVM.LengthSym;
			if(isX)
			{
				if(VenueVM.RngXStr == strTemp) { return; }
				VenueVM.RngXStr = strTemp;
			}
			else
			{
				if(VenueVM.RngYStr == strTemp) { return; }
				VenueVM.RngYStr = strTemp;
			}
		}
		/// <summary>
		/// Parses the edited range-finder X or Y text into the shared strBuf field and stores the
		/// value in metres. Input outside ±1500, or text that fails to parse, shows a message and
		/// reverts the text.
		/// </summary>
		public void HandleSLockLeave(bool isX)
		{
			string strTemp1;
			string strTemp = isX ? VenueVM.RngXStr : VenueVM.RngYStr;
			if(strTemp.Contains(strSymFt))
			{
				// TrimEnd removes any trailing characters found in the symbol, not the symbol as
				// one string.
				strBuf = strTemp.TrimEnd(strSymFt.ToCharArray());
			}
			else if(strTemp.Contains(strSymM.Trim(' ')))
			{
				strBuf = strTemp.TrimEnd(strSymM.ToCharArray());
			}
			else
			{
				strBuf = strTemp;
			}
			float tempFloat;
			try
			{
				tempFloat = strBuf.parseUIFloat();
				// The limit is checked before unit conversion, so in feet mode it is ±1500 feet.
				if(tempFloat > 1500 || tempFloat < -1500)
				{
					BaseMessageBox.Show("Error! Please reenter value for position.");
					VenueVM.RevertRngStr(isX);
					return;
				}
			}
			catch(Exception)
			{
				BaseMessageBox.Show("Wrong value for sight location");
				VenueVM.RevertRngStr(isX);
				return;
			}
			// Converting units needs to done after string cleanup.
			if(OptionsMdl.Units == DataUnits.FEET)   // Convert to m
			{
				tempFloat /= M2Ft;
			}
			// The shown text is rebuilt from the stripped number plus the current length symbol.
			strTemp1 = strBuf + ConfigVM.LengthSym;
			if(isX)
			{
				VenueVM.RngXStr = strTemp1;
			}
			else
			{
				VenueVM.RngYStr = strTemp1;
			}
			// Exact comparison: an unchanged value stops here without recalculation.
			if((isX ? VenueMdl.RangeFinderPt.X : VenueMdl.RangeFinderPt.Y) == tempFloat) { return; }
			if(isX)
			{
				VenueMdl.RangeFinderPt.X = tempFloat;
			}
			else
			{
				VenueMdl.RangeFinderPt.Y = tempFloat;
			}
			// Every plane recomputes its coordinates from the moved range-finder point before
			// rescaling and recalculation.
			foreach(var venue in VenueVM.PlaneList)
			{
				venue.UpdateCoordinates();
			}
			VenueVM.PanelScale.CalcAutoSize();
			DataChanged();

			if(PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping)
			{
				if(MappingVM.MappingType.Index != 0) { AcousticRestart(true); }
				else
					MappingVM.StartFRcalc();
			}
			VenueVM.panelTextV.Refresh();
		}
		/// <summary>
		/// Removes the unit text and surrounding spaces, then replaces the current culture's group
		/// separator with '~'. E.g. with separator ',' and units ' kg', the input '1,250 kg'
		/// becomes '1~250'.
		/// </summary>
		public string StringCleanup(string strBuf, string units)
		{
			if(units.Length > 0)
			{
				strBuf = strBuf.Replace(units.Trim(), string.Empty).Trim();
			}

			string groupSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
			if(strBuf.Contains(groupSeparator))
			{
				strBuf = strBuf.Replace(groupSeparator, "~");
			}

			return strBuf;
		}
		/// <summary>
		/// Validates a cable weight entry and returns whether it was accepted. Values over the
		/// limit, negative values or unparsable text show an error and return false. On success the
		/// value is stored, its text rebuilt and the rigging values recomputed.
		/// </summary>
		public bool CableWeight_Leave(IText source, string strBuf)
		{
			float f;
			float max = 1000;
			try
			{
				f = StringCleanup(strBuf, source.Units).parseUIFloat();
				if(OptionsMdl.Units == DataUnits.FEET)
				{
					// The 1000 kg limit is converted to pounds; adding 0.5 before the int cast
					// rounds it to the nearest whole pound.
					max = (int)(max * kg2lbl + 0.5);
				}
				if(f > max)
				{
					BaseMessageBox.Show("Cable weight cannot be more than " +
						Math.Round(max).ToString() + source.Units,
						"ERROR", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return false;
				}
				if(f < 0)
				{
					BaseMessageBox.Show("Wrong input data. Cable Weight can not be negative.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return false;
				}
			}
			catch(Exception ex)
			{
				BaseMessageBox.Show("Wrong input data. Reason: " + ex.Message,
					"ERROR", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return false;
			}
			ConfigVM.CableWeight.Value = f;
			ConfigVM.CableWeight.ConstructText("0");
			DataChanged();
			ConfigVM.CalcRiggingValues();
			ConfigVM.panelTextC.Refresh();
			return true;
		}
		/// <summary>
		/// An index past the last box clears that row's type selection and returns true. Otherwise
		/// the data is marked changed: AUTO_ANGLES recomputes layout and rigging and returns true,
		/// and other cluster types set polarity and orientation to the opposite of IsREAR and
		/// return false.
		/// </summary>
		private bool BoxSelectionChanged(int n, bool isMapping)
		{
			if(n >= ArrayMdl.NumBoxes)
			{
				ArrayVM.Speakers[n].BoxType.Index = -1;
				return true;
			}
				DataChanged();
				if(ClusterType.AUTO_ANGLES == ArrayMdl.ClusterType)
				{
					BoxesInit();
					ConfigVM.CalcBoxes();
					ConfigVM.CalcRiggingValues();
					return true;
				}
				ArrayMdl.Speakers[n].Polarity = ArrayMdl.Speakers[n].Orientation = !ArrayMdl.Speakers[n].IsREAR;
			return false;
		}
		/// <summary>
		/// Does nothing while DoRecalc is false. Checking a frequency recalculates or redraws the
		/// active graph type, while unchecking only redraws when redraw is allowed.
		/// </summary>
		public void FreqCheckedChanged(int index)
		{
			if(!DoRecalc) { return; }
			if(MappingVM.FrequencyCheckbox[index].Value)
			{
				if(MappingVM.MappingGraphType == MappingModel.GraphType.Isobaric)
				{
					// Isobaric data already computed for this frequency is only redrawn, not
					// recalculated.
					if(MappingVM.bIsoDataGood[index]) { MappingVM.MappingPanel.PanelRoom.Refresh(); }
					else
						MappingVM.CalcIsoCover();
				}
				else if(MappingVM.MappingGraphType == MappingModel.GraphType.EQ_SPL)
				{
					MappingVM.CalcSPL1();
				}
				else if(MappingVM.MappingGraphType == MappingModel.GraphType.SPL_OD_MAX)
				{
					MappingVM.CalcSPL_OD();
				}
			}
			else
			{
				if(_bRedraw)
				{
					MappingVM.MappingPanel.PanelRoom.Refresh();
					if(MappingVM.MappingGraphType == MappingModel.GraphType.SPL_OD_MAX)
					{
						MappingVM.MappingPanel.splOverDistancePanelText.Refresh();
					}
				}
			}
			DataChanged();
		}
		/// <summary>
		/// Marks data changed. In Mapping mode, a nonzero mapping type restarts acoustics,
		/// refreshing panel text first for type 1. Type 0 starts the frequency response calculation
		/// and then refreshes the text.
		/// </summary>
		public void CheckForPanFRTextRefresh()
		{
			DataChanged();
			if(PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping)
			{
				if(MappingVM.MappingType.Index != 0)
				{
					if(MappingVM.MappingType.Index == 1 && _bRedraw)
					{
						MappingVM.PanelTextCheck();
					}
					AcousticRestart(true);
				}
				else
				{
					MappingVM.StartFRcalc();
					if(_bRedraw)
					{
						MappingVM.PanelTextCheck();
					}
				}
			}
		}

		/// <summary>
		/// FiltersInit runs only when every filter of every box still has frequency 1000 and gain
		/// 0; a single differing filter keeps the whole table.
		/// </summary>
		public void InitEqFilters()
		{
			bool b = true;
			for(int i = 0; i < ArrayMdl.NumBoxes; i++)
			{
				for(int j = 0; j < 5; j++)
				{
					if((Flts[i, j].freq != 1000) ||
						(Flts[i, j].gain != 0))
					{
						b = false;
						break;
					}
				}
			}
			if(b)
			{
				FiltersInit();
			}
		}
		/// <summary>
		/// Creates the EQ dialog when none exists or it was disposed, and wires its events once per
		/// dialog instance. _bEQclick stays true until EqClick finishes, and nDlgEq records the box
		/// being edited.
		/// </summary>
		public void InitEqHandlers(int boxNum)
		{
			_bEQclick = true;
			if((eqgraph == null) || eqgraph.IsDisposed)
			{
				eqgraph = new EQGraphControl.EQGraphControl(5, bEnableAllBtn[boxNum], RunningLAC3)
				{
					Owner = this,
					ShowInTaskbar = false,
					MinimizeBox = false
				};
				eqgraph.CurveChanged += new EQGraphControl.EQGraphControl.CurveUpdateEventHandler(MappingVM.Eqgraph_CurveChanged);
				eqgraph.UpdateGraph += new EventHandler(Eqgraph_UpdateGraph);
				eqgraph.LMouseDown += new EventHandler(Eqgraph_MouseDown);
				eqgraph.CloseOK += new EventHandler(Eqgraph_CloseOK);
				eqgraph.CloseCancel += new EventHandler(Eqgraph_CloseCancel);
			}
			nDlgEq = boxNum;
		}
		/// <summary>
		/// Needs the dialog from InitEqHandlers. Loads the box's five filters and sets a 1-based
		/// title. When the dialog is not shown yet, all boxes' filters and enable flags are copied
		/// to Flts0 and bEnableAllBtn0, so the copy holds the state from before this session.
		/// </summary>
		public void InitEqControls(int boxNum)
		{
			for(int i = 0; i < 5; i++)
			{
				eqgraph.updateControls(i, Flts[boxNum, i]);
			}
			eqgraph.SetTitle("EQ - Box " + (boxNum + 1).ToString());
			if(!eqgraph.Visible)
			{
				for(int i = 0; i < ArrayMdl.NumBoxes; i++)
				{
					bEnableAllBtn0[i] = bEnableAllBtn[i];
					for(int j = 0; j < 5; j++)
					{
						Flts0[i, j] = Flts[i, j];
					}
				}
			}
		}
		/// <summary>
		/// Needs an existing eqgraph. Flattens the dialog's five filters and resets every box's
		/// filters to the defaults for the product type. Math.Max makes a negative nDlgEq show box
		/// 0.
		/// </summary>
		public void MasterResetEQFilters()
		{
			Enumerable.Range(0, 5).ToList().ForEach(eqgraph.FlattenFilter);

			for(var i = 0; i < this.NumBoxes; i++)
			{
				for(var j = 0; j < 5; j++)
				{
					EQGraphControl.EQGraphControl.ResetFilterToDefault(j, ref Flts[i, j], MappingMdl.ProductType == ProductType.OLD);
				}
			}
			// The open rows show the reset filters (flattening left their frequency, Q and type).
			for(var j = 0; j < 5; j++) eqgraph.updateControls(j, Flts[Math.Max(nDlgEq, 0), j]);

			// The prediction loses the old boost: curves from the reset filters, acoustics restarted.
			RebuildEqCurves();
			AcousticRestartGEQ();

			// Each cabinet raises a change for IsDefalutFilterValues so its default-state display
			// updates.
			ArrayVM.CabinetList.ToList().ForEach(item => item.OnPropertyChanged(nameof(item.IsDefalutFilterValues)));
		}
		/// <summary>
		/// Returns true at the first filter that differs from the defaults: disabled, gain 0, Q
		/// 4.0, and frequencies 1000, 3000, 6300 and 12000 for the first four. The fifth is 20000
		/// for ProductType.OLD and 6300 otherwise. All comparisons are exact.
		/// </summary>
		public bool IsFilterValueChanged()
		{
			for(var i = 0; i < NumBoxes; i++)
			{
				for(var j = 0; j < 5; j++)
				{
					var flt = Flts[i, j];
					if(flt.enable || flt.gain != 0 || flt.q != 4.0) return true;
					switch (j)
					{
						case 0:
							if(flt.freq != 1000) return true;
							break;
						case 1:
							if(flt.freq != 3000) return true;
							break;
						case 2:
							if(flt.freq != 6300) return true;
							break;
						case 3:
							if(flt.freq != 12000) return true;
							break;
						case 4:
							if(MappingMdl.ProductType == ProductType.OLD ? flt.freq != 20000 : flt.freq != 6300) return true;
							break;
						default:
							if(flt.freq != 1000) return true;
							break;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// InitEqHandlers creates the dialog that InitEqControls fills and Show displays, so the
		/// snapshot is taken before the dialog opens. Exceptions are shown as a message, and
		/// _bEQclick is cleared either way.
		/// </summary>
		public void EqClick(int boxNum)
		{
			InitEqHandlers(boxNum);

			try
			{
				InitEqFilters();
				InitEqControls(boxNum);
				if(!eqgraph.Visible)
				{
					eqgraph.Show();
				}
			}
			catch(Exception ex)
			{
				BaseMessageBox.Show(ex.ToString());
			}
			_bEQclick = false;
		}
	}
}
