using Util = LACUtilities.ModelUtilities;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
	/// <summary>
	/// The venue page: one VenuePlaneVM per plane in use, the selected plane, the range finder's
	/// texts, the zoom, and the WinForms graph of the venue (panelRoomV inside panelTextV, which
	/// holds the axis texts and the shift bars).
	/// </summary>
	public class VenueVM : VMBase
	{
		public const int MaxPlanes = VenueModel.MaxPlanes;

		public VenueModel _model;
		private int _selectedPlaneIndex = -1;
		private string _rngXStr = "", _rngYStr = "";
		private bool _showPlaneLabels = true, _isVenueLocked;

		public ObservableCollection<VenuePlaneVM> PlaneList { get; } = new ObservableCollection<VenuePlaneVM>();
		public PanelScale PanelScale;
		public DoubleBufferPanel panelRoomV;
		public DoubleBufferPanel panelTextV;
		public HScrollBar hsbHorShiftV;
		public VScrollBar vsbVerShiftV;
		public TextBox tbMess;

		public VenueVM(VenueModel model, LAC lac) : base(lac)
		{
			_model = model;
			InitializeComponent();
			PanelScale = new PanelScale(lac, panelRoomV);
			UpdatePlanes();
		}

		private void InitializeComponent()
		{
			tbMess = new TextBox { Location = new Point(0, 0), Name = "tbMess", Size = new Size(580, 20), Visible = false };
			panelRoomV = new DoubleBufferPanel
			{
				Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
				BorderStyle = BorderStyle.FixedSingle,
				Location = new Point(25, 14),
				Name = "panelRoomV",
				Size = new Size(580, 410)
			};
			panelRoomV.Controls.Add(tbMess);
			// Copy to Clipboard and the venue geometry's copy and paste.
			panelRoomV.ContextMenuStrip = _lac.contMenuVenue;
			hsbHorShiftV = new HScrollBar
			{
				Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
				Location = new Point(25, 14),
				Name = "hsbHorShiftV",
				Size = new Size(563, 17),
				Value = 50,
				Visible = false
			};
			hsbHorShiftV.Scroll += HsbHorShiftV_Scroll;
			vsbVerShiftV = new VScrollBar
			{
				Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right,
				Location = new Point(588, 14),
				Name = "vsbVerShiftV",
				Size = new Size(17, 410),
				Value = 50,
				Visible = false
			};
			vsbVerShiftV.Scroll += VsbVerShiftV_Scroll;
			panelTextV = new DoubleBufferPanel { Location = new Point(0, 0), Name = "panelTextV", Size = new Size(620, 450) };
			panelTextV.Controls.Add(hsbHorShiftV);
			panelTextV.Controls.Add(vsbVerShiftV);
			panelTextV.Controls.Add(panelRoomV);
			panelTextV.Paint += PanelTextV_Paint;
		}

		/// <summary>The index of the selected plane, -1 for none.</summary>
		public int SelectedPlaneIndex
		{
			get { return _selectedPlaneIndex; }
			set
			{
				if (_selectedPlaneIndex == value) return;
				_selectedPlaneIndex = value;
				OnPropertyChanged();
				panelRoomV.Refresh();
			}
		}

		/// <summary>The range finder's position in metres.</summary>
		public float RngX => _model.RangeFinderPt.X;
		public float RngY => _model.RangeFinderPt.Y;

		public string RngXStr
		{
			get { return _rngXStr; }
			set { if (_rngXStr == value) return; _rngXStr = value; OnPropertyChanged(); }
		}

		public string RngYStr
		{
			get { return _rngYStr; }
			set { if (_rngYStr == value) return; _rngYStr = value; OnPropertyChanged(); }
		}

		/// <summary>A rejected entry: the text shows the range finder's stored coordinate again.</summary>
		public void RevertRngStr(bool isX)
		{
			string text = ((isX ? RngX : RngY) * UnitsCF).ToString(Form01) + LengthSym;
			if (isX) RngXStr = text;
			else RngYStr = text;
		}

		public float ZoomWinVenue
		{
			get { return PanelScale.ZoomWin; }
			set
			{
				if (PanelScale.ZoomWin == value) return;
				PanelScale.ZoomWin = value;
				bool zoomed = value > 1f;
				hsbHorShiftV.Visible = vsbVerShiftV.Visible = zoomed;
				panelTextV.Refresh();
			}
		}

		public bool ShowArray
		{
			get { return _model.ShowArray; }
			set { if (_model.ShowArray == value) return; _model.ShowArray = value; OnPropertyChanged(); panelRoomV.Refresh(); }
		}

		public bool ShowPlaneLabels
		{
			get { return _showPlaneLabels; }
			set { if (_showPlaneLabels == value) return; _showPlaneLabels = value; OnPropertyChanged(); panelRoomV.Refresh(); }
		}

		/// <summary>Locked planes keep their handles still.</summary>
		public bool IsVenueLocked
		{
			get { return _isVenueLocked; }
			set { if (_isVenueLocked == value) return; _isVenueLocked = value; _model.LockPlanes = value; OnPropertyChanged(); }
		}

		/// <summary>The plane list follows the model: one view model per plane in use.</summary>
		public void UpdatePlanes()
		{
			while (PlaneList.Count > _model.NumPlanes)
				PlaneList.RemoveAt(PlaneList.Count - 1);
			while (PlaneList.Count < _model.NumPlanes)
				PlaneList.Add(new VenuePlaneVM(PlaneList.Count, _lac, _model));
			foreach (var plane in PlaneList)
				plane.UpdateCoordinates();
			if (_selectedPlaneIndex >= PlaneList.Count)
				SelectedPlaneIndex = PlaneList.Count - 1;
			UpdateCanHidePlanes();
		}

		/// <summary>The last shown audience plane cannot be hidden.</summary>
		public void UpdateCanHidePlanes()
		{
			int shown = PlaneList.Count(p => !p.IsHidden);
			foreach (var plane in PlaneList)
				plane.CanHide = plane.IsHidden || shown > 1;
		}

		/// <summary>
		/// A new plane after the last one (at most MaxPlanes): it continues from the last plane's
		/// rear corner, as long again and at the same slope; the first plane is a floor in front of
		/// the array. The new plane is selected.
		/// </summary>
		public void AddPlane()
		{
			int n = _model.NumPlanes;
			if (n >= MaxPlanes) return;
			var plane = _model.VenuePlanes[n];
			plane.PlaneType = PlaneTypeEnum.Audience;
			plane.IsHidden = false;
			if (n == 0)
			{
				plane.P1F.Set(2f, 0f);
				plane.P2F.Set(30f, 0f);
			}
			else
			{
				var last = _model.VenuePlanes[n - 1];
				float dx = last.P2F.X - last.P1F.X, dy = last.P2F.Y - last.P1F.Y;
				if (dx == 0 && dy == 0) dx = 10f;
				plane.P1F.Set(last.P2F.Get());
				plane.P2F.Set(last.P2F.X + dx, last.P2F.Y + dy);
			}
			_model.NumPlanes = n + 1;
			UpdatePlanes();
			SelectedPlaneIndex = n;
			PlanesChanged();
		}

		/// <summary>
		/// Removes a plane; the later ones move up, probes on it are cleared and those on later
		/// planes follow their plane. At least one plane stays.
		/// </summary>
		public void DeletePlane(int index)
		{
			int n = _model.NumPlanes;
			if (n <= 1 || index < 0 || index >= n) return;
			for (int t = 0; t < VenueModel.NumProbes; t++)
			{
				var probe = _model.FreqProbes[t];
				if (probe.plane == index) probe.Clear();
				else if (probe.plane > index) probe.plane--;
			}
			for (int i = index; i < n - 1; i++)
				CopyPlane(_model.VenuePlanes[i + 1], _model.VenuePlanes[i]);
			var freed = _model.VenuePlanes[n - 1];
			freed.P1F.Set(0f, 0f);
			freed.P2F.Set(0f, 0f);
			freed.IsHidden = false;
			_model.NumPlanes = n - 1;
			UpdatePlanes();
			SelectedPlaneIndex = Math.Min(index, n - 2);
			PlanesChanged();
		}

		private static void CopyPlane(VenuePlaneModel from, VenuePlaneModel to)
		{
			to.P1F.Set(from.P1F.Get());
			to.P2F.Set(from.P2F.Get());
			to.ColorArgb = from.ColorArgb;
			to.PlaneType = from.PlaneType;
			to.IsHidden = from.IsHidden;
			to.IsStandingHt = from.IsStandingHt;
		}

		// The maps worked out over the old planes are stale.
		private void PlanesChanged()
		{
			_lac.MappingVM?.ClearIsoSPLFlags(false);
			if (_lac.MappingVM != null && _lac.MappingVM.InSPLMode)
				_lac.AcousticRestart(true);
			panelTextV.Refresh();
			_lac.DataChanged();
		}

		/// <summary>
		/// A corner typed into the venue table: n1 the plane, n2 the field (0 front X, 1 front Y,
		/// 2 rear X, 3 rear Y, 4 width), d the value in display units (degrees for an angle).
		/// </summary>
		public void PlaneCoordsChanged(int n1, int n2, float d)
		{
			if (n1 < 0 || n1 >= PlaneList.Count) return;
			var plane = PlaneList[n1];
			// The number the field shows, given back (the focus only passed through), changes
			// nothing, so the stored value keeps the digits the field rounds away.
			string[] shown = { plane.FrontX, plane.FrontY, plane.RearX, plane.RearY, plane.PlaneWidth };
			if (shown[Math.Min(n2, 4)].NumberWithoutUnits() == d) return;
			string text = d.ToString(Local.CultureNumberProvider);
			switch (n2)
			{
				case 0: plane.FrontX = text; break;
				case 1: plane.FrontY = text; break;
				case 2: plane.RearX = text; break;
				case 3: plane.RearY = text; break;
				default: plane.PlaneWidth = text; break;
			}
		}

		/// <summary>The plane nearest the click (within 8 pixels); otherwise the selection stays.</summary>
		public int ClickedPlane(MouseEventArgs e)
		{
			PointF pt = PanelScale.ToModel(e.Location);
			float reach = PanelScale.Xint > 0 ? 8f / PanelScale.Xint / UnitsCF : 0f;
			int best = _selectedPlaneIndex;
			float bestDist = reach;
			for (int i = 0; i < _model.NumPlanes; i++)
			{
				var plane = _model.VenuePlanes[i];
				if (plane.IsHidden) continue;
				float d = Util.PntToSegmentDistance(pt.X, pt.Y, plane.P1F.X, plane.P1F.Y, plane.P2F.X, plane.P2F.Y);
				if (d <= bestDist)
				{
					bestDist = d;
					best = i;
				}
			}
			return best;
		}

		/// <summary>
		/// Hover over the planes' handles and lines at a pointer position (display units): true
		/// when any plane's hover state changed, so the graph must be drawn again.
		/// </summary>
		public bool CheckHandlesHover(PointF mousePos, float dst)
		{
			bool changed = false;
			for (int i = 0; i < PlaneList.Count; i++)
				changed |= PlaneList[i].CheckHandlesHover(_model.VenuePlanes[i], mousePos, dst);
			return changed;
		}

		public void VenuePanel_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.Clear(panelRoomV.BackColor);
			_lac.DrawGrid(e.Graphics, true);
			DrawVenueGraph(e.Graphics);
		}

		// The axis texts sit at the room's left edge and its bottom margin in the text panel. A
		// Copy to Clipboard first records the graph as a picture for the clipboard.
		private void PanelTextV_Paint(object sender, PaintEventArgs e)
		{
			if (_lac.bClipboard)
			{
				_lac.CreateVenueMetafile(e.Graphics);
				_lac.PutMetafileOnClipboard(panelTextV);
			}
			_lac.DrawTextM(e.Graphics, true, panelRoomV.Left, panelTextV.Height - panelRoomV.Bottom, panelRoomV, panelTextV, false);
		}

		/// <summary>
		/// The venue over the grid: the array (when shown), the planes and the probes; then the
		/// selected or hovered plane in red with the planes' numbers (in the axis texts' colour,
		/// black in a copy), and the range finder when corners are given from it.
		/// </summary>
		public void DrawVenueGraph(Graphics gr)
		{
			if (PanelScale.BoundingWidth == 0f) PanelScale.CalcAutoSize();
			_lac.DrawBoxesAndPlanes(gr, true, PanelScale.ViewMinX, PanelScale.ViewMinY);
			_lac.DrawFreqProbes2(gr, true, PanelScale.ViewMinX, PanelScale.ViewMinY);
			Brush brush = _lac.bClipboard ? Brushes.Black : _lac.annotationBrush;
			using (var font = new Font("Arial", 8f))
			using (var pen = new Pen(Color.Red, 4f))
			{
				for (int i = 0; i < _model.NumPlanes && i < PlaneList.Count; i++)
				{
					var plane = _model.VenuePlanes[i];
					if (plane.IsHidden || !plane.IsUsed) continue;
					var vm = PlaneList[i];
					PointF a = PanelScale.ToPanel(plane.P1F.X, plane.P1F.Y), b = PanelScale.ToPanel(plane.P2F.X, plane.P2F.Y);
					if (i == _selectedPlaneIndex || vm.IsHilited || vm.OnFrontHandle || vm.OnRearHandle || vm.OnMoveHandle)
						gr.DrawLine(pen, a, b);
					if (ShowPlaneLabels)
						gr.DrawString(vm.Number.ToString(), font, brush, (a.X + b.X) / 2, (a.Y + b.Y) / 2 - font.GetHeight(gr) - 2);
				}
			}
			if (!_model.IsDisplayCoordinates)
			{
				PointF r = PanelScale.ToPanel(RngX, RngY);
				using (var pen = new Pen(Color.DarkOrange, 2f))
				{
					gr.DrawLine(pen, r.X - 6, r.Y, r.X + 6, r.Y);
					gr.DrawLine(pen, r.X, r.Y - 6, r.X, r.Y + 6);
				}
			}
		}

		// The bars run from 0 to 100: the share of the pan range the zoomed window is shifted by.
		private void HsbHorShiftV_Scroll(object sender, ScrollEventArgs e)
		{
			PanelScale.RwSh = PanelScale.Delw * e.NewValue / 100f;
			panelTextV.Refresh();
		}

		private void VsbVerShiftV_Scroll(object sender, ScrollEventArgs e)
		{
			PanelScale.RhSh = PanelScale.Delh * (100 - e.NewValue) / 100f;
			panelTextV.Refresh();
		}
	}
}
