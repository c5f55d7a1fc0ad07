/*
 * Prepares the mapping view when its tab is entered, switches the display back to the room panel,
 * and loads and binds the native LACprima.dll library. TabMapping_Enter checks the configuration
 * and picks the visible drawing surface from the cluster type and SPL mode. It then refreshes the
 * distance and frequency text, and for non-subwoofer clusters in Mapping mode it starts an
 * acoustic or frequency-response calculation. DllLoad loads the library and calls its
 * InitLACAppData export once. GetExportedFuncs then resolves the remaining exports into delegate
 * fields, which other code such as SetDSP_dll calls. CalcBoxAngs fills BoxPoints and BoxAngles
 * with five slots per box plus padding angles toward the venue planes, and stores the usable slot
 * range in nGrSt and nGrEnd.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
	public partial class LAC : Form, IFileManager, IClipboardManager, IErrMessage, INotifyPropertyChanged
	{
		/// <summary>
		/// The tabMapping_Enter reacts on the selection of the menu item "Mapping Plots" (from VB)
		/// </summary>
		public void TabMapping_Enter(object __ = null, EventArgs ___ = null)
		{
			// A negative cable weight sends the user back to the Config panel, and nothing else on
			// the mapping tab is set up or recalculated.
			if (ConfigMdl.CableWeight < 0) // cable weight < 0 indicates error
			{
				PanelVM.CurPanelMode = PanelVM.PanelModes.Config;
				return;
			}
			var ct = ArrayMdl.ClusterType;
			MappingVM.MappingPanel.PanelRoom.BackColor = ColorUtility.Instance.GetDrawingColor(panRoomR, panRoomG, panRoomB);
			MappingVM.MappingPanel.splOverDistancePanelRoom.BackColor = ColorUtility.Instance.GetDrawingColor(panRoomR, panRoomG, panRoomB);

			// The room panel's pixel size is captured on every entry, so a resized panel is picked
			// up before anything is drawn.
			nPlaneWidth = MappingVM.MappingPanel.PanelRoom.Width;
			nPlaneHeight = MappingVM.MappingPanel.PanelRoom.Height;
			MappingVM.nSm = MappingVM.Smoothing.Number;
			ConfigVM.CalcBoxes();

			// Subwoofer-only clusters skip CheckSubs and DLLInit. Instead they clear DoRecalc and
			// simply show and repaint the room panel.
			if (ArrayMdl.ClusterType != ClusterType.Subwoofer)
			{
				CheckSubs();
				DLLInit(true);
			}
			else
			{
				DoRecalc = false;
				MappingVM.MappingPanel.PanelRoom.Visible = true;
				MappingVM.MappingPanel.PanelRoom.Refresh();
			}
			// Rigging values and TabInit run after both branches, so subwoofer and full-array
			// entries share them.
			ConfigVM.CalcRiggingValues();
			TabInit(ArrayMdl.NumBoxes, ArrayMdl.NumBoxes);

			float units = UnitsCF;

			var tmp = ArrayMdl.HorDistTop;
			MappingVM.TopHorDist.ConstructPrec1Text();
			tmp = ArrayMdl.VerDistTop;
			MappingVM.TopVerDist.ConstructPrec1Text();

			tmp = ArrayMdl.HorDistBot;
			MappingVM.BottomHorDist.ConstructPrec1Text();
			tmp = ArrayMdl.VerDistBot;
			MappingVM.BottomVerDist.ConstructPrec1Text();

			// For full arrays, SPL mode draws into the GL window; otherwise the room panel is
			// shown and the SPL legend is hidden.
			if (ArrayMdl.ClusterType != ClusterType.Subwoofer)
			{
				if (MappingVM.InSPLMode)
				{
					MappingVM.MappingPanel.PanelRoom.Visible = false;
					MappingVM.MappingPanel.GLwin.Visible = true;
				}
				else // (!SPLmodeMapping)
				{
					MappingVM.MappingPanel.PanelRoom.Visible = true;
					MappingVM.MappingPanel.GLwin.Visible = false;
					MappingVM.MappingPanel.panelLegendText.Visible = false; // remove the SPL legend if no SPL graph is visible.
				}
				// set the cursor x, y to be the array's top position to force updating the values of the tool bar
				MappingVM.MouseMoveX = ArrayVM.ArrayTopX;
				MappingVM.MouseMoveY = ArrayVM.ArrayTopY;
			}
			else // subs
			{
				// force K/FRS mapping in sub only mode
				if (MappingVM.MappingGraphType != MappingModel.GraphType.Raw)
				{
					MappingVM.MappingGraphType = MappingModel.GraphType.Raw;
					MappingVM.MappingPanel.PanelRoom.Visible = true;
					MappingVM.MappingPanel.GLwin.Visible = false;
					MappingVM.MappingPanel.panelLegendText.Visible = false; // on remove the SPL legend if no SPL graph is visible.
				}
			}

			MappingVM.UpdateAllFrequencyDisplay();
			// The shift scroll bars are shown only when zoomed in past 1.0. This method never
			// hides them when the zoom is 1.0 or less.
			if (MappingVM.PanelScale.ZoomWin > 1.0)
			{
				MappingVM.MappingPanel.hsbHorShift.Enabled = true;
				MappingVM.MappingPanel.hsbHorShift.Visible = true;
				MappingVM.MappingPanel.hsbHorShift.BringToFront();
				MappingVM.MappingPanel.vsbVerShift.Enabled = true;
				MappingVM.MappingPanel.vsbVerShift.Visible = true;
				MappingVM.MappingPanel.vsbVerShift.BringToFront();
			}
			_bRedraw = true;

			// SoE
			if (ArrayMdl.ClusterType == ClusterType.Subwoofer)
			{
				// The subwoofer stack counts are copied into the view-model before the length and
				// spacing text is rebuilt from them.
				MappingGSoEVM.NumContainers.Value = MappingGSoEMdl.numSubStacks;
				MappingGSoEVM.NumSubsPerContainer.Value = MappingGSoEMdl.nSubsNum;
				MappingGSoEVM.SubwooferArrayLength.ConstructText(Form03);
				MappingGSoEVM.Spacing.ConstructText(Form03);
				if (MappingVM.MappingPanel.GLwin.Visible)
					MappingVM.MappingPanel.GLwin.Refresh();
			}
			else
			{
				// Frequency mapping starts the frequency-response calculation. Other mapping types
				// either restart the acoustic calculation or reset the graph, depending on SPL
				// mode.
				if (PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping)
				{
					if (MappingVM.MappingType.Index != (int)MappingModel.MappingType.Frequency)
					{
						if (MappingVM.InSPLMode)
						{
							// In SPL mode the restart with false happens once, while
							// refreshSPlMappingFirstTime is still set. In non-SPL mode the restart
							// with true runs on every entry and also clears that flag.
							if (refreshSPlMappingFirstTime)
							{
								refreshSPlMappingFirstTime = false; // ONLY ONCE!!!!
								AcousticRestart(false);
							}
							if (MappingVM.EnableSPLMappingCalculate)
								ResetGraphToMappingOffState();
						}
						else
						{
							refreshSPlMappingFirstTime = false;
							AcousticRestart(true);
						}
					}
					else
						MappingVM.StartFRcalc();
				}
			}
			// The Start button state is recomputed from IsDelayCalcable on every entry.
			MappingVM.BtnStart.Enabled = IsDelayCalcable();
		}

		/// <summary>
		/// This switch to the panel room
		/// </summary>
		public void Switch2panelRoom() // used by the mapping views 
		{
			// CancelAsync only asks the background SPL worker to stop. The worker may still be
			// running when the panels are swapped below.
			if (MappingVM.BgWorkerSPL.IsBusy)
			{
				MappingVM.BgWorkerSPL.CancelAsync();
			}
			// When the GL window is visible, the room panel takes its place. Otherwise only the
			// text panel is repainted.
			if (MappingVM.MappingPanel.GLwin.Visible == true)
			{
				MappingVM.MappingPanel.GLwin.Visible = false;
				MappingVM.MappingPanel.panelLegendText.Visible = false;
				MappingVM.MappingPanel.PanelRoom.Visible = true;
			}
			else
			{
				MappingVM.MappingPanel.panelText.Refresh();
			}
			MappingVM.bSPLdraw = false;
			DataChanged();
		}

		private bool DllLoad()
		{
			// The library is looked for first in the directory of the running assembly. Only when
			// that load fails is the path held in SpData.Path tried.
			var DLLname= System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "LACprima.dll");
			// On a successful first load, SpData.Path is overwritten with the directory-based
			// path. After a fallback load it is left unchanged.
			hDll = LoadLibrary(DLLname);
			if (hDll == IntPtr.Zero)
			{
				hDll = LoadLibrary(SpData.Path);
				if (hDll == IntPtr.Zero)
				{
					BaseMessageBox.Show("ERROR - LoadLibrary");
					return false;
				}
			} else
				SpData.Path = DLLname;

			// call an init function
			IntPtr pFInit = GetProcAddress(hDll, "InitLACAppData");
			if (pFInit == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find InitLACAppData function");
				return false;
			}
			// The raw export address becomes a callable delegate with the pInitLACAppData
			// signature.
			pInitLACAppData pInit = (pInitLACAppData)Marshal.GetDelegateForFunctionPointer(pFInit, typeof(pInitLACAppData));
			pInit(); // call only once after the DLL is loaded

			// This must run before supports_AVX, GetVersionDLL and GetDataValue are called,
			// because those delegate fields are assigned only inside GetExportedFuncs.
			if (!GetExportedFuncs(hDll))
			{
				FreeLibrary(hDll);
				return false;
			}
			// The AVX flag is true only when the library's supports_AVX export returns exactly 1.
			bSuppAVX = (supports_AVX() == 1);
			nDllVersion = GetVersionDLL();
			int num = GetDataValue();

			try
			{
				// The buffer holds eight more ints than the library reports; a value of 100 gives
				// 108 entries. A negative or very large count throws here, which is reported as a
				// memory error.
				SpData.IPValue = new int[num + 8];
			}
			catch (Exception)
			{
				BaseMessageBox.Show("DLLInit: Memory Error", "DLLInit", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Resolves the exports one by one in a fixed order and stops at the first name that is
		/// missing, showing a message and returning false. Delegates bound before the failure keep
		/// their values.
		/// </summary>
		private bool GetExportedFuncs(IntPtr dll)
		{
			IntPtr pFunc = GetProcAddress(dll, "GetVersionDLL");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find GetVersionDLL function");
				return false;
			}
			GetVersionDLL = (pGetVersionDLL)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pGetVersionDLL));

			pFunc = GetProcAddress(dll, "GetDataValue");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find GetDataValue function");
				return false;
			}
			GetDataValue = (pGetDataValue)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pGetDataValue));

			pFunc = GetProcAddress(dll, "SetSpData");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find SetSpData function");
				return false;
			}
			SetSpData = (pSetSpData)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pSetSpData));

			pFunc = GetProcAddress(dll, "SetRoomParams");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find SetRoomParams function");
				return false;
			}
			SetRoomParams = (pSetRoomParams)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pSetRoomParams));

			pFunc = GetProcAddress(dll, "SetEQData");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find SetEQData function");
				return false;
			}
			SetEQData = (pSetEQData)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pSetEQData));

			pFunc = GetProcAddress(dll, "SetEQDataPh");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find SetEQDataPh function");
				return false;
			}
			SetEQDataPh = (pSetEQDataPh)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pSetEQDataPh));

			pFunc = GetProcAddress(dll, "SetSpPosition");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find SetSpPosition function");
				return false;
			}
			SetSpPosition = (pSetSpPosition)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pSetSpPosition));

			pFunc = GetProcAddress(dll, "SetSeatPosition");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find SetSeatPosition function");
				return false;
			}
			SetSeatPosition = (pSetSeatPosition)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pSetSeatPosition));

			pFunc = GetProcAddress(dll, "GetCompFR");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find CI_GetCompFR function");
				return false;
			}
			GetCompFR = (pGetCompFR)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pGetCompFR));

			pFunc = GetProcAddress(dll, "SetFreqs");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find SetFreqs function");
				return false;
			}
			SetFreqs = (pSetFreqs)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pSetFreqs));

			pFunc = GetProcAddress(dll, "Set4SeatPosition");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find Set4SeatPosition function");
				return false;
			}
			Set4SeatPosition = (pSet4SeatPosition)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pSet4SeatPosition));

			pFunc = GetProcAddress(dll, "GetCompFR4");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find GetCompFR4 function");
				return false;
			}
			GetCompFR4 = (pGetCompFR4)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pGetCompFR4));

			pFunc = GetProcAddress(dll, "GetCompFR8");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find GetCompFR8 function");
				return false;
			}
			GetCompFR8 = (pGetCompFR8)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pGetCompFR8));

			pFunc = GetProcAddress(dll, "GetCompFR_Shadow");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find CI_GetCompFR_Shadow function");
				return false;
			}
			GetCompFR_Shadow = (pGetCompFR_Shadow)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pGetCompFR_Shadow));

			pFunc = GetProcAddress(dll, "GetCompFR4_Shadow");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find GetCompFR4_Shadow function");
				return false;
			}
			GetCompFR4_Shadow = (pGetCompFR4_Shadow)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pGetCompFR4_Shadow));

			pFunc = GetProcAddress(dll, "GetCompFR8_Shadow");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find GetCompFR8_Shadow function");
				return false;
			}
			GetCompFR8_Shadow = (pGetCompFR8_Shadow)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pGetCompFR8_Shadow));

			pFunc = GetProcAddress(dll, "GetCompFR1_Shadow");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find GetCompFR1_Shadow function");
				return false;
			}
			GetCompFR1_Shadow = (pGetCompFR1_Shadow)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pGetCompFR1_Shadow));

			pFunc = GetProcAddress(dll, "GetCompFR1");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find GetCompFR1 function");
				return false;
			}
			GetCompFR1 = (pGetCompFR1)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pGetCompFR1));

			pFunc = GetProcAddress(dll, "SetBoxesCoords");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find SetBoxesCoords function");
				return false;
			}
			SetBoxesCoords = (pSetBoxesCoords)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pSetBoxesCoords));

			pFunc = GetProcAddress(dll, "SetDSP");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find SetDSP function");
				return false;
			}
			SetDSP = (pSetDSP)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pSetDSP));

			pFunc = GetProcAddress(dll, "supports_AVX");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find supports_AVX function");
				return false;
			}
			supports_AVX = (psupports_AVX)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(psupports_AVX));

			pFunc = GetProcAddress(dll, "SetNumberOfPlanes");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find SetNumberOfPlanes function");
				return false;
			}
			SetNumberOfPlanes = (pSetNumberOfPlanes)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pSetNumberOfPlanes));

			pFunc = GetProcAddress(dll, "SetPlane");
			if (pFunc == IntPtr.Zero)
			{
				BaseMessageBox.Show("Failed to find SetPlane function");
				return false;
			}
			SetPlane = (pSetPlane)Marshal.GetDelegateForFunctionPointer(pFunc, typeof(pSetPlane));
			return true;
		}

		/// <summary>
		/// Passes the current main and sub DSP preset numbers to the library. The SetDSP delegate
		/// must already be bound by GetExportedFuncs.
		/// </summary>
		private void SetDSP_dll()
		{
			int nDsp, nSubDsp;
			nDsp = nDspPreset;
			nSubDsp = nSubDspPreset;
			SetDSP(nDsp, nSubDsp);
		}

		// returns number of triangles depending on array
		public int CalcBoxAngs()
		{
			// With no boxes the method returns 0 and leaves BoxPoints, BoxAngles, nGrSt and nGrEnd
			// untouched.
			if (ArrayMdl.NumBoxes == 0) return 0;
			int i;

			float deg, dAng = 0, xfirst, yfirst, x1, y1, x2, y2, hstAng, hendAng, beg, end, z, endpos, startpos, ang;
			int grl, grr, grh;

			// The first box's angle is the negated array angle. Adding each following box's AngDeg
			// gives startpos, and so endpos, the angle of the last box.
			deg = -ArrayMdl.Angle;
			startpos = deg;
			for (i = 1; i < ArrayMdl.NumBoxes; i++)
			{
				startpos += ArrayMdl.Speakers[i].AngDeg;
			}
			endpos = startpos;
			// find the extreme points on the plane tails
			xfirst = ArrayMdl.HorDistTop; yfirst = ArrayMdl.VerDistTop;
			hstAng = 0; hendAng = 0;

			x2 = 0;
			y2 = 0;
			x1 = 0;
			y1 = 0;

			// The last box's bottom point, shifted by the array's top offsets, is the origin for
			// the angles to the walls' P1L points.
			float x2cartesian = ArrayMdl.LastBox.XBotOfBox + xfirst;
			float y2cartesian = ArrayMdl.LastBox.YBotOfBox + yfirst;
			// find angles to walls from first and last Speaker points (not from hole points)
			for (i = 0; i < VenueMdl.NumPlanes; i++)
			{
				if (VenueMdl.VenuePlanes[i].IsArchitectural) continue;
				if (VenueMdl.VenuePlanes[i].IsHidden) continue;
				if (VenueMdl.VenuePlanes[i].IsVirtual) continue;
				var plane = this.VenueVM.PlaneList[i];
				x2 = plane.P1L.X;
				y2 = plane.P1L.Y;
				var x3 = plane.P2L.X;
				var y3 = plane.P2L.Y;
				// Atan2 takes the y difference reversed, so points below the origin give positive
				// angles. The first box is measured to P2L and the last box to P1L.
				var angToFirstBox = (float)(Math.Atan2(yfirst - y3, x3 - xfirst) * RadToDeg);
				var angToLastBox = (float)(Math.Atan2(y2cartesian - y2, x2 - x2cartesian) * RadToDeg);
				// Only plane index 0 seeds the two extremes. If plane 0 is skipped as
				// architectural, hidden or virtual, both extremes start from 0.
				if (i == 0)
				{
					hstAng = angToFirstBox;
					hendAng = angToLastBox;
				}
				else
				{
					if (hstAng > angToFirstBox) hstAng = angToFirstBox;
					if (hendAng < angToLastBox) hendAng = angToLastBox;
				}
			}
			// The beam range is widened by 30 degrees on both sides of the extreme wall angles.
			beg = hstAng - 30;
			end = hendAng + 30;

			nHstPl = 0;
			nHendPl = 0;
			var hmaxy = 0f;
			var hst = 10.0;
			var hend = -10.0;
			for (i = 0; i < VenueMdl.NumPlanes; i++)
			{
				if (VenueMdl.VenuePlanes[i].IsArchitectural) continue;
				if (VenueMdl.VenuePlanes[i].IsHidden) continue;
				if (VenueMdl.VenuePlanes[i].IsVirtual) continue;
				var plane = this.VenueVM.PlaneList[i];

				var p1 = Math.Atan2(yfirst - plane.P1L.Y, plane.P1L.X - xfirst) * RadToDeg;
				var p2 = Math.Atan2(yfirst - plane.P2L.Y, plane.P2L.X - xfirst) * RadToDeg;

				// The smallest and largest angles from the first box to either plane endpoint pick
				// nHstPl and nHendPl. They start at 10 and -10 degrees.
				if (hst > p1) { hst = p1; nHstPl = i; }
				if (hst > p2) { hst = p2; nHstPl = i; }

				if (hend < p1) { hend = p1; nHendPl = i; }
				if (hend < p2) { hend = p2; nHendPl = i; }

				// point of top of plane
				if (hmaxy < plane.P2L.Y)
				{
					hmaxy = (float)plane.P2L.Y;
					nHstPl = i;
				}
				else
					if (hmaxy == plane.P2L.Y)
						if (plane.P2L.X >= VenueMdl.VenuePlanes[nHstPl].P2F.X)
							nHstPl = i; // if two walls has the same y of top point pick the right
			}

			// From here on, hstAng and hendAng hold the chosen planes' own slope angles in degrees
			// instead of the beam extremes.
			z = (float)VenueMdl.VenuePlanes[nHendPl].Angle() * RadToDeg;
			hendAng = z;
			z = (float)VenueMdl.VenuePlanes[nHstPl].Angle() * RadToDeg;
			hstAng = z;

			// Each box gets five slots. Padding slots are added on the left when the first box's
			// outer edge angle lies above beg, and on the right when the last box's edge lies
			// below end.
			grh = ArrayMdl.NumBoxes * 5; // 5 angles*tris per speaker triangles + holes
			grr = 0;
			grl = 0;
			ang = deg - 2 * ArrayMdl.Speakers[1].AngDeg / 5;
			if (ang > beg) // left corner angle is bigger than min beam angle
			{
				// The count uses truncated whole degrees, one slot per degree. For example, ang
				// -3.4 and beg -20.7 give -3 + 20 + 1 = 18 slots.
				grl = (int)ang - (int)beg + 1;
				grh = grh + grl;
			}
			float angRight = endpos + 2 * ArrayMdl.Speakers[ArrayMdl.NumBoxes - 1].AngDeg / 5; // right corner angle
			if (angRight < end)
			{
				grr = (int)end - (int)angRight + 1;
				grh = grh + grr;
			}
			float end1;
			float beg1;
			// Near the box the start and end limits are clamped by the chosen walls' slope angles.
			// These limits only affect the nGrSt and nGrEnd search below.
			if (beg < -(hstAng - 5))
			{
				beg1 = -hstAng + 5;  // near box
			}
			else
			{
				beg1 = beg;
			}
			if (end > 180.0 - (hendAng - 5))
			{
				end1 = 180.0f - hendAng - 5; // near box
			}
			else
			{
				end1 = end;
			}

			BoxPoints = new PointF[grh];
			BoxAngles = new float[grh];
			int vr = 0;
			int j;

			if (grl > 0)
			{
				// The left padding sits at the origin with angles falling one degree per slot.
				// Slot grl is also written here, but the first box overwrites it.
				for (i = grl; i >= 0; i--)
				{
					BoxPoints[i].X = 0;
					BoxPoints[i].Y = 0;
					BoxAngles[i] = ang;
					ang--;

				}
			}
			x2 = 0f;
			y2 = 0f;
			for (i = 0; i < ArrayMdl.NumBoxes; i++)
			{
				x1 = ArrayMdl.Speakers[i].XTopOfBox;
				y1 = ArrayMdl.Speakers[i].YTopOfBox;
				x2 = ArrayMdl.Speakers[i].XBotOfBox;
				y2 = ArrayMdl.Speakers[i].YBotOfBox;
				// Each box edge is split into five equal parts, and the points sit at their
				// centres. Starting at the midpoint minus two steps gives 0.1, 0.3, 0.5, 0.7 and
				// 0.9 of the edge.
				float dx = (x2 - x1) / 5;
				float dy = (y2 - y1) / 5;
				if (i == 0)
				{
					BoxPoints[grl].X = (x1 + x2) / 2 - 2 * dx;
					BoxPoints[grl].Y = (y1 + y2) / 2 - 2 * dy;
					int k;

					for (k = 1; k < 5; k++)
					{
						vr = grl + k;
						BoxPoints[vr].X = BoxPoints[vr - 1].X + dx;
						BoxPoints[vr].Y = BoxPoints[vr - 1].Y + dy;
					}
					if (ArrayMdl.NumBoxes > 1)
					{
						// The first box's middle slot holds the box angle, and each step is a
						// fifth of the next box's splay. With AngDeg 5 and Angle 0 this gives -2,
						// -1, 0, 1, 2.
						dAng = ArrayMdl.Speakers[1].AngDeg / 5;
						BoxAngles[grl + 2] = -ArrayMdl.Angle;
						BoxAngles[grl + 1] = BoxAngles[grl + 2] - dAng;
						BoxAngles[grl] = BoxAngles[grl + 1] - dAng;
						vr = grl + 2;
						for (j = 0; j < 5; j++)
						{
							// This loop runs one slot into the next box's slots. Each later box
							// continues the ramp from its own middle slot with its successor's
							// splay.
							BoxAngles[vr + j + 1] = BoxAngles[vr + j] + dAng;
						}
						if (grl > 0)
						{
							if (dAng > 1)
							{
								// When a step exceeds one degree, the left padding is redone with
								// that step instead of one degree.
								for (j = grl - 1; j >= 0; j--)
								{
									BoxAngles[j] = BoxAngles[j + 1] - dAng;
								}
							}
						}
					}
					else
					{
						float boxAng = -ArrayMdl.Angle;
						for (j = 0; j < 5; j++)
						{
							BoxAngles[grl + j] = boxAng;
						}
					}
				}
				else
				{
					vr = grl + i * 5;
					BoxPoints[vr].X = (x1 + x2) / 2 - 2 * dx;
					BoxPoints[vr].Y = (y1 + y2) / 2 - 2 * dy;
					for (j = 1; j < 5; j++)
					{
						BoxPoints[vr + 1].X = BoxPoints[vr].X + dx;
						BoxPoints[vr + 1].Y = BoxPoints[vr].Y + dy;
						vr = vr + 1;
					}
					vr = grl + i * 5 + 2;
					if (i != ArrayMdl.NumBoxes - 1)
					{
						dAng = ArrayMdl.Speakers[i + 1].AngDeg / 5;
						for (j = 0; j < 5; j++)
						{
							BoxAngles[vr + j + 1] = BoxAngles[vr + j] + dAng;
						}
					}
					else
					{
						// The last box has no successor, so its final two slots repeat the
						// previous step. Afterwards vr points just past the last box, where the
						// right padding begins.
						vr = vr + 1;
						BoxAngles[vr] = BoxAngles[vr - 1] + dAng;
						vr = vr + 1;
						BoxAngles[vr] = BoxAngles[vr - 1] + dAng;
						vr = vr + 1;
					}
				}
			}

			// Right padding repeats the last box's bottom point. The angles grow by the last step
			// if it exceeds one degree, otherwise by one degree, and filling stops at grh.
			for (i = 0; i <= grr; i++)
			{
				int vrt = vr + i;
				if (vrt == grh) break;
				BoxPoints[vrt].X = x2;
				BoxPoints[vrt].Y = y2;
				if (dAng > 1)
				{
					BoxAngles[vrt] = BoxAngles[vrt - 1] + dAng;
				}
				else
				{
					BoxAngles[vrt] = BoxAngles[vrt - 1] + 1;
				}
			}

			// nGrSt is the first slot whose angle reaches the smaller of the box angle and beg1.
			// If no slot qualifies, the field keeps its previous value.
			deg = deg < beg1 ? deg : beg1;
			for (i = 0; i < grh; i++)
			{
				if (BoxAngles[i] >= deg)
				{
					nGrSt = i; break;
				}
			}
			// nGrEnd is the last slot whose angle does not exceed the larger of endpos and end1.
			deg = endpos > end1 ? endpos : end1;
			for (i = grh - 1; i >= 0; i--)
			{
				if (BoxAngles[i] <= deg)
				{
					nGrEnd = i;
					break;
				}
			}

			// If the range is inverted, the end is moved to the second-to-last slot, or just past
			// the start if that is still too low. In the first case, the angle before the end is
			// also bumped one degree above its neighbour.
			if (nGrEnd < nGrSt)
			{
				nGrEnd = grh - 2;
				if (nGrEnd < nGrSt)
				{
					nGrEnd = nGrSt + 1;
				}
				else
				{
					BoxAngles[nGrEnd - 1] = BoxAngles[nGrEnd - 2] + 1;
				}
			}
			// The return value is the total slot count, which is the length of both BoxPoints and
			// BoxAngles.
			return grh;
		}
	}
}
