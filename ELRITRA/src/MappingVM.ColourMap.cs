/*
 * Computes iso-coverage contours and draws the colour-mapped sound field in an OpenGL window for
 * the mapping view. CalcIsoCoverBGW runs on BgWorkerIso and handles each enabled frequency slot in
 * turn. For every box angle from nGrSt to nGrEnd it walks outward until the level from GetSPL4
 * falls to a threshold, then stores that distance in R1 and a smoothed copy in R1sm through
 * SmoothISO. BgWorkerIso_RunWorkerCompleted then logs an error, restarts the worker or flags the
 * result. ColMapCalc and StartCalc size the mesh through SetMeshArr and start the SPL calculation.
 * DrawMappingGL draws in a fixed order: GLwinDrawInit sets the projection, pushes a matrix and
 * draws the coloured plane; the handle and plane routines and DrawTheRestOfGLwin's grid draw on
 * top; DrawTheRestOfGLwin then pops that matrix, clears bBusy, swaps buffers and releases the
 * context.
 */
using LACModel;
using LACUtilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ELRITRA
{
	public partial class MappingVM : LACUtilities.BaseVM
	{
		/// <summary>
		/// Returns true when every enabled slot already has good data or once the missing slots are
		/// computed. Returns false as soon as the worker is asked to cancel; the slot in progress
		/// keeps bIsoDataGood false, so the next run redoes it. Each result R1[box, slot] is the
		/// distance, scaled by 0.99, at which the level drops to the slot's threshold, or 0 where
		/// the search finds no point above it.
		/// </summary>
		private bool CalcIsoCoverBGW()
		{
			bool allGood = true;
			float[] lev = _lac._lev4;
			int nAng = _lac._nAng;
			// A zero bounding width would make sampleStep zero and the outward search would never
			// advance, so the panel is sized first.
			if ((double)PanelScale.BoundingWidth == 0)
			{
				PanelScale.CalcAutoSize();
			}

			int slot, sample;
			for (slot = 0; slot < 4; ++slot)
			{
				if (Freq1to4[slot] && !bIsoDataGood[slot])
					allGood = false;
			}
			if (allGood)
				return true;

			_lac.SetSpData(_lac.SpData.IPValue);
			_lac.SetRoom();
			_lac.SetSpPosition0();
			for (slot = 0; slot < 29; ++slot)
				MaxSPL[slot] = 0.0f;

			// R1 and R1sm are reallocated only when the box-angle count changes, so values for
			// slots still marked good survive between runs.
			int ang = _lac.CalcBoxAngs();
			if (R1 == null || R1sm == null || R1.Length != ang * 4)
			{
				R1 = new float[ang, 4];
				R1sm = new float[ang, 4];
			}
			// Number of boxes in the range, used as the divisor for the progress percentage.
			int cB = _lac.nGrEnd - _lac.nGrSt;
			for (slot = 0; slot < 4; ++slot)
			{
				if (!bIsoDataGood[slot] && Freq1to4[slot])
				{
					int freqIndex = FreqInd1to4[slot];

					if (freqIndex >= 0)
					{
						float threshold = CalcPlanesSPLmax(freqIndex);
						// A threshold of 0 skips the slot and leaves it marked not good.
						if((double)threshold != 0)
						{
							int nGrSt = _lac.nGrSt;
							// Box angles are in degrees; LAC.RadToDeg is 180/pi. The sign is negated
							// to match the rotation convention used by GetSPL4.
							float radians = -_lac.BoxAngles[nGrSt] / LAC.RadToDeg;
							PointF boxPoint = _lac.BoxPoints[nGrSt];
							double CosA = Math.Cos((double)radians);
							double SinA = Math.Sin((double)radians);
							// sampleStep is 1% of the bounding width. GetSPL4 fills lev[0..3] at
							// four points spaced sampleStep apart, so one coarse step of coarseStep =
							// 4*sampleStep covers one whole batch. For example, a width of 5000 gives
							// sampleStep = 50 and coarseStep = 200.
							float sampleStep = (float)PanelScale.BoundingWidth / 100f;
							float coarseStep = 4f * sampleStep;
							float distance;
							// Coarse search: stops at the first batch whose farthest sample,
							// lev[3], is at or below the threshold, or once distance reaches
							// 10000.
							for(distance = 0.0f; (double)distance < 10000.0; distance += coarseStep)
							{
								if (BgWorkerIso.CancellationPending)
									return false;
								GetSPL4(distance, CosA, SinA, boxPoint, sampleStep, lev, freqIndex);
								if ((double)lev[3] <= (double)threshold)
									break;
							}

							// The level was already at or below the threshold at the start. The
							// contour can still lie beyond the loudest of the four samples, so the
							// search resumes from that sample's index. Note that loudestIndex starts
							// at 1, not 0.
							if((double)distance == 0.0)
							{
								int loudestIndex = 1;
								float loudest = lev[0];
								for (sample = 1; sample < 4; ++sample)
								{
									if ((double)lev[sample] > (double)loudest)
									{
										loudest = lev[sample];
										loudestIndex = sample;
									}
								}
								distance = (float)loudestIndex * sampleStep;
								for (sample = loudestIndex; sample < 4 && (double)lev[sample] > (double)threshold; ++sample)
									distance += sampleStep;
							}
							else
							{
								// Each leading sample still above the threshold moves distance on
								// by one sampleStep, and the subtraction below leaves it on the
								// last such sample. For example, with sampleStep 50 and a batch at
								// 200 whose levels are above, above, below, below, distance
								// becomes 200 + 100 - 50 = 250.
								for (sample = 0; sample < 4 && (double)lev[sample] > (double)threshold; ++sample)
									distance += sampleStep;
							}
							distance -= sampleStep;
							float step;
							if ((double)distance < 0.0)
							{
								R1[nGrSt, slot] = 0.0f;
							}
							else
							{
								// Three refinement passes, each dividing the step by 5 (sampleStep/5,
								// sampleStep/25, sampleStep/125). Each pass probes four points just past
								// the last good point. With sampleStep = 50 the final resolution is 0.4.
								step = sampleStep / 5f;
								// Starting one finer step past the last good point lets the four
								// probes fill the gap up to the next coarser sample: from 250 with
								// step 10 they sit at 260, 270, 280 and 290.
								distance += step;
								GetSPL4(distance, CosA, SinA, boxPoint, step, lev, freqIndex);
								for (sample = 0; sample < 4 && (double)lev[sample] > (double)threshold; ++sample)
									distance += step;
								distance -= step;
								step /= 5f;
								distance += step;
								GetSPL4(distance, CosA, SinA, boxPoint, step, lev, freqIndex);
								for (sample = 0; sample < 4 && (double)lev[sample] > (double)threshold; ++sample)
									distance += step;
								distance -= step;
								step /= 5f;
								distance += step;
								GetSPL4(distance, CosA, SinA, boxPoint, step, lev, freqIndex);
								for (sample = 0; sample < 4 && (double)lev[sample] > (double)threshold; ++sample)
									distance += step;
								distance -= step;
								// The 0.99 factor pulls the stored contour slightly inside the
								// point found.
								R1[nGrSt, slot] = distance * 0.99f;
							}
							// Progress is reported in 5% steps, at most once per box. With cB =
							// 40, box nGrSt + 3 gives 300 / 40 = 7 > 5, so 5 is reported and the
							// next report waits for a value above 10.
							int percent = 5;
							BgWorkerIso.ReportProgress(0);

							for (int box = _lac.nGrSt + 1; box < _lac.nGrEnd; ++box)
							{
								if (box >= _lac.BoxAngles.Length || box >= _lac.BoxAngles.Length) break;
								if (BgWorkerIso.CancellationPending)
									return false;
								if (100 * (box - _lac.nGrSt) / cB > percent)
								{
									BgWorkerIso.ReportProgress(percent);
									percent += 5;
								}
								// Each box starts from the previous box's result, kept at 4 or
								// more so that a stored 0 does not start the search at the origin.
								if ((double)distance < 4.0)
									distance = 4f;

								float radians2 = -_lac.BoxAngles[box] / LAC.RadToDeg;
								boxPoint = _lac.BoxPoints[box];
								double CosA2 = Math.Cos((double)radians2);
								double SinA2 = Math.Sin((double)radians2);
								// Later boxes begin at the first refinement step, sampleStep/5,
								// and march outward in strides of four such steps.
								step = sampleStep / 5f;
								float stride = step * 4f;
								GetSPL4(distance, CosA2, SinA2, boxPoint, step, lev, freqIndex);
								// If the first probe is above the threshold, the contour is
								// farther out, and the search marches outward while the farthest
								// probe stays above it. If the first probe is already below, the
								// contour is nearer, so four probes are taken from 0 spaced a
								// quarter of the old distance apart: an old distance of 120 gives
								// probes at 0, 30, 60 and 90.
								if ((double)lev[0] > (double)threshold)
								{
									if ((double)lev[3] > (double)threshold)
									{
										while ((double)distance < 10000.0)
										{
											GetSPL4(distance, CosA2, SinA2, boxPoint, step, lev, freqIndex);
											if ((double)lev[3] <= (double)threshold)
												break;
											distance += stride;
										}
									}
								}
								else
								{
									step = distance / 4f;
									distance = 0.0f;
									GetSPL4(distance, CosA2, SinA2, boxPoint, step, lev, freqIndex);
								}
								// Only the inward case reaches here with distance 0, since
								// distance was raised to at least 4 above. If no probe exceeds the
								// threshold, the box gets 0 and the next box starts again from 4.
								if ((double)distance == 0.0)
								{
									int loudestIndex = 1;
									float loudest = lev[0];
									for (sample = 1; sample < 4; ++sample)
									{
										if ((double)lev[sample] > (double)loudest)
										{
											loudest = lev[sample];
											loudestIndex = sample;
										}
									}
									if ((double)loudest < (double)threshold)
									{
										R1[box, slot] = 0.0f;
										continue;
									}
									distance = (float)loudestIndex * step;
									for (sample = loudestIndex; sample < 4 && (double)lev[sample] > (double)threshold; ++sample)
										distance += step;
								}
								else
								{
									for (sample = 0; sample < 4 && (double)lev[sample] > (double)threshold; ++sample)
										distance += step;
								}
								distance -= step;
								// Three passes, each using a fifth of the previous step, so in the
								// outward case a later box ends at a resolution of sampleStep/625.
								step /= 5f;
								distance += step;
								GetSPL4(distance, CosA2, SinA2, boxPoint, step, lev, freqIndex);
								for (sample = 0; sample < 4 && (double)lev[sample] > (double)threshold; ++sample)
									distance += step;
								distance -= step;
								step /= 5f;
								distance += step;
								GetSPL4(distance, CosA2, SinA2, boxPoint, step, lev, freqIndex);
								for (sample = 0; sample < 4 && (double)lev[sample] > (double)threshold; ++sample)
									distance += step;
								distance -= step;
								step /= 5f;
								distance += step;
								GetSPL4(distance, CosA2, SinA2, boxPoint, step, lev, freqIndex);
								for (sample = 0; sample < 4 && (double)lev[sample] > (double)threshold; ++sample)
									distance += step;
								R1[box, slot] = distance * 0.99f;
							}
							BgWorkerIso.ReportProgress(0);
							bIsoDataGood[slot] = true;
							SmoothISO(R1, R1sm, slot);
							// nSmIso records the smoothing level that R1sm was built with.
							nSmIso = nSm;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Writes a smoothed copy of column ind of r, over rows nGrSt to nGrEnd - 1, into rsm. nSm
		/// picks the filter from 0 to 4, and any other value writes nothing. Each filter copies the
		/// first and last rows unchanged; if r has fewer rows than nGrEnd, the bounds checks stop
		/// the loop and the end rows are left unwritten.
		/// </summary>
		public void SmoothISO(float[,] r, float[,] rsm, int ind)
		{
			int index;
			int nGrSt = _lac.nGrSt;
			int nGrEnd = _lac.nGrEnd;
			if (nSm == 0)
			{
				index = nGrSt;
				while (index < nGrEnd)
				{
					if (index >= r.GetLength(0)) break;
					rsm[index, ind] = r[index, ind];
					++index;
				}
			}else
			if (nSm == 1)
			{
				rsm[nGrSt, ind] = r[nGrSt, ind];
				int innerEnd = nGrEnd - 1;
				bool inBounds = true;
				for (index = nGrSt + 1; index < innerEnd; ++index)
				{
					if ((index + 1) >= r.GetLength(0))
					{
						inBounds = false;
						break;
					}
					// The weights 0.15, 0.7 and 0.15 sum to 1, so a flat run stays unchanged.
					// Neighbours 10 and 40 around 20 give 7.5 + 14 = 21.5.
					rsm[index,ind] = 0.15f * (r[index - 1, ind] + r[index + 1, ind]) + 0.7f * r[index, ind];
				}
				if (inBounds)
					rsm[nGrEnd - 1, ind] = r[nGrEnd - 1, ind];
			}else
			if (nSm == 2)
			{
				rsm[nGrSt, ind] = r[nGrSt, ind];
				int innerEnd = nGrEnd - 1;
				bool inBounds = true;
				for (index = nGrSt + 1; index < innerEnd; ++index)
				{
					if ((index + 1) >= r.GetLength(0))
					{
						inBounds = false;
						break;
					}
					rsm[index,ind] = (r[index - 1, ind] + r[index, ind] + r[index + 1, ind]) / 3f;
				}
				if (inBounds)
					rsm[nGrEnd - 1, ind] = r[nGrEnd - 1, ind];
			}else
			if (nSm == 3)
			{
				rsm[nGrSt, ind] = r[nGrSt, ind];
				// The five-tap filter needs two neighbours on each side, so the second and
				// second-last rows use a three-point mean instead.
				rsm[nGrSt + 1, ind] = (r[nGrSt, ind] + r[nGrSt + 1, ind] + r[nGrSt + 2, ind]) / 3f;
				int innerEnd = nGrEnd - 2;
				bool inBounds = true;
				for (index = nGrSt + 2; index < innerEnd; ++index)
				{
					if ((index + 2) >= r.GetLength(0))
					{
						inBounds = false;
						break;
					}
					// The weights 1/8, 1/4, 1/4, 1/4 and 1/8 sum to 1.
					rsm[index, ind] = (r[index - 1,ind] + r[index, ind] + r[index + 1, ind]) / 4f + (r[index - 2, ind] + r[index + 2, ind]) / 8f;
				}
				if (inBounds)
				{
					rsm[nGrEnd - 2, ind] = (r[nGrEnd - 1, ind] + r[nGrEnd - 2, ind] + r[nGrEnd - 3, ind]) / 3f;
					rsm[nGrEnd - 1, ind] = r[nGrEnd - 1, ind];
				}
			}else
			if (nSm == 4)
			{
				rsm[nGrSt, ind] = r[nGrSt, ind];
				rsm[nGrSt + 1, ind] = (r[nGrSt, ind] + r[nGrSt + 1, ind] + r[nGrSt + 2, ind]) / 3f;
				int innerEnd = nGrEnd - 2;
				bool inBounds = true;
				for (index = nGrSt + 2; index < innerEnd; ++index)
				{
					if ((index + 2) >= r.GetLength(0))
					{
						inBounds = false;
						break;
					}
					rsm[index, ind] = (r[index - 2, ind] + r[index - 1, ind] + r[index, ind] + r[index + 1, ind] + r[index + 2, ind]) / 5f;
				}
				if (inBounds)
				{
					rsm[nGrEnd - 2, ind] = (r[nGrEnd - 1, ind] + r[nGrEnd - 2, ind] + r[nGrEnd - 3, ind]) / 3f;
					rsm[nGrEnd - 1, ind] = r[nGrEnd - 1, ind];
				}
			}
		}

		/// <summary>
		/// On error it shows the message and appends a timestamped report to Error.log in the
		/// startup folder. It ignores any failure to write that file and returns without calling
		/// CalcFR or resetting the progress value.
		/// </summary>
		private void BgWorkerIso_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null) {
				BaseMessageBox.Show("BGW ISO ERROR: " + e.Error.Message, "", null, null, null);
				string path = Application.StartupPath + "\\Error.log";
				string text = "BGW ISO ERROR\n" + ("Exception Name: " + e.Error.GetType().Name + "\n") + ("Message: " + e.Error.Message + "\n") + ("Call Stack: " + e.Error.StackTrace + "\n") + "Source: ";
				if (e.Error.Source == null) text += "null\n"; else text = text + e.Error.Source + "\n";
				text += "Method: ";
				if (e.Error.TargetSite == null) text += "null\n"; else text = text + e.Error.TargetSite.Name + "\n";
				try {
					StreamWriter streamWriter = new StreamWriter(path, true);
					streamWriter.WriteLine(DateTime.Now.ToString());
					streamWriter.WriteLine(text);
					streamWriter.Close();
					return;
				} catch (Exception) { return; }
			}
			_lac.CalcFR();
			// A cancel made in order to restart clears restartWorkerIso and runs the worker again
			// at once. Only a run that completed without cancelling sets bDataISO true.
			if (e.Cancelled && restartWorkerIso) {
				ProgressValue = 0;
				restartWorkerIso = false;
				BgWorkerIso.RunWorkerAsync();
			} else {
				bDataISO = !e.Cancelled;
				ProgressValue = 0;
				MappingPanel.panelText.Refresh();
			}
		}

		/// <summary>
		/// With bInit, the mesh arrays are sized first, and the calculation is abandoned if they
		/// cannot be allocated. The counter then resets to 0 and both step sizes to 4 before
		/// CalcSPLLevels runs.
		/// </summary>
		public void StartCalc(bool bInit)
		{
			if (bInit)
			{
				if (!this.SetMeshArr()) return;
				this.nCalcNum = 0;
				this.nStep = 4;
				this.GL_nStep = 4;
			}
			this.CalcSPLLevels();
		}

		/// <summary>
		/// The band the map and the polar plot show (iFr0): the ground or flown subs' frequency,
		/// else the mapping frequency whose radio button is chosen. With none chosen the first is
		/// chosen and false returned, as that choice starts a calculation of its own.
		/// </summary>
		public bool ChooseBand()
		{
			if (_lac.ArrayMdl.ClusterType == ClusterType.DRADETIA_Two_3D_SubWoofer)
				_lac.iFr0 = ((BaseSelectionVM)_lac.MappingGSoEVM.Frequency).Index;
			else if (_lac.ArrayMdl.ClusterType == ClusterType.DRADETIA_Flown_Subwoofer)
				_lac.iFr0 = _lac.MappingVM.FlownSubwooferFrequency.Index;
			else {
				BoolVM boolVm = ((IEnumerable<BoolVM>)FrequencyRadio).FirstOrDefault<BoolVM>((Func<BoolVM, bool>)(c => c.Value));
				if (boolVm == null) {
					FrequencyRadio[0].Value = true;
					_lac.iFr0 = Frequencies[0].Index;
					return false;
				}
				// FrequencyRadio and Frequencies are used as parallel lists: the index of the
				// first checked radio button selects the frequency.
				int index = ((IEnumerable<BoolVM>)FrequencyRadio).ToList<BoolVM>().IndexOf(boolVm);
				_lac.iFr0 = ((BaseSelectionVM)Frequencies[index]).Index;
			}
			return true;
		}

		public void ColMapCalc(bool bInit)
		{
			if (InSPLMode)
			{
				PanelScale.CalcAutoSize();
				MappingPanel.panelText.Refresh();
				Xlen = PanelScale.BoundingWidth;
				Zlen = PanelScale.BoundingHeight;
				// When zoomed out, the map area grows by 1/ZoomWin: a width of 5000 at ZoomWin 0.5
				// gives an Xlen of 10000.
				if (PanelScale.ZoomWin < 1.0)
				{
					Xlen = PanelScale.BoundingWidth / PanelScale.ZoomWin;
					Zlen = PanelScale.BoundingHeight / PanelScale.ZoomWin;
				}
				// Stops on false so that the calculation started by the radio change is not
				// duplicated.
				if (!ChooseBand()) return;
				VenueMdl.CopyPlanes();
				StartCalc(bInit);
			} else {
				// Leaving SPL mode cancels a running SPL worker with RestartWorker cleared, and
				// shows the room panel in place of the GL window.
				if (BgWorkerSPL.IsBusy) {
					RestartWorker = false;
					BgWorkerSPL.CancelAsync();
					nCalcNum = 0;
					ScaleD = 1f;
				}
				MappingPanel.GLwin.Visible = false;
				MappingPanel.PanelRoom.Visible = true;
			}
		}

		public void GLwin_Draw(object sender, PaintEventArgs e)
		{
			this.DrawMappingGL(e.Graphics);
		}

		private void DrawMappingGL(Graphics g)
		{
			// While the SPL worker is busy, the map is redrawn only when bIsoDraw asks for it.
			if (BgWorkerSPL.IsBusy && !bIsoDraw) return;
			GLwinDrawInit();
			DrawFreq(_lac.iFr0);
			DrawGLWinBoxHandles();
			if (ShowProbes) DrawGLFreqProbes();
			DrawGlWinPlanes();
			DrawTheRestOfGLwin(g);
		}

		/// <summary>
		/// Sizes the mesh at one cell per 2 panel pixels plus 32 spare cells, rounding the x count
		/// up to a multiple of 32. For example, a PanelWidth of 801 gives npXrm 400, about 432
		/// cells, rounded up to 448. Arrays are reallocated only when a dimension grows past the
		/// largest so far (Xdim0, Zdim0). Otherwise they are reused, and only Rp, Gp, Bp and bCalc
		/// are cleared, not Mesh or SPL.
		/// </summary>
		private bool SetMeshArr()
		{
			PanelScale.CalcScale();
			int pxPerCellX = 2;
			int pxPerCellZ = 2;
			this.npXrm = this.PanelWidth / pxPerCellX;
			this.npZrm = this.PanelHeight / pxPerCellZ;
			MappingVM.Step0X = this.Xlen / (float)this.npXrm;
			MappingVM.Step0Z = this.Zlen / (float)this.npZrm;
			int x = (int)((double)this.Xlen / (double)MappingVM.Step0X) + 32;
			int z = (int)((double)this.Zlen / (double)MappingVM.Step0Z) + 32;
			int xFloor32 = x / 32 * 32;
			MappingVM.nXb2dr = xFloor32 == x ? x : xFloor32 + 32;
			int zFloor4 = z / 4 * 4;
			MappingVM.nZb2dr = zFloor4 == z ? z : zFloor4 + 32;
			this.Xdim = MappingVM.nXb2dr;
			this.Zdim = MappingVM.nZb2dr;
			if (this.Xdim > this.Xdim0 || this.Zdim > this.Zdim0)
			{
				try
				{
					this.Mesh = new float[this.Xdim, this.Zdim, 2];
					this._lac.bCalc = new bool[this.Xdim, this.Zdim];
					this.Rp = new float[this.Xdim, this.Zdim];
					this.Gp = new float[this.Xdim, this.Zdim];
					this.Bp = new float[this.Xdim, this.Zdim];
					this.SPL = new float[this.Xdim, this.Zdim];
				}
				catch (Exception ex)
				{
					BaseMessageBox.Show("Failed to assign memory for calculation. Reason(" + ex.Message + ")", "SetMeshArr", MessageBoxButtons.OK, MessageBoxIcon.Hand, null);
					// A failed allocation returns false with Xdim0 and Zdim0 unchanged, so
					// StartCalc stops.
					return false;
				}
				this.Xdim0 = this.Xdim;
				this.Zdim0 = this.Zdim;
			}
			Array.Clear((Array)this.Rp, 0, this.Rp.Length);
			Array.Clear((Array)this.Gp, 0, this.Gp.Length);
			Array.Clear((Array)this.Bp, 0, this.Bp.Length);
			Array.Clear((Array)this._lac.bCalc, 0, this._lac.bCalc.Length);
			return true;
		}

		/// <summary>
		/// Counts the cells covering Xlen and Zlen at the base step, plus one, and rounds each
		/// count up to a multiple of 4 for the draw bounds, so 401 cells become 404.
		/// </summary>
		private void CalcDrawCoords()
		{
			float graphOffsetX = this.PanelScale.GraphMinX - this._lac.ArrayVM.ArrayTopX;
			float graphOffsetY = this.PanelScale.GraphMinY - this._lac.ArrayVM.ArrayTopY;
			float xlen = this.Xlen;
			float zlen = this.Zlen;
			int cellsX = (int)((double)xlen / (double)MappingVM.Step0X) + 1;
			int cellsZ = (int)((double)zlen / (double)MappingVM.Step0Z) + 1;
			MappingVM.nXb1dr = 0;
			MappingVM.nZb1dr = 0;
			this.npXrm = this.Xdim - 15;
			int cellsXFloor4 = cellsX / 4 * 4;
			MappingVM.nXb2dr = cellsXFloor4 == cellsX ? cellsX : cellsXFloor4 + 4;
			int cellsZFloor4 = cellsZ / 4 * 4;
			MappingVM.nZb2dr = cellsZFloor4 == cellsZ ? cellsZ : cellsZFloor4 + 4;
		}

		/// <summary>
		/// Draws the colour map as one quad per GL_nStep cells, with a colour at each corner that
		/// smooth shading blends. Mesh[..., 0] holds x, Mesh[..., 1] holds z, and y is 0.
		/// </summary>
		private void DrawPlaneSmooth()
		{
			float[] vertex = new float[3];
			vertex[1] = 0.0f;
			if (this.Rp == null || this.Gp == null || (this.Bp == null || this.Mesh == null)) return;
			// The bounds stop GL_nStep short of the mesh edge, so ix + step and iz + step stay
			// inside the arrays.
			MappingVM.nXb2dr = this.Xdim - this.GL_nStep;
			MappingVM.nZb2dr = this.Zdim - this.GL_nStep;
			int step = this.GL_nStep;
			for (int ix = MappingVM.nXb1dr; ix < MappingVM.nXb2dr; ix += step)
			{
				GL.glBegin(GL.GL_QUADS);
				for (int iz = MappingVM.nZb1dr; iz < MappingVM.nZb2dr; iz += step)
				{
					vertex[0] = this.Mesh[ix, iz, 0];
					int ixNear = ix;
					int izNear = iz;
					GL.glColor3f(this.Rp[ixNear, izNear], this.Gp[ixNear, izNear], this.Bp[ixNear, izNear]);
					vertex[2] = this.Mesh[ix, iz, 1];
					GL.glVertex3f(vertex[0], vertex[1], vertex[2]);
					int ixFar = ixNear + step;
					GL.glColor3f(this.Rp[ixFar, izNear], this.Gp[ixFar, izNear], this.Bp[ixFar, izNear]);
					vertex[0] = this.Mesh[ixFar, iz, 0];
					GL.glVertex3f(vertex[0], vertex[1], vertex[2]);
					int izFar = izNear + step;
					GL.glColor3f(this.Rp[ixFar, izFar], this.Gp[ixFar, izFar], this.Bp[ixFar, izFar]);
					vertex[2] = this.Mesh[ixFar, izFar, 1];
					GL.glVertex3f(vertex[0], vertex[1], vertex[2]);
					int ixNearLast = ix;
					GL.glColor3f(this.Rp[ixNearLast, izFar], this.Gp[ixNearLast, izFar], this.Bp[ixNearLast, izFar]);
					// The fourth corner takes x from the near column and z from the far row, so
					// each quad is an axis-aligned rectangle built from two mesh points.
					vertex[0] = this.Mesh[ix, iz, 0];
					GL.glVertex3f(vertex[0], vertex[1], vertex[2]);
				}
				GL.glEnd();
			}
		}

		private void GLwinDrawInit()
		{
			// The first draw after bGLinit always goes ahead. Later draws are skipped while the
			// SPL worker is busy without bIsoDraw, or when no redraw is flagged.
			if (this.bGLinit)
				this.bGLinit = false;
			else if (this.BgWorkerSPL.IsBusy && !this.bIsoDraw || !this._lac._bRedraw) return;
			this.bIsoDraw = false;
			if (this.bInitGL)
			{
				// Fits the GL window to the aspect ratio fRatio. With PanelHeight 400 and fRatio
				// 1.5, fitWidth is 600, so an 800-wide panel gets a 600 by 400 window.
				float fitWidth = (float)this.PanelHeight * this._lac.fRatio;
				if ((double)this.PanelWidth > (double)fitWidth)
				{
					this.MappingPanel.GLwin.Width = (int)fitWidth;
					this.MappingPanel.GLwin.Height = this.PanelHeight;
				}
				else
				{
					this.MappingPanel.GLwin.Width = this.PanelWidth;
					this.MappingPanel.GLwin.Height = (int)((double)this.PanelWidth / (double)this._lac.fRatio);
				}
				this.bInitGL = false;
			}
			// bBusy blocks a nested draw. It is cleared only in DrawTheRestOfGLwin, which must
			// follow.
			if (this.bBusy) return;
			this.bBusy = true;
			GL.glViewport(0, 0, this.PanelWidth, this.PanelHeight);
			GL.glMatrixMode(5889U);
			GL.glLoadIdentity();
			if ((double)this.PanelScale.ZoomWin > 1.0)
			{
				// When zoomed in, the view is shifted by HorShift and VerShift in units of Delw
				// and Delh.
				this.PanelScale.RwSh = this.PanelScale.Delw * this._lac.HorShift;
				this.PanelScale.RhSh = this.PanelScale.Delh * this._lac.VerShift;
			}
			// This cluster type centres the vertical range on zero, from -H/2 to H/2, while the
			// others run from 0 to H. GLPixelScaleX and GLPixelScaleY, in panel pixels per world
			// unit, are set only for the other types.
			if (this._lac.ArrayMdl.ClusterType == ClusterType.DRADETIA_Two_3D_SubWoofer)
			{
				if ((double)this.PanelScale.ZoomWin <= 1.0)
					GL.glOrtho(0.0, (double)this.PanelScale.BoundingWidth / (double)this.PanelScale.ZoomWin, (double)-this.PanelScale.BoundingHeight / (2.0 * (double)this.PanelScale.ZoomWin), (double)this.PanelScale.BoundingHeight / (2.0 * (double)this.PanelScale.ZoomWin), (double)this.NearPlane, (double)this.FarPlane);
				else
					GL.glOrtho((double)this.PanelScale.RwSh, (double)this.PanelScale.RwSh + (double)this.PanelScale.RwZ, (double)this.PanelScale.RhSh - ((double)this.PanelScale.RhZ + (double)this.PanelScale.Delh) / 2.0, (double)this.PanelScale.RhSh + ((double)this.PanelScale.RhZ - (double)this.PanelScale.Delh) / 2.0, (double)this.NearPlane, (double)this.FarPlane);
			}
			else if ((double)this.PanelScale.ZoomWin <= 1.0)
			{
				GL.glOrtho(0.0, (double)this.PanelScale.BoundingWidth / (double)this.PanelScale.ZoomWin, 0.0, (double)this.PanelScale.BoundingHeight / (double)this.PanelScale.ZoomWin, (double)this.NearPlane, (double)this.FarPlane);
				this.GLPixelScaleX = (float)this.MappingPanel.PanelRoom.Width / this.PanelScale.BoundingWidth;
				this.GLPixelScaleY = (float)this.MappingPanel.PanelRoom.Height / this.PanelScale.BoundingHeight;
			}
			else
			{
				GL.glOrtho((double)this.PanelScale.RwSh, (double)this.PanelScale.RwSh + (double)this.PanelScale.RwZ, (double)this.PanelScale.RhSh, (double)this.PanelScale.RhSh + (double)this.PanelScale.RhZ, (double)this.NearPlane, (double)this.FarPlane);
				this.GLPixelScaleX = (float)this.MappingPanel.PanelRoom.Width / this.PanelScale.RwZ;
				this.GLPixelScaleY = (float)this.MappingPanel.PanelRoom.Height / this.PanelScale.RhZ;
			}
            GL.glMatrixMode(5888U);
			// This matrix stays pushed until DrawTheRestOfGLwin pops it, so everything drawn in
			// between shares the rotation.
			GL.glPushMatrix();
			GL.glEnable(2929U);
			GL.glClearColor(1f, 1f, 1f, 1f);
			GL.glClearAccum(1f, 1f, 1f, 1f);
			GL.glClearDepth(1.0);
			GL.glClear(GL.AttribMask.GL_DEPTH_BUFFER_BIT | GL.AttribMask.GL_ACCUM_BUFFER_BIT | GL.AttribMask.GL_COLOR_BUFFER_BIT);
			GL.glRotatef(GLInternals.AngleX, 1f, 0.0f, 0.0f);
			GL.glPolygonMode(GL.DrawBufferMode.GL_FRONT_AND_BACK, GL.PolygonMode.GL_FILL);
			GL.glPushMatrix();
			// The plane is drawn relative to the top of the array, offset from the graph origin.
			GL.glTranslatef(this._lac.ArrayVM.ArrayTopX - this.PanelScale.GraphMinX, 0.0f, this._lac.ArrayVM.ArrayTopY - this.PanelScale.GraphMinY);
			GL.glShadeModel(GL.ShadingModel.GL_SMOOTH);
			this.DrawPlaneSmooth();
			GL.glPopMatrix();
			// Moves all later drawing one unit along y, off the plane at y = 0.
			GL.glTranslatef(0.0f, -1f, 0.0f);
			if (this.ArrayMdl.NumBoxes == 0)
			{
				GL.glColor3f(0.0f, 0.0f, 0.5f);
			}
			else
			{
				// Reads the map colour near the far corner and picks black or white for the lines
				// drawn next, using HLS lightness on a 0 to 240 scale. White (1, 1, 1) gives
				// (512*240 + 255)/510, about 241, which is above 120, so black. Dark blue (0, 0,
				// 0.5) gives about 61, so white. A green channel above 160 also picks black.
				int xdim = this.Xdim - 16;
				int zdim = this.Zdim - 4;
				if (this.Rp == null || this.Bp == null || this.Gp == null)
				{
					GL.glColor3f(0.0f, 0.0f, 0.5f);
					return;
				}
				float red = this.Rp[xdim, zdim] * 256f;
				float blue = this.Bp[xdim, zdim] * 256f;
				float green = this.Gp[xdim, zdim] * 256f;
				float hlsMax = 240f;
				float rgbMax = 255f;
				float maxChannel = Math.Max(Math.Max(red, green), blue);
				float minChannel = Math.Min(Math.Min(red, green), blue);

				if (((maxChannel + minChannel) * hlsMax + rgbMax) / (2f * rgbMax) > 120.0 || green > 160.0)
				{
					GL.glColor3f(0.0f, 0.0f, 0.0f);
					return;
				}
				GL.glColor3f(1f, 1f, 1f);
			}
		}

		/// <summary>
		/// Marks the array top and, when boxes exist and bBoxesBot is set, the bottom of the last
		/// box. The box offsets are converted by UnitsCF and both points are made relative to the
		/// graph origin.
		/// </summary>
		private void DrawGLWinBoxHandles()
		{
			float unitsCf = this._lac.UnitsCF;

			GL.glLineWidth(2f);
			GL.glColor3f(0.0f, 0.0f, 0.5f);
			if (this._lac._bBoxes)
			{
				GL.glColor3f(0.0f, 0.0f, 0.0f);
				this.DrawCircle(this._lac.ArrayVM.ArrayTopX - this.PanelScale.GraphMinX, this._lac.ArrayVM.ArrayTopY - this.PanelScale.GraphMinY, 1);
			}
			if (this.ArrayMdl.NumBoxes > 0 && this._lac.bBoxesBot)
			{
				GL.glColor3f(0.0f, 0.0f, 0.0f);
				this.DrawCircle(this._lac.ArrayVM.ArrayTopX + this.ArrayMdl.LastBox.XBotOfBox * unitsCf - this.PanelScale.GraphMinX, this._lac.ArrayVM.ArrayTopY + this.ArrayMdl.LastBox.YBotOfBox * unitsCf - this.PanelScale.GraphMinY, 1);
			}
		}

		/// <summary>
		/// Draws a circle and a cross at the range-finder point. The cross arm is 600/PanelHeight
		/// world units, 1.5 at 400 pixels. With bSLock set, DrawCircle gets 2 instead of 1 and the
		/// arms grow by a quarter.
		/// </summary>
		private void DrawGLwinLocator()
		{
			float unitsCf = this._lac.UnitsCF;
			GL.glColor3f(1f, 1f, 0.0f);
			float crossSize = 600f / (float)this.PanelHeight;
			float x = (this._lac.UnitsFeet ? this.VenueMdl.RangeFinderPt.X : this.VenueMdl.RangeFinderPt.X) * unitsCf;
			float y = (this._lac.UnitsFeet ? this.VenueMdl.RangeFinderPt.Y : this.VenueMdl.RangeFinderPt.Y) * unitsCf;
			float centreX = x - this.PanelScale.GraphMinX;
			float centreZ = y - this.PanelScale.GraphMinY;
			if (this._lac.bSLock)
			{
				this.DrawCircle(centreX, centreZ, 2);
				crossSize *= 1.25f;
			}
			else
				this.DrawCircle(centreX, centreZ, 1);
			float arm = crossSize;
			GL.glLineWidth(1f);
			GL.glBegin(GL.GL_LINES);
			GL.glVertex3f(x - this.PanelScale.GraphMinX, 0.0f, (float)((double)y - (double)this.PanelScale.GraphMinY - (double)arm));
			GL.glVertex3f(x - this.PanelScale.GraphMinX, 0.0f, (float)((double)y - (double)this.PanelScale.GraphMinY + (double)arm));
			GL.glVertex3f((float)((double)x - (double)this.PanelScale.GraphMinX - (double)arm), 0.0f, y - this.PanelScale.GraphMinY);
			GL.glVertex3f((float)((double)x - (double)this.PanelScale.GraphMinX + (double)arm), 0.0f, y - this.PanelScale.GraphMinY);
			GL.glEnd();
		}

		/// <summary>
		/// Draws each used, visible venue plane as a line: red when a handle is active or the plane
		/// is highlighted, otherwise its own colour scaled from bytes to 0 to 1. Virtual planes are
		/// thinner and stippled. Planes that are neither architectural nor virtual also get a
		/// dotted second line, offset along z by ListeningOffset.
		/// </summary>
		private void DrawGlWinPlanes()
		{
			GL.glEnable(GL.GL_LINE_SMOOTH);
			GL.glHint(GL.GL_LINE_SMOOTH_HINT, GL.GL_NICEST);
			GL.glEnable(GL.GL_BLEND);
			GL.glBlendFunc(GL.GL_SRC_ALPHA, GL.GL_ONE_MINUS_SRC_ALPHA);
			for (int iPl = 0; iPl < this._lac.VenueMdl.NumPlanes; ++iPl)
			{
				if (this._lac.VenueMdl.VenuePlanes[iPl].IsUsed && !this._lac.VenueMdl.VenuePlanes[iPl].IsHidden)
				{
					VenuePlaneVM venuePlaneVm = this._lac.VenueVM.PlaneList[iPl];
					if (venuePlaneVm.OnFrontHandle || venuePlaneVm.OnMoveHandle || (venuePlaneVm.OnRearHandle || venuePlaneVm.IsHilited))
					{
						GL.glColor3f(1f, 0.0f, 0.0f);
					}
					else
					{
						Color color = this._lac.WpfColorToColor(this.VenueMdl.VenuePlanes[iPl].Color);
						GL.glColor3f((float)color.R / (float)byte.MaxValue, (float)color.G / (float)byte.MaxValue, (float)color.B / (float)byte.MaxValue);
					}
					GL.glLineWidth(3f);
					if (this._lac.VenueMdl.VenuePlanes[iPl].IsVirtual)
					{
						GL.glLineWidth(2f);
						GL.glEnable(GL.GL_LINE_STIPPLE);
						GL.glLineStipple(3, 61166);
					}
					GL.glBegin(GL.GL_LINES);
					float x1 = this._lac.VenueMdl.VenuePlanes[iPl].P1F.X * this.UnitsCF - this.PanelScale.GraphMinX;
					float x2 = this._lac.VenueMdl.VenuePlanes[iPl].P2F.X * this.UnitsCF - this.PanelScale.GraphMinX;
					float z1 = this._lac.VenueMdl.VenuePlanes[iPl].P1F.Y * this.UnitsCF - this.PanelScale.GraphMinY;
					float z2 = this._lac.VenueMdl.VenuePlanes[iPl].P2F.Y * this.UnitsCF - this.PanelScale.GraphMinY;
					GL.glVertex3f(x1, 0.0f, z1);
					GL.glVertex3f(x2, 0.0f, z2);
					GL.glEnd();
					if (!this._lac.VenueMdl.VenuePlanes[iPl].IsArchitectural)
					{
						if (this._lac.VenueMdl.VenuePlanes[iPl].IsVirtual)
						{
							// For a virtual plane, this turns off the stipple enabled above.
							GL.glDisable(GL.GL_LINE_STIPPLE);
						}
						else
						{
							float z1Listen = z1 + this._lac.VenueVM.PlaneList[iPl].ListeningOffset * this.UnitsCF;
							float z2Listen = z2 + this._lac.VenueVM.PlaneList[iPl].ListeningOffset * this.UnitsCF;
							GL.glLineWidth(2f);
							GL.glEnable(GL.GL_LINE_STIPPLE);
							GL.glLineStipple(4, 21845);
							GL.glBegin(GL.GL_LINES);
							GL.glVertex3f(x1, 0.0f, z1Listen);
							GL.glVertex3f(x2, 0.0f, z2Listen);
							GL.glEnd();
							GL.glDisable(GL.GL_LINE_STIPPLE);
						}
					}
				}
			}
			GL.glDisable(GL.GL_BLEND);
			GL.glDisable(GL.GL_LINE_SMOOTH);
		}

		/// <summary>
		/// Finishes the frame begun in GLwinDrawInit. It pops that matrix, clears bBusy and copies
		/// to the clipboard before the buffer swap, then releases the GL context. The warning is
		/// drawn only after the context is released.
		/// </summary>
		private void DrawTheRestOfGLwin(Graphics g)
		{
			
			float unitsCf = this._lac.UnitsCF;
			GL.glLineWidth(0.5f);
			GL.glLineWidth(1f);
			// The grid covers the same area as the projection, enlarged by 1/ZoomWin when zoomed
			// out.
			float gridScale = (double)this.PanelScale.ZoomWin < 1.0 ? 1f / this.PanelScale.ZoomWin : 1f;
			this.DrawGridGL(this.PanelScale.BoundingWidth * gridScale, this.PanelScale.BoundingHeight * gridScale);
			if (this._lac.MappingVM.ShowRays)
				this._lac.GL_DrawRays();
			GL.glLineWidth(1f);
			GL.glPushMatrix();
			GL.glTranslatef(this._lac.ArrayVM.ArrayTopX - this.PanelScale.GraphMinX, 0.0f, this._lac.ArrayVM.ArrayTopY - this.PanelScale.GraphMinY);
			this._lac.DrawDllBoxes(false);
			GL.glPopMatrix();
			GL.glPopMatrix();
			this.MappingPanel.panelLegend.Refresh();
			this.MappingPanel.panelLegendText.Visible = true;
			this.MappingPanel.panelLegendText.Refresh();
			this.bBusy = false;
			if (this._lac.bClipboard)
				this.GLClipBoard(g);
			this.MappingPanel.GLwin.SwapBuffer();
			GL.glFlush();
			GL.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);
			if (!this._lac.bShowWarning)
				return;
			this._lac.DrawErrorMessage();
		}

		/// <summary>
		/// gridSizeX and gridSizeY must be positive, or these open-ended loops never reach their
		/// break.
		/// </summary>
		private void DrawGridGL(float RW, float RH)
		{
			int gridSizeY = this.PanelScale.GridSizeY;
			int gridSizeX = this.PanelScale.GridSizeX;
			GL.glLineWidth(1f);
			GL.glColor3f(0.5f, 0.5f, 0.5f);
			GL.glBegin(GL.GL_LINES);
			float x1 = RW;
			// For this cluster type, the horizontal lines start stepsBelowZero steps below zero so
			// that one falls on z = 0, and dYgrid keeps the gap between -RH/2 and the lowest line.
			// With RH 1000 and a grid of 300: half is 500, one step gives dYgrid 200, and lines
			// fall at -300, 0, 300, 600 and 900.
			if (this._lac.ArrayMdl.ClusterType == ClusterType.DRADETIA_Two_3D_SubWoofer)
			{
				float halfHeight = RH / 2f;
				int stepsBelowZero = (int)((double)halfHeight / (double)gridSizeY);
				this._lac.dYgrid = halfHeight - (float)gridSizeY * (float)stepsBelowZero;
				for (int index = 0; ; ++index)
				{
					float lineZ = (float)gridSizeY * ((float)index - (float)stepsBelowZero);
					if ((double)lineZ <= (double)RH)
					{
						GL.glVertex3f(0.0f, 0.0f, lineZ);
						GL.glVertex3f(x1, 0.0f, lineZ);
					}
					else
						break;
				}
			}
			else
			{
				for (int index = 0; ; ++index)
				{
					float lineZ = (float)gridSizeY * (float)index;
					if ((double)lineZ <= (double)RH)
					{
						GL.glVertex3f(0.0f, 0.0f, lineZ);
						GL.glVertex3f(x1, 0.0f, lineZ);
					}
					else
						break;
				}
			}
			float lineTop = RH;
			if (this._lac.ArrayMdl.ClusterType == ClusterType.DRADETIA_Two_3D_SubWoofer)
				lineTop = RH / 2f;
			// Vertical lines every gridSizeX from 0 to RW span -RH/2 to RH/2 for this cluster
			// type, and 0 to RH otherwise.
			for (int index = 0; ; ++index)
			{
				float x2 = (float)gridSizeX * (float)index;
				if ((double)x2 <= (double)RW)
				{
					float z = this._lac.ArrayMdl.ClusterType == ClusterType.DRADETIA_Two_3D_SubWoofer ? -lineTop : 0.0f;
					GL.glVertex3f(x2, 0.0f, z);
					GL.glVertex3f(x2, 0.0f, lineTop);
				}
				else
					break;
			}
			GL.glEnd();
			if (!this._lac.DrawZoomWin)
				return;
			// The zoom rectangle is drawn in white at y = -0.5; its five vertices return to the
			// first corner to close the outline.
			GL.glColor3f(1f, 1f, 1f);
			float x3 = (float)((double)this._lac.ZoomX0 - (double)this.PanelScale.GraphMinX);
			float x4 = (float)((double)this._lac.ZoomX1 - (double)this.PanelScale.GraphMinX);
			float z1 = (float)((double)this._lac.ZoomY0 - (double)this.PanelScale.GraphMinY);
			float z2 = (float)((double)this._lac.ZoomY1 - (double)this.PanelScale.GraphMinY);
			GL.glBegin(3U);
			GL.glVertex3f(x3, -0.5f, z1);
			GL.glVertex3f(x4, -0.5f, z1);
			GL.glVertex3f(x4, -0.5f, z2);
			GL.glVertex3f(x3, -0.5f, z2);
			GL.glVertex3f(x3, -0.5f, z1);
			GL.glEnd();
		}
	}
}
