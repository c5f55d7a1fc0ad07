/*
 * Handles the main form's control events that edit the loudspeaker model and redraw its views: the
 * EQ graph dialog, the frequency-probe context menu, per-box gain and delay entry and scrolling,
 * zoom reset and mouse-wheel zoom, and the container count of a ground subwoofer array. ColGroups
 * holds groups of 1-based box numbers; an edit to one box is copied to every other box in its
 * group. The right-click handler stores the clicked world point (mXw0, mYw0) and the hit probe
 * (nNrem), and the probe menu handlers read them afterwards, so that handler must run first. Most
 * edits end with DataChanged, an acoustic restart and FrRespUpdate so that the calculations and
 * responses follow the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ELRITRA
{
	public partial class LAC : Form, IDisposable,
                                IFileManager, IClipboardManager,
                                LACModel.IErrMessage, INotifyPropertyChanged
	{
    /// <summary>
    /// Mirrors the EQ dialog's "enable all" state onto every box linked with box nDlgEq, then
    /// copies the graph's gain and phase into the GainEQ/PhaseEQ rows of nDlgEq's circuit. A
    /// negative nDlgEq means no box is open in the dialog yet.
    /// </summary>
    void Eqgraph_UpdateGraph(object sender, EventArgs e)
    {
      // first call should be ignored, but with all defaults
      if (nDlgEq < 0) return;

      // Marks the data changed even when the later GainEQ/PhaseEQ copy is skipped, so a change to
      // the enable-all state alone still counts.
      DataChanged();
      bEnableAllBtn[nDlgEq] = eqgraph.GetEnableAll();

      // Group entries are 1-based box numbers and nDlgEq is 0-based, hence the "- 1". With
      // ColGroups [[1,2],[3,4,5]] and nDlgEq 3, box 4 is found in group 1, and indices 2 and 4
      // take the same enable-all state.
      if (ColGroups.Count > 0)       // update other EQ filters
      {
        int ind = -1;

        for (int i = 0; i < ColGroups.Count; i++)
        {
          for (int j = 0; j < ColGroups[i].Count; j++)
            if (nDlgEq == ColGroups[i][j] - 1)
            {
              ind = i;
              break;
            }
          // Only the first group containing the box is used; the inner break leaves only the j
          // loop, so this check ends the outer one.
          if (ind != -1) break;
        }
        if (ind != -1)
        {
          for (int j = 0; j < ColGroups[ind].Count; j++)
          {
            int jj = ColGroups[ind][j] - 1;
            if (jj != nDlgEq) bEnableAllBtn[jj] = bEnableAllBtn[nDlgEq];
          }
        }
      }  // if (ColGroups.Count > 0)

      // The enable-all state above is still mirrored when this returns early; only the gain and
      // phase copy is skipped.
      if (_bEQclick) return;    // called from SetEqPreset

      // Dat_dB and Dat_Ph are filled at the _frequency points; their length sets how many columns
      // of GainEQ/PhaseEQ are written.
      eqgraph.GetGainPhase(_frequency, Dat_dB, Dat_Ph);
      // Box numbers from CircuitOf are 1-based, like the ColGroups entries, so row box - 1 is
      // written.
      foreach (int box in MappingVM.CircuitOf(nDlgEq)) // every cabinet sharing the box's EQ
      for (int i = 0; i < Dat_dB.Length; i++)
      {
        // With enable-all off, each point is written as a flat 0 dB and 0 degrees, which bypasses
        // the EQ without discarding the graph's own settings.
        var db = bEnableAllBtn[nDlgEq] ? Dat_dB[i] : 0;
        var ph = bEnableAllBtn[nDlgEq] ? Dat_Ph[i] : 0;

        GainEQ [box - 1, i] = db;
        PhaseEQ[box - 1, i] = ph;
      }
      AcousticRestartGEQ();
    }

    #region Ctl events
    private void CopyToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
      {
        // The flag is only raised here; the copy itself happens when the refreshed text panel
        // paints.
        bClipboard = true;
        MappingVM.MappingPanel.panelText.Refresh();
      }

    /// <summary>
    /// A right click on the mapping graph, which opens the probe menu (contMenuFR1): "Show
    /// Frequency Response" places a probe at the clicked point, and "Hide Frequency Response"
    /// clears the probe clicked on (nNrem; -1 when the click was on none). A probe is hit within
    /// 8 pixels, the reach of a click on a venue plane.
    /// </summary>
    public void ProbeMenu_MouseDown(object sender, MouseEventArgs e)
      {
        if (e.Button != MouseButtons.Right) return;
        // The world point is kept in fields because ShowFRToolStripMenuItem_Click uses it after
        // the menu closes.
        XYCoords(e.X, e.Y, false, out mXw0, out mYw0);
        // The 8-pixel reach is turned into world units through Xint: at 4 pixels per unit the
        // radius is 2 units. A zero Xint gives a zero radius, so no probe can be hit.
        MouseCheckOverProbes(2, mXw0, mYw0, MappingVM.PanelScale.Xint > 0 ? 8f / MappingVM.PanelScale.Xint : 0f);
        // MouseCheckOverProbes leaves the hit probe in _nSelFr; it is copied so Hide uses the
        // probe under this click even if the selection changes later.
        nNrem = _nSelFr;
      }

    /// <summary>
    /// Takes the first of the 8 probe slots that is not activated. When all 8 are in use no probe
    /// is added, but the response is still recalculated and the views are redrawn.
    /// </summary>
    private void ShowFRToolStripMenuItem_Click(object sender, EventArgs e)
      {
        int j;
        int L = -1;
        for (j = 0; j < 8; j++)
            if (!VenueMdl.FreqProbes[j].activated)
            {
                L = j;
                break;
            }
        if (L != -1)
        {
            int PlaneNum = VenueVM.SelectedPlaneIndex;    // old ColMapNum

            // The probe goes on the plane chosen in the venue; with none chosen (a fresh start, an
            // opened project) there is no plane to put it on.
            if (PlaneNum < 0) return;
            if (VenueMdl.VenuePlanes[PlaneNum].IsArchitectural) return; // never be the case

            var plane = VenueVM.PlaneList[PlaneNum];
            // mXw0/mYw0 come from the last right click and are in display units; dividing by
            // UnitsCF puts them in the plane's units.
            float Xp = mXw0 / UnitsCF;
            float Yp = mYw0 / UnitsCF;
            float x1max = LACUtilities.MathHelper.Min(plane.P1L.X, plane.P2L.X);
            float x2max = LACUtilities.MathHelper.Max(plane.P1L.X, plane.P2L.X);
            float y1max = LACUtilities.MathHelper.Min(plane.P1L.Y, plane.P2L.Y);
            float y2max = LACUtilities.MathHelper.Max(plane.P1L.Y, plane.P2L.Y);

            // Clamps the click to the plane's rectangle and then stores it relative to corner P1L.
            // With P1L (2,1), P2L (6,4) and a click at (7,3), X is clamped to 6 and the stored
            // position is (4,2).
            if (Xp < x1max) Xp = x1max;
            else if (Xp > x2max) Xp = x2max;
            if (Yp < y1max) Yp = y1max;
            else if (Yp > y2max) Yp = y2max;

            VenueMdl.FreqProbes[L].pos.X = Xp - plane.P1L.X;
            VenueMdl.FreqProbes[L].pos.Y = Yp - plane.P1L.Y;
            VenueMdl.FreqProbes[L].enabled = true;
            VenueMdl.FreqProbes[L].activated = true;
            VenueMdl.FreqProbes[L].plane = PlaneNum;
            // The view-model flag has to agree with the model before CalcFR runs.
            MappingVM.Probes[L].Enabled = true;    // need to set this before calling CalcFR()
                                             // otherwise keeps the last value that it had !!!
        }

        CalcFR();

        // In SPL mode with the mapping calculation off the GL window is shown, so that is the one
        // repainted; otherwise the room panel is.
        if (MappingVM.InSPLMode && !MappingVM.EnableSPLMappingCalculate) MappingVM.MappingPanel.GLwin.Refresh();
        else                                                          MappingVM.MappingPanel.PanelRoom.Refresh();
        FrRespUpdate();
        MarkDirty(true);
      }
    private void HideFRToolStripMenuItem_Click(object sender, EventArgs e)
      {
        // -1 means the right click was on no probe, so there is nothing to clear.
        if (nNrem == -1) return;

        VenueMdl.FreqProbes[nNrem].Clear();
        if (MappingVM.InSPLMode && !MappingVM.EnableSPLMappingCalculate) MappingVM.MappingPanel.GLwin.Refresh();
        else                                                          MappingVM.MappingPanel.PanelRoom.Refresh();
        FrRespUpdate();
        MarkDirty(true);
      }
    private void HideAllFRToolStripMenuItem_Click(object sender, EventArgs e)
      {
        VenueMdl.DisableProbes();

        // After every probe is cleared, the probe remembered from the last right click is dropped
        // so a later Hide cannot clear a probe by a stale index.
        nNrem = -1;
        if (MappingVM.InSPLMode && !MappingVM.EnableSPLMappingCalculate) MappingVM.MappingPanel.GLwin.Refresh();
        else                                                          MappingVM.MappingPanel.PanelRoom.Refresh();
        FrRespUpdate();
        MarkDirty(true);
      }

    // Box Identification
    public bool BoxAttEd_Leave(float d, int n) { return BoxAttEd_Leave(d.ToString(), n);}

    /// <summary>
    /// Validates and stores the text entered for box n as a delay (Delay clusters) or as a gain in
    /// dB (others), then copies the result to the box's group and restarts the calculation. Returns
    /// false when the input is rejected, so the caller can keep the field for correction.
    /// </summary>
    public bool BoxAttEd_Leave(string strBuf, int n)
    {
      // Indices beyond the current box count are zeroed and accepted without any recalculation.
      if (n >= ArrayMdl.NumBoxes)
      {
        ArrayMdl.Speakers[n].Att = 0; ArrayMdl.Speakers[n].Del = 0; ArrayMdl.Speakers[n].DelDisp = 0;
        return true;
      }

      float d;
      try
      {
        // A parse failure is shown as a message and returns false, leaving the model unchanged.
        d = LACUtilities.Local.parseUIFloat(strBuf);
      }
      catch (Exception e)
      {
        LACUtilities.BaseMessageBox.Show("Wrong input. Reason: " + e.Message, "ERROR",
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }

      if (ArrayMdl.ClusterType == LACModel.ClusterType.Delay)
      {
        // An unchanged value returns true at once, so leaving a field without editing it triggers
        // no recalculation.
        if (ArrayMdl.Speakers[n].Del == d) return true;
        if (d < 0)
        {
          LACUtilities.BaseMessageBox.Show("Delay value cannot be negative", "ERROR",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
          return false;
        }
      }
      else
      {
        // The model keeps a positive attenuation and the field shows a gain of 0 or less, hence
        // the sign change: entering -6 matches an Att of 6.
        if (ArrayMdl.Speakers[n].Att == -d) return true;
        if (d > 0)
        {
          LACUtilities.BaseMessageBox.Show("Gain value can not be more than 0 dB", "ERROR",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
          return false;
        }
      }

      if (ArrayMdl.ClusterType == LACModel.ClusterType.Delay)
      {
        // A delay on a sub box sets that box alone; a delay on any other box is written to every
        // box that is not a sub.
        if (ArrayMdl.Speakers[n].IsSub)
        {
          // make all subs the same for dir speakers
          // this can be far from optimal; a proper option: use pShape and fill Del using it
          if (ArrayMdl.ClusterType == LACModel.ClusterType.Angular)
          {
            LACModel.BoxTypes bt = ArrayMdl.Speakers[n].Type;
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
              if (ArrayMdl.Speakers[i].Type == bt) ArrayMdl.Speakers[i].Del = ArrayMdl.Speakers[i].DelDisp = d;
          }
          else        ArrayMdl.Speakers[n].Del = ArrayMdl.Speakers[n].DelDisp = d;
        }
        else
        {
          for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            if (!ArrayMdl.Speakers[i].IsSub)  ArrayMdl.Speakers[i].Del = ArrayMdl.Speakers[i].DelDisp = d;
        }
      }
      else
      {
        // Gains below -100 dB are held at -100, so Att stays within 0..100, the range the scroller
        // also keeps.
        if (d < -100) d = -100;
        ArrayMdl.Speakers[n].Att = -d;
      }   // if (ArrayMdl.ClusterType == ClusterType.Delay)  else(attenuation)

      // The group copy sets Att whatever the cluster type, so in Delay mode group members take the
      // attenuation of box n, not its delay.
      if (ColGroups.Count > 0)
      {
        int ind = -1;

        for (int i = 0; i < ColGroups.Count; i++)
        {
          for (int j = 0; j < ColGroups[i].Count; j++)
            if (n == ColGroups[i][j] - 1)
            {
              ind = i;
              break;
            }
          if (ind != -1) break;
        }
        if (ind != -1)
        {
          for (int j = 0; j < ColGroups[ind].Count; j++)
          {
            int jj = ColGroups[ind][j] - 1;
            if (jj != n)
            {
              ArrayMdl.Speakers[jj].Att = ArrayMdl.Speakers[n].Att;
              // The angle field of box jj and of box jj + 1 is enabled only when both neighbours
              // have Orientation set, and disabled when jj lacks it.
              if (ArrayMdl.Speakers[jj].Orientation)
              {
                if (jj > 0 && ArrayMdl.Speakers[jj - 1].Orientation) ArrayVM.Speakers[jj].BoxAngleString.Enabled = true;
                if (jj < ArrayMdl.NumBoxes -1 && ArrayMdl.Speakers[jj + 1].Orientation) ArrayVM.Speakers[jj+1].BoxAngleString.Enabled = true;
              }
              else
              {
                if (jj > 0) ArrayVM.Speakers[jj].BoxAngleString.Enabled = false;
                if (jj < ArrayMdl.NumBoxes - 1) ArrayVM.Speakers[jj + 1].BoxAngleString.Enabled = false;
              }
            }
          }
        }
      }

      // Runs over every box after the group copy, so the angle fields reflect the final
      // orientations.
      for (int i = 0; i < ArrayMdl.NumBoxes; i++) CheckEnableAngle(i);

      DataChanged();
      AcousticRestart(true);
      FrRespUpdate();

      // Only the reset event for the edited quantity is raised.
      if (ArrayMdl.ClusterType == LACModel.ClusterType.Delay) BoxDelReset?.Invoke(this, new EventArgs());
      else             BoxAttnReset?.Invoke(this, new EventArgs());

      return true;
    }
    #endregion

    // For Scroller Controls
    public void BoxAtt_Scroll(int n, ScrollEventArgs e)
    {
      // called even if the position didn't change
      if (e.Type == ScrollEventType.EndScroll || n >= ArrayMdl.NumBoxes) return;

      // Att is held in 0..100 in fStep increments; a step that would pass either end stops at it.
      if (e.Type == ScrollEventType.SmallDecrement)
      {
        // Each notch moves Att by fStep and clamps at the ends: with Att 99.5 and fStep 1, an
        // increment gives 100.5, stored as 100, and the next increment returns at once.
        if (ArrayMdl.Speakers[n].Att <= 0) return;
        ArrayMdl.Speakers[n].Att -= fStep;
        if (ArrayMdl.Speakers[n].Att < 0) ArrayMdl.Speakers[n].Att = 0;
      }
      else if (e.Type == ScrollEventType.SmallIncrement)
      {
        if (ArrayMdl.Speakers[n].Att >= 100) return;
        ArrayMdl.Speakers[n].Att += fStep;
        if (ArrayMdl.Speakers[n].Att > 100) ArrayMdl.Speakers[n].Att = 100;
      }

      // Copies Att to the other boxes of the first group containing box n, with the same
      // angle-field rules as the text entry.
      if (ColGroups.Count > 0)
      {
        int ind = -1;

        for (int i = 0; i < ColGroups.Count; i++)
        {
          for (int j = 0; j < ColGroups[i].Count; j++)
            if (n == ColGroups[i][j] - 1)
            {
              ind = i;
              break;
            }
          if (ind != -1) break;
        }
        if (ind != -1)
        {
          for (int j = 0; j < ColGroups[ind].Count; j++)
          {
            int jj = ColGroups[ind][j] - 1;
            if (jj != n)
            {
              ArrayMdl.Speakers[jj].Att = ArrayMdl.Speakers[n].Att;
              if (ArrayMdl.Speakers[jj].Orientation)
              {
                if (jj > 0 && ArrayMdl.Speakers[jj - 1].Orientation) ArrayVM.Speakers[jj].BoxAngleString.Enabled = true;
                if (jj < ArrayMdl.NumBoxes - 1 && ArrayMdl.Speakers[jj + 1].Orientation) ArrayVM.Speakers[jj + 1].BoxAngleString.Enabled = true;
              }
              else
              {
                if (jj > 0) ArrayVM.Speakers[jj].BoxAngleString.Enabled = false;
                if (jj < ArrayMdl.NumBoxes - 1) ArrayVM.Speakers[jj + 1].BoxAngleString.Enabled = false;
              }
            }
          }
        }
      }
      // do it after array. changes, not before (new OnAngleEnabled mechanism)
      for (int i = 0; i < ArrayMdl.NumBoxes; i++) CheckEnableAngle(i);

      // The iso-SPL flags are cleared before the restart so they are worked out again from the new
      // levels.
      MappingVM.ClearIsoSPLFlags(false);

      DataChanged();
      AcousticRestart(true);
      FrRespUpdate();
    }

    // From MappingView:
    private void LAC_Shown(object sender, EventArgs e)
    {
      // Raises and activates the form when it is first shown.
      BringToFront();
      Focus();
      Activate();
    }

    #region Ctl events part 2 - zoom buttons

    public void ZoomReset_Click()
    {
      // Resets the mapping view, then raises ZoomWinMapping by hand so bound controls show the new
      // zoom.
      ZoomReset(MappingVM.MappingPanel.panelText, MappingVM.MappingPanel.hsbHorShift, MappingVM.MappingPanel.vsbVerShift, MappingVM.PanelScale);
      MappingVM.OnPropertyChanged("ZoomWinMapping"); // does not flow in MVVM
      // The SPL-over-distance panel is repainted only when manual probes are the graph type.
      if (MappingVM.MappingGraphType == LACModel.MappingModel.GraphType.ManualProbes) 
        MappingVM.MappingPanel.splOverDistancePanelText.Refresh();
    }

    public void ZoomResetV_Click(object sender, EventArgs e)
    {
      ZoomReset(VenueVM.panelTextV, VenueVM.hsbHorShiftV, VenueVM.vsbVerShiftV, VenueVM.PanelScale);
      VenueVM.OnPropertyChanged("ZoomWinVenue");
    }

    /// <summary>
    /// Returns a view to zoom 1 with no shift: the scrollbars are hidden and centred at 50, and
    /// CalcAutoSize runs before the repaint so the panel draws at the fitted size.
    /// </summary>
    private void ZoomReset(DoubleBufferPanel panel, HScrollBar hsb, VScrollBar vsb, PanelScale panelScale)
    {
      panelScale.ZoomWin = 1f;
      hsb       .Visible = false;
      vsb       .Visible = false;
      hsb       .Value   = 50;
      vsb       .Value   = 50;
      panelScale.RwSh        = 0;
      panelScale.RhSh        = 0;

      panelScale.CalcAutoSize();
      panel     .Refresh();
    }

    #endregion

    public void HandleMouseWheel(MouseEventArgs e)
    {
      // Lets other controls pass their wheel events to the form's protected handler.
      this.OnMouseWheel(e);   // wrapper for a protected method..........................
    }

    /// <summary>
    /// In Mapping or Venue mode, a wheel over either drawing panel changes that view's zoom value
    /// and returns. In Config mode, a wheel over the layout panel moves the scale scrollbar by one
    /// step.
    /// </summary>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
      bool bMapping = false;
      bool bConfig = false;
      PanelScale panScale = null;
      bool bConfigMode = PanelVM.CurPanelMode == PanelVM.PanelModes.Config;
      bool bVenueMode   = PanelVM.CurPanelMode == PanelVM.PanelModes.Venue;

      if (bConfigMode)
      {
        ConfigVM.panelTextC.PointToClient(e.Location);
        // The hit test uses e.Location as it stands for both panels.
        if (ConfigVM.panelTextC.ClientRectangle.Contains(e.Location)) bConfig = true;
      }
      else
      {
        panScale = bVenueMode ? VenueVM.PanelScale : MappingVM.PanelScale;
        if (MappingVM.MappingPanel.panelText.ClientRectangle.Contains(e.Location) || 
             VenueVM.panelTextV          .ClientRectangle.Contains(e.Location))
        {
          bMapping = true;
          // The zoom value changes by 5 above Fmin and by 2 at or below it. A step down is taken
          // only from 3 or more, and a step up only from 90 or less, so with a step of 5 the value
          // stays within about -2 to 95.
          float mapZoom = bVenueMode ? VenueVM.ZoomWinVenue : MappingVM.ZoomWinMapping;

          // Change the size of the UniformGrid based on the wheel delta. 
          if (e.Delta < 0)
          {
            if (mapZoom >= 3)
            {
              if (mapZoom > Fmin) mapZoom -= 5;
              else             mapZoom -= 2;
            }
          }
          else
          { 
            if (mapZoom <= 90)
            {
              if (mapZoom > Fmin) mapZoom += 5;
              else             mapZoom += 2;
            }
          }

          // The venue view is set through SetVZoom and repainted here; the mapping view goes
          // through the view model.
          if (bVenueMode)
          {
            SetVZoom(mapZoom);
            VenueVM.panelTextV.Refresh();
          }
          else
            MappingVM.SetMappingZoom(mapZoom);
          return;
        }
      }

      // In Config mode no PanelScale is chosen, so neutral values of 1 stand in for the scale
      // fields.
      float zoomWin = bConfigMode ? 1 : panScale.ZoomWin;
      float boundingWidth = bConfigMode ? 1 : panScale.BoundingWidth;
      float boundingHeight = bConfigMode ? 1 : panScale.BoundingHeight;
      float zoomWinBefore = zoomWin;

      if (bMapping)
      {
        // Change the size of the UniformGrid based on the wheel delta. 
        if (e.Delta < 0) 
        { 
          // A notch down divides the scale by 1.1 while it is above 0.55 (0.6 gives about 0.545).
          // From 0.5 to 0.55 it snaps to 0.5 and the shift is centred; below 0.5 nothing changes.
          if (zoomWin > 0.55)
          {
            zoomWin /= 1.1F;
            panScale.RwSh = panScale.Delw * HorShift;
            panScale.RhSh = panScale.Delh * VerShift;
          }
          else if (zoomWin >= 0.5)
          {
            zoomWin = 0.5F;
            MappingVM.MappingPanel.hsbHorShift.Visible = false;
            MappingVM.MappingPanel.vsbVerShift.Visible = false;
            MappingVM.MappingPanel.hsbHorShift.Value = 50;
            MappingVM.MappingPanel.vsbVerShift.Value = 50;
            panScale.RwSh = 0;
            panScale.RhSh = 0;
          }
          if (zoomWin <= 1)
          {
            if (MappingVM.MappingPanel.hsbHorShift.Visible)
            {
              MappingVM.MappingPanel.hsbHorShift.Visible = false;
              MappingVM.MappingPanel.vsbVerShift.Visible = false;
            }
            if (VenueVM.hsbHorShiftV.Visible)
            {
              VenueVM.hsbHorShiftV.Visible = false;
              VenueVM.vsbVerShiftV.Visible = false;
            }
            // The SPL map is recalculated only in Mapping mode with SPL shown, and only when the
            // step brings the zoom from above 0.5 to below 1.
            if (PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping && MappingVM.InSPLMode && 
                zoomWinBefore > 0.5 && zoomWin < 1)
            {
              MappingVM.RestartWorker = true;
              DoRecalc = true;
              MappingVM.ColMapCalc(true);
            }
          }
        }
        else if (zoomWin < 5) 
        { 
          // A notch up multiplies the scale by 1.1 and caps it at 5; above 1 the shift scrollbars
          // are shown and brought to the front so the enlarged view can be panned.
          zoomWin *= 1.1F;
          if (zoomWin > 5) zoomWin = 5;
          if (zoomWin > 1 && !MappingVM.MappingPanel.hsbHorShift.Visible)
          { 
            MappingVM.MappingPanel.hsbHorShift.Visible = true;
            MappingVM.MappingPanel.vsbVerShift.Visible = true;
            MappingVM.MappingPanel.hsbHorShift        .BringToFront();
            MappingVM.MappingPanel.vsbVerShift        .BringToFront();
          }
          panScale.RwSh = panScale.Delw * HorShift;
          panScale.RhSh = panScale.Delh * VerShift;
        }

        panScale.ZoomWin        = zoomWin;
        panScale.BoundingWidth  = boundingWidth;
        panScale.BoundingHeight = boundingHeight;

        // Tell the User Control to repaint itself / update./ refresh.
        if      (PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping) MappingVM.MappingPanel.panelText.Refresh();
        else if (PanelVM.CurPanelMode == PanelVM.PanelModes.Venue)   VenueVM  .panelTextV  .Refresh();
        else                                                          ConfigVM .panelTextC  .Refresh();
      }
      else if (bConfig)     // no zoom for Layout Config Tab :-)
      {
        // The layout tab has no zoom; the wheel moves the scale scrollbar's value by one per notch
        // within its limits.
        int val = ConfigVM.vsbScale.Value;

        if (e.Delta < 0) 
        { 
          if (val > ConfigVM.vsbScale.Minimum) 
            val--;
        }
        else             
        { 
          if (val < ConfigVM.vsbScale.Maximum - ConfigVM.vsbScale.Minimum) 
            val++;
        }
        ConfigVM.Configuration_scroll(val, false);

        // Tell the User Control to repaint itself / update./ refresh.
        if (val != ConfigVM.vsbScale.Value) ConfigVM.panelTextC.Refresh();
      }

      base.OnMouseWheel(e);       // Works w/o this but just in case
    }     // OnMouseWheel

    public void TabVenue_Enter(object __ = null, EventArgs ___ = null)      // VisibleChanged event passes two args
    {
      // Entering the Venue tab applies the room colour and records the room panel's size for
      // drawing.
      VenueVM.panelRoomV.BackColor = LACUtilities.ColorUtility.Instance.GetDrawingColor(panRoomR, panRoomG, panRoomB);

      nPlaneWidth = VenueVM.panelRoomV.Width;
      nPlaneHeight = VenueVM.panelRoomV.Height;

      if (VenueVM.PanelScale.ZoomWin > 1)
        VenueVM.vsbVerShiftV.BackColor = LACUtilities.ColorUtility.Instance.GetDrawingColor("GrayColor");

      // Both flags are raised so the next paint recalculates the venue and its SPL map.
      refreshSPlMappingFirstTime = true;
      DoRecalc = true;
    }


    #region Execution-related
    /// <summary>
    /// Sets the SpBoxSelectionModBoxType for the given index and box type, resetting any options if necessary
    /// </summary>
    private void setArrayVMToMatchSpeakerType(int newBoxIndex, bool isFirstBoxInContainer)
    {
      List<string> boxTypeOptionsForSubType;
      if (!isFirstBoxInContainer)
      {
        // Later boxes in a container are limited to the options allowed for the default type that
        // follows the box's current type; the first box gets the full sub list.
        getGroundSubwooferBoxOptions(getDefaultBoxTypeForGivenFirstBoxInContainer(ArrayMdl.Speakers[newBoxIndex].Type), out boxTypeOptionsForSubType);
      }
      else
      {			
				boxTypeOptionsForSubType = LACModel.MappingModel.strBoxTypesSub;
			}
      // _bSetAll is raised only for the duration of the combo update.
      _bSetAll = true;
      ArrayVM.Speakers[newBoxIndex].cbSubsArr.SetOptionsAndValueIfDifferent(GetStrType(ArrayMdl.Speakers[newBoxIndex].Type), boxTypeOptionsForSubType.ToArray());
      _bSetAll = false;
    }

    /// <summary>
    /// Every container takes the first container's boxes (type, orientation, level); the layout
    /// follows and the delays start again from 0.
    /// </summary>
    public void MakeAllContainersSameAsFirst()
    {
      // With nSubsNum 4, box 9 copies box 1 (9 % 4). Box i % n == 0 is treated as the first box of
      // its container, and i % n == n - 1 as the last, which is passed on to SetBoxData.
      int n = MappingGSoEMdl.nSubsNum;
      for (int i = n; i < ArrayMdl.NumBoxes; i++)
      {
        cloneSpeakerInArray(i % n, i);
        ArrayMdl.Speakers[i].Orientation = ArrayMdl.Speakers[i % n].Orientation;
        setArrayVMToMatchSpeakerType(i, i % n == 0);
        ConfigVM.SetBoxData(i, false, i % n == n - 1);
      }
      RelaySubContainers();
      DataChanged();
      AcousticRestart(true);
    }

    public bool Ncont_Leave(int N)
    {
      // An unchanged count is accepted with no work.
      if (N == MappingGSoEMdl.NumContainers) return true;

      int nNumCont_old = MappingGSoEMdl.NumContainers;

      if (MappingVM.BgWorkerSPL.IsBusy)      // just in case ???
        MappingVM.BgWorkerSPL.CancelAsync();

      // A single container gets a fixed spacing, and the spacing text is rebuilt.
      if (N == 1) // like in ColMapping_Enter
      {
        this.MappingGSoEMdl.ContDistance = 3.0478513f;
        MappingGSoEVM.Spacing.ConstructText(LAC.Form03);
      }
      else if (!LACUtilities.MathHelper.InRange(1, N, 12))
      {
        // Counts outside 1..12 are rejected: the old count is restored on the model and the
        // control, NumBoxes is derived again from it, and false is returned so the field is kept.
        MappingGSoEVM.NumContainers.Value = 0;
        LACUtilities.BaseMessageBox.Show("You can only use 1 to 12 containers.", "WRONG NUMBER OF CONTAINERS!",
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        MappingGSoEMdl.numSubStacks = nNumCont_old;
        MappingGSoEVM.NumContainers.Value = MappingGSoEMdl.numSubStacks;
          // kind of redundant but now the text property is updated
        ArrayMdl.NumBoxes = MappingGSoEMdl.nSubsNum * MappingGSoEMdl.numSubStacks;
          // ...just in case
        OnPropertyChanged("Value"); // model not notified about text change
        return false;
      }

      // Checks each container boundary: when the height of the first box of the previous container
      // times the boxes per container exceeds ContDistance, a warning is shown and N falls back to
      // the current count.
      if (MappingMdl.SubSpacingCtoC && N > 1 && ! ArrayMdl.HorizontalGSoEBoxes)     // if old .lac, set automatically
      {
        for (int i = 1; i < N; i++)  //        CrashLog 101980635
          if (RiggingSpeakerModel.BoxHeight(ArrayMdl.Speakers[(i - 1) * MappingGSoEMdl.NumSubsPerContainer], ConfigVM.Data, false) *
              MappingGSoEMdl.NumSubsPerContainer > MappingGSoEMdl.ContDistance)
          {
            LACUtilities.BaseMessageBox.Show("The spacing is not sufficient given the number of Containers used.", "WARNING",
              MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Switch2panelRoom();     //    CrashLog 101980635
            MappingGSoEVM.NumContainers.Value = MappingGSoEMdl.numSubStacks;
            MappingVM.MappingPanel.PanelRoom.Refresh();
            N = MappingGSoEMdl.numSubStacks;
            break;
          }
      }

      if (MappingGSoEMdl.NumContainers > 0 && N > 0)
      { // not to mention assuming equal numbers of boxes per container, 
        // even when N decreases we need to clear speakers...

          if (MappingGSoEMdl.NumContainers >= N)
            for (int k = MappingGSoEMdl.NumContainers - 1; k >= N; k--)  // correct
            {
              int i = k * MappingGSoEMdl.NumSubsPerContainer;
              for (int j = 0; j < MappingGSoEMdl.NumSubsPerContainer; j++)
                ArrayMdl.Speakers[i + j].Type = (LACModel.BoxTypes)(-1);
              dataContSubs[k] = (LACModel.BoxTypes)(-1);
            }
          else
            for (int k = MappingGSoEMdl.NumContainers; k < N; k++)
            {
              int i = k * MappingGSoEMdl.NumSubsPerContainer;
              LACModel.BoxTypes bt2 = getDefaultBoxTypeForGivenFirstBoxInContainer(ArrayMdl.BoxZero.Type);
              ArrayMdl.Speakers[i].Type = bt2;
              for (int j = 0; j < MappingGSoEMdl.NumSubsPerContainer; j++)
              {
                var thisSubIndex = i + j;
                ArrayMdl.Speakers[thisSubIndex].Type = bt2;
                setArrayVMToMatchSpeakerType(thisSubIndex, j == 0);
                ConfigVM.SetBoxData(thisSubIndex, false,
                                                  j == MappingGSoEMdl.NumSubsPerContainer - 1);
              }
              dataContSubs[k] = ArrayMdl.Speakers[i].Type;
            }
      }

      MappingGSoEMdl.numSubStacks = N;
      MappingGSoEVM.NumContainers.Value = MappingGSoEMdl.numSubStacks;
      // The box count is derived from the new container count and must be set before BoxesInit
      // rebuilds the arrays.
      ArrayMdl.NumBoxes = MappingGSoEMdl.NumSubsPerContainer * MappingGSoEMdl.NumContainers;

      int Nd1, Nd2;
      Nd1 = (N > MappingGSoEMdl.numSubStacks) ? (MappingGSoEMdl.numSubStacks * MappingGSoEMdl.nSubsNum) : (N * MappingGSoEMdl.nSubsNum);
      Nd2 = (N > MappingGSoEMdl.numSubStacks) ? (N * MappingGSoEMdl.nSubsNum) : (MappingGSoEMdl.numSubStacks * MappingGSoEMdl.nSubsNum);

      for (int i = Nd1; i < Nd2; i++)        // Angular Sub Speaker
      {
        ArrayMdl.Speakers[i].Orientation = true;
        ArrayMdl.Speakers[i].Polarity = true;
      }

      ArrayMdl.HorDistTop = 0;
      DoRecalc = true;
      // DoRecalc is raised around the rebuild and the redraw and lowered afterwards.
      BoxesInit();    // Reset Arrays
      ConfigVM.CalcBoxes();    // Redraw Array

      MappingGSoEVM.SubwooferArrayLength.ConstructText(LAC.Form03);
      // The array's vertical top is set to half the height of the rebuilt stack, above the origin,
      // so the stack is centred vertically.
      ArrayMdl.VerDistTop = -ArrayMdl.LastSpkY / 2;
      DoRecalc = false;

      // The delays are reset after the layout changes, so values from the old geometry are not
      // kept.
      ResetDelays();
      Switch2panelRoom();     //    CrashLog 101980635
      MappingVM.MappingPanel.PanelRoom.Refresh();
      return true;
    }

    /// <summary>
    /// Fully copies speaker data from one index in the ArrayModel to another
    /// </summary>
    private void cloneSpeakerInArray(int fromIndex, int toIndex)
    {
      // Orientation is not among the copied fields; MakeAllContainersSameAsFirst copies it itself.
      if (fromIndex != toIndex)
      {
        ArrayMdl.Speakers[toIndex].Type = ArrayMdl.Speakers[fromIndex].Type;
        ArrayMdl.Speakers[toIndex].Del = ArrayMdl.Speakers[fromIndex].Del;
        ArrayMdl.Speakers[toIndex].DelDisp = ArrayMdl.Speakers[fromIndex].DelDisp;

        ArrayMdl.Speakers[toIndex].AngPin = ArrayMdl.Speakers[fromIndex].AngPin;
        ArrayMdl.Speakers[toIndex].AngDeg = ArrayMdl.Speakers[fromIndex].AngDeg;
        ArrayMdl.Speakers[toIndex].Att = ArrayMdl.Speakers[fromIndex].Att;
      }
    }

    /// <summary>
    /// Gets type of units that should be used for ground subwoofer stack corresponding to the given value for the main
    /// speaker box type at the bottom of the container
    /// </summary>
    private LACModel.BoxTypes getDefaultBoxTypeForGivenFirstBoxInContainer(LACModel.BoxTypes boxTypeOfFirstBox)
    {
      // The mapping from the first box's type to the stack's type comes from the SpeakerMapping
      // singleton.
      return SpeakerMapping.Instance.BoxTypeMap(boxTypeOfFirstBox);
    }


    #endregion

  }
}
