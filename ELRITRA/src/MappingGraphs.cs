using System.Windows.Forms;

namespace ELRITRA
{
	/// <summary>
	/// The mapping panel's WinForms controls (MappingVM.MappingPanel): the room graph (PanelRoom,
	/// or GLwin for the SPL colour map) inside panelText, which holds the axis labels and the
	/// shift bars; the SPL-over-distance graph inside splOverDistancePanelText; the legend inside
	/// panelLegendText. The host takes panelText, splOverDistancePanelText and panelLegendText
	/// into its own panels.
	/// </summary>
	public partial class MappingGraphs : UserControl
	{
		private readonly MappingVM _vm;
		private readonly LAC _lac;

		public MappingGraphs(MappingVM vm, LAC lac)
		{
			_vm = vm;
			_lac = lac;
			InitializeComponent();
			// The view model draws every panel: the room graph or the SPL map, the axis labels
			// around them, the SPL-over-distance graph with its labels, and the legend.
			PanelRoom.Paint += vm.MappingPanel_Paint;
			GLwin.Draw += vm.GLwin_Draw;
			panelText.Paint += vm.PanelText_Paint;
			splOverDistancePanelRoom.Paint += vm.SplOverDistancePanelRoom_Paint;
			splOverDistancePanelText.Paint += vm.SplOverDistancePanelText_Paint;
			panelLegend.Paint += vm.PanelLegend_Paint;
			panelLegendText.Paint += vm.PanelLegendText_Paint;
			// A right click on the room graph or the SPL map opens the probe menu (with Copy to Clipboard) at that point.
			PanelRoom.ContextMenuStrip = GLwin.ContextMenuStrip = lac.contMenuFR1;
			PanelRoom.MouseDown += lac.ProbeMenu_MouseDown;
			GLwin.MouseDown += lac.ProbeMenu_MouseDown;
		}

		private void HsbHorShift_Scroll(object sender, ScrollEventArgs e)
		{
			// The bar runs from 0 (left end of the graph in view) to 100 (right end); 50 is the
			// centre a zoom starts from.
			_lac.HorShift = e.NewValue / 100f;
			_vm.PanelScale.RwSh = _vm.PanelScale.Delw * _lac.HorShift;
			panelText.Refresh();
		}

		private void VsbVerShift_Scroll(object sender, ScrollEventArgs e)
		{
			// The bar's top (0) shows the top of the graph, where the shift is largest.
			_lac.VerShift = (100 - e.NewValue) / 100f;
			_vm.PanelScale.RhSh = _vm.PanelScale.Delh * _lac.VerShift;
			panelText.Refresh();
		}
	}
}
