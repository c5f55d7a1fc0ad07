/*
 * Hosts the mapping tab. It binds the control to the main window's mapping view model and shows or
 * hides the graph, prediction, measurement and GSoE hosts for the current mode. It embeds Windows
 * Forms drawing panels (room, SPL over distance, legend, polar plot, frequency response) in the
 * wf* hosts and sizes them once the control loads. The cabinet list box is grouped by
 * ListBoxIndex, and a selection is widened to whole EQ groups, which sets GroupSelectStatus for
 * the grouping and gain controls. Spin buttons and focus-loss handlers pass edits to the Lac
 * object's scroll and leave handlers, then raise property changes so the bindings refresh. The
 * constructor uses MainWindow.ViewModel and Lac, so both must exist before the panel is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ELRITRA;
using System.Windows.Forms.Integration;
using System.Windows.Data;
using ELRITRA.ViewModel;
using LACUtilities;
using LACModel;
using LAC3.Utilities;

namespace LAC3
{
    public partial class MappingPanel : UserControl
    {
        /// <summary>
        /// Set by Label_PreviewMouseDown just before the list selection changes.
        /// CabinetListBox_SelectionChanged treats any change without it as a click on empty space
        /// and clears the selection, and it resets the flag after each change it accepts.
        /// </summary>
        private bool IsIndexSelected = false;
        /// <summary>
        /// The last EQ window returned by the window manager in EqBtn_Click. RefreshEQPanelWindow
        /// closes it, and its Closed event is hooked at most once at a time.
        /// </summary>
        private LACWindow EqWindow;
        /// <summary>
        /// Set when the EQ window closes. The next accepted list selection change first drops the
        /// old selection, then clears this flag.
        /// </summary>
        private bool EqWindowOperation = false;
        /// <summary>
        /// Slider units per smoothing step. Smoothing.Number 2 is shown as slider value 50, and
        /// slider value 50 converts back to 2.
        /// </summary>
        private readonly double smoothingScale = 25.0;

        /// <summary>
        /// Every Lac and MainVM access goes through this cast. It yields null when the
        /// application's main window is not a MainWindow.
        /// </summary>
        protected static MainWindow MainWindow => System.Windows.Application.Current.MainWindow as MainWindow;

        /// <summary>
        /// The command is static, so one instance serves every panel. In this static initializer
        /// the name MainVM binds to the type, not the instance property, so DoResetDelays is called
        /// without a panel instance.
        /// </summary>
        public static readonly ICommand ResetDelaysCommand = new RelayCommand(
            o => MainVM.DoResetDelays());

        /// <summary>
        /// Returns the panel held in the main window's mappingPanel field, which is not necessarily
        /// this object.
        /// </summary>
        private static MappingPanel Instance()
        {
            return MainWindow.mappingPanel;
        }

        /// <summary>
        /// Default view of the list's ItemsSource. WPF hands back the same view for the same
        /// source, so grouping added to it persists and Refresh re-runs the grouping.
        /// </summary>
        private CollectionView CollectionView => (CollectionView)CollectionViewSource.GetDefaultView(CabinetListBox.ItemsSource);

        /// <summary>
        /// Null unless DataContext holds a MappingVM. In design mode the constructor never sets it.
        /// </summary>
        public MappingVM ViewModel => DataContext as MappingVM;

        public LAC Lac => MainWindow.Lac;

        public MainVM MainVM => MainWindow.ViewModel;

        public MappingPanel()
        {
            // DesignerProperties.GetIsInDesignMode avoids an error that occurs when
            // trying to design in Visual Studio's designer
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Assigned before InitializeComponent, so the XAML bindings see the view model as
                // the elements are created.
                DataContext = this.MainVM.MappingVM;
            }

            InitializeComponent();

            DDASPL.Visibility = Visibility.Hidden;  // This would be better in XAML, but would require further passing of ModeVis, etc.
            // The GSoE panel gets its own view model from Lac instead of inheriting the mapping
            // view model.
            gsoePanel.DataContext = Lac.MappingGSoEVM;
            // Sets the starting visibilities. The mode-change handlers below call it again later.
            ShowHostsForMode();

            // Grouping needs CabinetListBox.ItemsSource, which exists only after
            // InitializeComponent.
            AddGrouping();

            if (Lac != null)
            {
                // A groups reset re-raises each cabinet's EQ properties and clears the selections
                // through UpdateGrouping.
                Lac.GroupsReset += Lac_GroupsReset;
            }

            // Refresh the collection view if the number of cabinets changes, to refresh the grouping
            Lac.ArrayVM.CabinetListChanged += (o, e) =>
            {
                CollectionView.Refresh();
            };

            // Outside Studio clusters, hover highlighting follows Lac.SelectedRay. Every cabinet,
            // frame and accessory hover flag is cleared, then the cabinet at SelectedRay is lit.
            // -1, which Grid_MouseLeave sets, lights none. Studio clusters set the flags directly
            // in Grid_MouseEnter instead.
            Lac.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(Lac.SelectedRay) &&
                    Lac.ArrayMdl.ClusterType != ClusterType.Studio)
                {
                    Lac.ArrayVM.CabinetList.ToList()
                        .ForEach(c => {
                            c.ShowHoverEffect = false;
                            c.ShowHoverEffectOnFrame = false;
                            c.AccessoryVM.ShowHoverEffect = false;
                        });
                    if(Lac.SelectedRay != -1)
                    {
                        // SelectedRay is used as a position in CabinetList, so it must be -1 or a
                        // valid list index.
                        Lac.ArrayVM.CabinetList[Lac.SelectedRay].ShowHoverEffect = true;
                    }
                }
            };

            ViewModel.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(ViewModel.MappingGraphType))
                {
                    // The spectrum bar is visible only in SPL mode, and it collapses otherwise.
                    dbSpectrum.Visibility = ViewModel.InSPLMode ? Visibility.Visible : Visibility.Collapsed;                    
                    ShowHostsForMode();
                }
                else if (e.PropertyName == nameof(ViewModel.PredictionSelected))
                {
                    ShowHostsForMode();
                }
                else if(e.PropertyName == nameof(ViewModel.IsPredectionExpanded))
                {
                    // The prediction row animates open or closed on each toggle. A smaller value
                    // is passed in GSoE or SPL-over-distance mode than in the other modes.
                    GridLengthAnimation.AnimateGridRowExpandCollapse(predictionRow, ViewModel.IsPredectionExpanded,(ViewModel.IsGSoE || ViewModel.InSPLOverDistanceMode)?20:200);
                }
            };

            MainVM.ProjectLoaded += (o, e) =>
            {
                // EQ groups may differ after a load or a change in box count, so each cabinet's
                // gain visibility is recomputed.
                ResetGainVisibilities();
            };

            Lac.ArrayVM.BoxesChanged += (o, e) =>
            {
                ResetGainVisibilities();
            };

            ViewModel.InitializeSLPOverDistance();
        }

        /// <summary>
        /// The graph host of the chosen graph (room graph or SPL map, or SPL over distance), the
        /// prediction or the measurement panel below it, and the ground subs' fields when the
        /// array is ground subs on end.
        /// </summary>
        private void ShowHostsForMode()
        {
            // The two graph hosts and the two lower panels swap with Hidden, which keeps their
            // layout space. The GSoE panel uses Collapsed, which frees its space when not shown.
            mappingPanel.Visibility = ViewModel.InSPLOverDistanceMode ? Visibility.Hidden : Visibility.Visible;
            splOverDistanceHost.Visibility = ViewModel.InSPLOverDistanceMode ? Visibility.Visible : Visibility.Hidden;
            predictionPanel.Visibility = ViewModel.PredictionSelected ? Visibility.Visible : Visibility.Hidden;
            measurementPanel.Visibility = ViewModel.PredictionSelected ? Visibility.Hidden : Visibility.Visible;
            gsoePanel.Visibility = ViewModel.IsGSoE ? Visibility.Visible : Visibility.Collapsed;
        }

        public void Lac_GroupsReset(object sender, EventArgs e)
        {
            UpdateGrouping();
        }

        public void AddGrouping()
        {
            // When the view cannot group, nothing is added and the list stays flat.
            if (CollectionView.CanGroup)
            {
                // Each call adds another description, so calling this twice would nest a second
                // grouping level.
                CollectionView.GroupDescriptions.Add(new PropertyGroupDescription("ListBoxIndex"));
            }
        }

        private void RemoveGrouping()
        {
            CollectionView.GroupDescriptions.Clear();
        }

        /// <summary>
        /// Handles Loaded, once the Forms panels and the list's template exist. It places the text
        /// panels at their hosts' origin and widens the room panels on high-DPI screens. It then
        /// sizes each text panel to its host while keeping the room panel's margin, and wires
        /// mouse, wheel and key events. Last it sets up the legend, the polar plot and the
        /// frequency-response graph.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            //resize to fit control panel:
            ViewModel.MappingPanel.panelText.Location = new System.Drawing.Point(0, 0);  //lower left corner to overlay the form properly
            ViewModel.MappingPanel.splOverDistancePanelText.Location = new System.Drawing.Point(0, 0);
            wfMappingPanel.Controls.Add(ViewModel.MappingPanel.panelText);
            wfSPLOverDistance.Controls.Add(ViewModel.MappingPanel.splOverDistancePanelText);

            //monitor scaling for high resolution screens:
            double mag = 1.0;
            // Without an application or main window, mag stays 1.0 and no DPI scaling is done.
            Application app = Application.Current;
            if (app != null && app.MainWindow != null)
            {
                mag = app.MainWindow.XMagnification();
            }
            // The room panels' left offset and their gaps to the text panels grow by mag. For mag
            // 1.5, X 10, text height 500 and room height 450: X becomes 15 and the room height
            // becomes 500 - 75 = 425.
            if (mag > 1.0)
            {
                int xloc = ViewModel.MappingPanel.PanelRoom.Location.X;
                int yloc = ViewModel.MappingPanel.PanelRoom.Location.Y;
                ViewModel.MappingPanel.PanelRoom.Location = new System.Drawing.Point((int)(xloc * mag), yloc);
                int xloc_spl = ViewModel.MappingPanel.splOverDistancePanelRoom.Location.X;
                int yloc_spl = ViewModel.MappingPanel.splOverDistancePanelRoom.Location.Y;
                ViewModel.MappingPanel.splOverDistancePanelRoom.Location = new System.Drawing.Point((int)(xloc_spl * mag), yloc_spl);
                int diff_height = ViewModel.MappingPanel.panelText.Height - ViewModel.MappingPanel.PanelRoom.Height;
                int diff_width = ViewModel.MappingPanel.panelText.Width - ViewModel.MappingPanel.PanelRoom.Width;
                int diff_height_spl = ViewModel.MappingPanel.splOverDistancePanelText.Height - ViewModel.MappingPanel.splOverDistancePanelRoom.Height;
                int diff_width_spl = ViewModel.MappingPanel.splOverDistancePanelText.Width - ViewModel.MappingPanel.splOverDistancePanelRoom.Width;
                ViewModel.MappingPanel.PanelRoom.Height = ViewModel.MappingPanel.panelText.Height - (int)(diff_height * mag);  // panel needs to include text
                // The width also gives up the added left offset. With text width 800, room width
                // 760 and X 10 at mag 1.5, the room width becomes 800 - (60 + 5) = 735.
                ViewModel.MappingPanel.PanelRoom.Width = ViewModel.MappingPanel.panelText.Width - (int)(diff_width * mag + xloc * (mag - 1));  // panel needs to include text, which is larger on a high DPI display
                ViewModel.MappingPanel.splOverDistancePanelRoom.Height = ViewModel.MappingPanel.splOverDistancePanelText.Height - (int)(diff_height_spl * mag);  // panel needs to include text
                ViewModel.MappingPanel.splOverDistancePanelRoom.Width = ViewModel.MappingPanel.splOverDistancePanelText.Width - (int)(diff_width_spl * mag + xloc * (mag - 1));  // panel needs to include text, which is larger on a high DPI display
            }

            this.wfMappingPanel.ConnectSize(ViewModel.MappingPanel.panelText, ViewModel.MappingPanel.PanelRoom);
            this.wfSPLOverDistance.ConnectSize(ViewModel.MappingPanel.splOverDistancePanelText, ViewModel.MappingPanel.splOverDistancePanelRoom);

            // Margins are measured after the DPI change, so they survive when the text panels take
            // their host's size. For example, a text panel 800 wide with a room panel 735 wide
            // gives a room panel 935 wide in a 1000-wide host.
            var d_width = ViewModel.MappingPanel.panelText.Width - ViewModel.MappingPanel.PanelRoom.Width;
            var d_height = ViewModel.MappingPanel.panelText.Height - ViewModel.MappingPanel.PanelRoom.Height;
            var diff_width_spl_d = ViewModel.MappingPanel.splOverDistancePanelText.Width - ViewModel.MappingPanel.splOverDistancePanelRoom.Width;
            var diff_height_spl_d = ViewModel.MappingPanel.splOverDistancePanelText.Height - ViewModel.MappingPanel.splOverDistancePanelRoom.Height;

            ViewModel.MappingPanel.panelText.Width = this.wfMappingPanel.Width;
            ViewModel.MappingPanel.panelText.Height = this.wfMappingPanel.Height;

            ViewModel.MappingPanel.PanelRoom.Width = ViewModel.MappingPanel.panelText.Width - d_width;
            ViewModel.MappingPanel.PanelRoom.Height = ViewModel.MappingPanel.panelText.Height - d_height;

            ViewModel.MappingPanel.splOverDistancePanelText.Width = this.wfSPLOverDistance.Width;
            ViewModel.MappingPanel.splOverDistancePanelText.Height = this.wfSPLOverDistance.Height;

            ViewModel.MappingPanel.splOverDistancePanelRoom.Width = ViewModel.MappingPanel.splOverDistancePanelText.Width - diff_width_spl_d;
            ViewModel.MappingPanel.splOverDistancePanelRoom.Height = ViewModel.MappingPanel.splOverDistancePanelText.Height - diff_height_spl_d;

            //mouse click event to toggle eat keyboard focus:
            ViewModel.MappingPanel.PanelRoom.MouseDown += (object o, System.Windows.Forms.MouseEventArgs r) =>
            {
                App.winforms_MouseDown();
            };
            ViewModel.MappingPanel.splOverDistancePanelRoom.MouseDown += (object o, System.Windows.Forms.MouseEventArgs r) =>
            {
                App.winforms_MouseDown();
            };
            // A click gives focus to the clicked Forms control, and wheel input from every hosted
            // surface goes to Lac.HandleMouseWheel.
            wfMappingPanel.MouseClick += Wf_MouseClick;

            wfMappingPanel.MouseWheel += Wf_MouseWheel;

            wfMappingPanel.MouseDown += (object o, System.Windows.Forms.MouseEventArgs r) =>
            {
                App.winforms_MouseDown();
            };
            // Its clicks and wheel go to WfSPLOverDistance_MouseClick/MouseWheel (MappingPanel.xaml).
            wfSPLOverDistance.MouseDown += (object o, System.Windows.Forms.MouseEventArgs r) =>
            {
                App.winforms_MouseDown();
            };
            ViewModel.MappingPanel.panelText.MouseClick += Wf_MouseClick;
            ViewModel.MappingPanel.panelText.MouseWheel += Wf_MouseWheel;
            ViewModel.MappingPanel.panelText.MouseDown += (object o, System.Windows.Forms.MouseEventArgs r) =>
            {
                App.winforms_MouseDown();
            };
            ViewModel.MappingPanel.splOverDistancePanelText.MouseClick += Wf_MouseClick;
            ViewModel.MappingPanel.splOverDistancePanelText.MouseWheel += Wf_MouseWheel;
            ViewModel.MappingPanel.splOverDistancePanelText.MouseDown += (object o, System.Windows.Forms.MouseEventArgs r) =>
            {
                App.winforms_MouseDown();
            };

            // Cabinets are computed only after the room panels have their final sizes.
            ViewModel.ComputeCabinets();

            // Mapping panel legend

            ViewModel.MappingPanel.panelLegendText.Location = new System.Drawing.Point(0, 0);
            wfPanelLegend.Controls.Add(ViewModel.MappingPanel.panelLegendText);
            // The legend host links only heights, not widths.
            wfPanelLegend.ConnectHeights(ViewModel.MappingPanel.panelLegendText, ViewModel.MappingPanel.panelLegend);

            // The polar plot of the prediction
            Lac.PPGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            wfPolarPlot.Controls.Add(Lac.PPGraph);

            // Init the Freq Resp Graph
            Lac.InitFrRespGraph();
            Lac.FrRespGraph.RunningLAC3 = true;

            //wfFreqRespPanel
            Lac.FrRespGraph.panFRtxt.Location = new System.Drawing.Point(0, 0);  //lower left corner for panel overlay
            wfFreqRespPanel.Controls.Add(Lac.FrRespGraph.panFRtxt);

            // Same margin-keeping as the room panels. panFR ends up the host size minus its
            // original gap to panFRtxt.
            int diff_width_f = Lac.FrRespGraph.panFRtxt.Width - Lac.FrRespGraph.panFR.Width;
            int diff_height_f = Lac.FrRespGraph.panFRtxt.Height - Lac.FrRespGraph.panFR.Height;
            Lac.FrRespGraph.panFRtxt.Width = wfFreqRespPanel.Width;
            Lac.FrRespGraph.panFRtxt.Height = wfFreqRespPanel.Height;
            Lac.FrRespGraph.panFR.Width = wfFreqRespPanel.Width - diff_width_f;
            Lac.FrRespGraph.panFR.Height = wfFreqRespPanel.Height - diff_height_f;

            MainWindow.StyleContextMenu(Lac.FrRespGraph.contMenuFrResp);

            this.wfFreqRespPanel.ConnectSize(Lac.FrRespGraph.panFRtxt, Lac.FrRespGraph.panFR);

            // Colours come from named ColorUtility resources.
            Lac.FrRespGraph.panFRtxt.BackColor = ColorUtility.Instance.GetDrawingColor("Gray38Color");
            Lac.FrRespGraph.panFR.BackColor = ColorUtility.Instance.GetDrawingColor("GraphBackgroundColor");


            //mouse click events to toggle eat keyboard focus:
            Lac.FrRespGraph.panFR.MouseDown += (object o, System.Windows.Forms.MouseEventArgs r) =>
            {
                App.winforms_MouseDown();
            };
            // Key presses on the graph panel are passed to FrRespGraph.FormKeyDown as key data.
            Lac.FrRespGraph.panFR.PreviewKeyDown += PanFR_PreviewKeyDown;
            wfFreqRespPanel.MouseClick += Wf_MouseClick;
            wfFreqRespPanel.MouseWheel += Wf_MouseWheel;
            wfFreqRespPanel.MouseDown += (object o, System.Windows.Forms.MouseEventArgs r) =>
            {
                App.winforms_MouseDown();
            };
            Lac.FrRespGraph.panFRtxt.MouseClick += Wf_MouseClick;
            Lac.FrRespGraph.MouseDown += (object o, System.Windows.Forms.MouseEventArgs r) =>
            {
                App.winforms_MouseDown();
            };
            // Lac raises UpdateFrRespGraph to have the frequency-response host repainted.
            Lac.UpdateFrRespGraph += (object o, EventArgs _) =>
            {
                wfFreqRespPanel.Refresh();
            };

            // The checkbox starts from the view model, and ShowRays_Click writes it back.
            this.showRays.IsChecked = this.ViewModel.ShowRays;

            // The constructor hid the DDA button. It is shown here only when the view model
            // reports HasDDA.
            DDASPL.Visibility = this.ViewModel.HasDDA ? Visibility.Visible : Visibility.Collapsed;

            // The list's inner ScrollViewer exists only after its template is applied, which is
            // why the style is set in Loaded.
            var lb_scrollviewer = this.CabinetListBox.FindVisualDescendant<ScrollViewer>();
            var scrollViewerStyle = (Style)this.Resources["ScrollViewerStyle1"];
            lb_scrollviewer.Style = scrollViewerStyle;

            // Only changes to MappingType.Value reach Lac.DataChanged, through
            // MappingType_PropertyChanged.
            ViewModel.MappingType.PropertyChanged += MappingType_PropertyChanged;

            ViewModel.PropertyChanged += (o, r) =>
            {
                if (r.PropertyName == nameof(ViewModel.ShowProbes) ||
                    r.PropertyName == nameof(ViewModel.RaysShadowing))
                {
                    // Only the surface that is showing is repainted. In SPL mode with calculation
                    // disabled that is GLwin, in SPL over distance its room panel, otherwise the
                    // room panel.
                    if (ViewModel.InSPLMode && !ViewModel.EnableSPLMappingCalculate)
                    {
                        ViewModel.MappingPanel.GLwin.Refresh();
                    }
                    else if (ViewModel.InSPLOverDistanceMode)
                    {
                        ViewModel.MappingPanel.splOverDistancePanelRoom.Refresh();
                    }
                    else
                    {
                        ViewModel.MappingPanel.PanelRoom.Refresh();
                    }
                }
                else if (r.PropertyName == nameof(ViewModel.PredictionSelected))
                {
                    // Switching to the measurement panel recomputes the frequency response through
                    // Lac.CalcFR.
                    if (!ViewModel.PredictionSelected)
                    {
                        Lac.CalcFR();
                    }
                }
            };
        }

        private void PanFR_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            Lac.FrRespGraph.FormKeyDown(e.KeyData);
        }

        private void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Becoming visible resizes and repaints through ResetMapping. The dbSpectrum and host
            // visibilities are refreshed on both show and hide.
            if ((sender as UserControl).IsVisible)
            {
                ResetMapping();  // resize controls if the user resized the window in another tab
            }
            if (Lac == null)
            {
                return;
            }
            dbSpectrum.Visibility = ViewModel.InSPLMode ? Visibility.Visible : Visibility.Collapsed;
            ShowHostsForMode();
        }

        /// <summary>
        /// Recomputes the automatic size and repaints the text panels, and re-initialises and
        /// repaints the frequency-response graph when it exists. It then syncs the zoom and
        /// smoothing sliders from the view model. The smoothing slider gets Number × 25, which
        /// re-raises Plotsmoothing_ValueChanged, but with Number unchanged that handler only snaps
        /// the value.
        /// </summary>
        public void ResetMapping()
        {
            ViewModel.PanelScale.CalcAutoSize();
            ViewModel.MappingPanel.panelText.Refresh();
            ViewModel.MappingPanel.splOverDistancePanelText.Refresh();
            if (Lac.FrRespGraph != null)
            {
                Lac.InitFrRespGraph();
                Lac.FrRespGraph.panFRtxt.Refresh();
            }

            plotZoom.Value = (double) ViewModel.AttZoomCtrl.Value;
            plotsmoothing.Value = (double) ViewModel.Smoothing.Number * smoothingScale;
        }

        /// <summary>
        /// The sender must be a Windows Forms control, and it receives focus.
        /// </summary>
        private void Wf_MouseClick(object sender, EventArgs e)
        {
            (sender as System.Windows.Forms.Control).Focus();
        }

        /// <summary>
        /// Wheel input is not told apart by panel. Lac.HandleMouseWheel decides what it affects.
        /// </summary>
        private void Wf_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Lac.HandleMouseWheel(e);
        }

        private void WfSPLOverDistance_MouseClick(object sender, EventArgs e)
        {
            (sender as System.Windows.Forms.Control).Focus();
        }

        private void WfSPLOverDistance_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Lac.HandleMouseWheel(e);
        }

        /// <summary>
        /// Runs after BoxNumA_Scroll has raised NumBoxes. A Line cluster rebuilds the whole list:
        /// the old view models are unhooked and disposed, and one is created per box from 0. Other
        /// clusters append from NumBoxes - 1, so only the newest box gets a view model. With
        /// NumBoxes 5, Line makes indices 0–4 and others make index 4.
        /// </summary>
        private void addNewCabinetToStack()
        {
            int num = Lac.ArrayMdl.NumBoxes - 1;
            if (Lac.ArrayMdl.ClusterType == ClusterType.Line)
            {
                num = 0;

                List<CabinetVM> ToRemove = new List<CabinetVM>(Lac.ArrayVM.CabinetList);
                Lac.ArrayVM.CabinetList.Clear();
                foreach (var obj in ToRemove)
                {
                    // Unhooked before disposal, so the array view model no longer handles changes
                    // from a disposed cabinet.
                    obj.PropertyChanged -= Lac.ArrayVM.Cabinet_PropertyChanged;
                    obj.Dispose();
                }
            }
            while (num < Lac.ArrayMdl.NumBoxes)
            {
                var item = new CabinetVM(Lac, num, 0, num);
                Lac.ArrayVM.CabinetList.Add(item);
                // Raising every property makes the new row show its default name at once.
                item.RaiseAllProperties();   // Needed to update default names for new cabinets
                item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Lac.ArrayVM.Cabinet_PropertyChanged);
                num++;
            }
        }

        /// <summary>
        /// A Line cluster removes the first entry and down-stacks each remaining cabinet. Other
        /// clusters remove the last entry. The removed view model is unhooked from the array's
        /// change handler first.
        /// </summary>
        private void removeCabinetFromStack()
        {
            int index = Lac.ArrayMdl.ClusterType == ClusterType.Line ? 0 : Lac.ArrayVM.CabinetList.Count - 1;
            Lac.ArrayVM.CabinetList[index].PropertyChanged -= Lac.ArrayVM.Cabinet_PropertyChanged;
            Lac.ArrayVM.CabinetList.RemoveAt(index);
            if (Lac.ArrayMdl.ClusterType == ClusterType.Line)
            {
                foreach (var cabinet in Lac.ArrayVM.CabinetList)
                {
                    cabinet.DownStackTheCabinet();
                }
            }
        }

        private void NumCabinets_Spin(object sender, SpinEventArgs e)
        {
            CabinetListBox.UnselectAll();

            // Suppression covers the whole spin and is lifted at the end.
            ViewModel.SuppressComputeCabinets = true;

            // Down decreases and Up increases the box count. The list is edited only when Lac
            // accepts the step and the model count no longer matches the list count.
            if (Lac.BoxNumA_Scroll(e.Direction == SpinDirection.Down ?
                ELRITRA.LAC.EChangeBoxes.eChangeBoxesDec :
                ELRITRA.LAC.EChangeBoxes.eChangeBoxesInc)

                // This doesn't make any sense, that Lac.Box_Scroll would return
                // success when Lac.ArrayMdl.NumBoxes == cabinets.Count.
                && Lac.ArrayMdl.NumBoxes != Lac.ArrayVM.CabinetList.Count)
            {
                if (e.Direction == SpinDirection.Up)
                {
                    this.addNewCabinetToStack();
                }
                else if (e.Direction == SpinDirection.Down)
                {
                    this.removeCabinetFromStack();
                }

                this.ViewModel.OnPropertyChanged(nameof(ViewModel.NumCabinets));
                // BoxesChanged also triggers ResetGainVisibilities through the constructor's
                // subscription.
                this.Lac.ArrayVM.TriggerBoxesChanged();
                this.ViewModel.FlownSubResetDelays(testGlobalDelays: true);  // setting number of cabinets via "Spin"
            }

            ViewModel.SuppressComputeCabinets = false;
        }

        /// <summary>
        /// Up maps to SmallDecrement and Down to SmallIncrement, the same mapping SpinVScrollBar
        /// uses. ±15 calls the large frame-angle steps, and delays are reset after any direction.
        /// </summary>
        internal void FrameAngle_Spin(object sender, SpinEventArgs e)
        {
            if (e.Direction == SpinDirection.Up)
            {
                this.Lac.ArrayAng_Scroll(sender, new System.Windows.Forms.ScrollEventArgs(System.Windows.Forms.ScrollEventType.SmallDecrement, 0));
            }
            else if (e.Direction == SpinDirection.Down)
            {
                this.Lac.ArrayAng_Scroll(sender, new System.Windows.Forms.ScrollEventArgs(System.Windows.Forms.ScrollEventType.SmallIncrement, 0));
            }
            else if (e.Direction == SpinDirection.Minus15)
            {
                Lac.FrameAngleBigDecrease_Click(true);
            }
            else if (e.Direction == SpinDirection.Plus15)
            {
                Lac.FrameAngleBigIncrease_Click(true);
            }

            ViewModel.FlownSubResetDelays(testGlobalDelays: true);   // setting frame angle via "Spin"
        }

        private void ZoomResetMapping_Click(object sender, RoutedEventArgs e)
        {
            Lac.ZoomReset_Click();
        }

        /// <summary>
        /// Only the first cabinet of each EQ group in list order shows its gain, and ungrouped
        /// cabinets always do. Groups [-1, 2, 2, -1, 3] give [T, T, F, T, T]. In GSoE mode every
        /// cabinet's gain is hidden.
        /// </summary>
        private void ResetGainVisibilities()
        {
            HashSet<int> gainVisibilityGroups = new HashSet<int>();
            foreach (var cab in Lac.ArrayVM.CabinetList)
            {
                var t = cab.EqGroupIndex < 0 || !gainVisibilityGroups.Contains(cab.EqGroupIndex);

                cab.GainVisibility = !ViewModel.IsGSoE && t;

                if (cab.EqGroupIndex >= 0)
                {
                    gainVisibilityGroups.Add(cab.EqGroupIndex);
                }
            }

            this.UpdateSpeakerTypeControl();
        }

        /// <summary>
        /// Re-raises each cabinet's group index and colour so rows redraw. It then clears both
        /// selections and recomputes gain visibility and first-in-group flags, marks Lac data
        /// changed, and re-evaluates the circuits filter info.
        /// </summary>
        private void UpdateGrouping()
        {
            // Update EqColor and EQ Index data
            foreach (var cabinet in Lac.ArrayVM.CabinetList)
            {
                cabinet.OnPropertyChanged(nameof(cabinet.EqGroupIndex));
                cabinet.OnPropertyChanged(nameof(cabinet.EqColor));
            }

            ClearSpeakerSelections();
            ClearGroupSelection();
            ResetGainVisibilities();
            Lac.DataChanged();
            UpdateSpeakerTypeControl();
            ViewModel.EvaluateCircuitsFilterInfo();
        }

        private void UpdateSpeakerTypeControl()
        {
            // Groups cabinets by EQ group in ascending key order, and orders each group by Index.
            var query = from cabinet in Lac.ArrayVM.CabinetList
                        group cabinet by cabinet.EqGroupIndex into cabinetEQGroup
                        orderby cabinetEQGroup.Key
                        let cabinetGroup = from c in cabinetEQGroup orderby c.Index select c
                        select new { CabinetEqId = cabinetEQGroup.Key, FirstItem = cabinetGroup.First(), Items = cabinetGroup.Skip(1) };

            foreach (var result in query)
            {
                // The lowest Index in each group is marked first. The rest are marked first only
                // in group -1, where each ungrouped cabinet stands alone. Group 2 holding indices
                // 4 and 1 marks 1 first and 4 not.
                result.FirstItem.IsFirstInGroup = true;
                foreach (var item in result.Items)
                {
                    item.IsFirstInGroup = result.CabinetEqId == -1;
                }
            }
        }

        public void ClearGroupSelection()
        {
            // Reset group selection highlighting
            foreach (var cabinet in Lac.ArrayVM.CabinetList)
            {
                cabinet.GroupSelected = false;
            }

            // The status is stored as the int value of NoSelection.
            ViewModel.GroupSelectStatus = (int) GroupSelectType.NoSelection;
        }

        public void ClearSpeakerSelections()
        {
            CabinetListBox.SelectedItems.Clear();
        }

        /// <summary>
        /// Counts the neighbours (0–2) that are group-selected, taking cab.Index as the list
        /// position. A cabinet at either end has only one neighbour checked.
        /// </summary>
        private int AdjacentSelections(CabinetVM cab)
        {
            var count = 0;
            if (cab.Index > 0 && 
                Lac.ArrayVM.CabinetList[cab.Index - 1].GroupSelected)
            {
                count++;
            }
            if(cab.Index < Lac.ArrayVM.CabinetList.Count - 1 && 
               Lac.ArrayVM.CabinetList[cab.Index + 1].GroupSelected)
            {
                count++;
            }
            return count;
        }

        private void Angle_Spin(object sender, SpinEventArgs e)
        {
            var data = FindCabinetData(sender);
            if (data != null)
            {
                // Up steps the angle with SmallDecrement, and every other direction with
                // SmallIncrement.
                SpinVScrollBar(data.Index,this.Lac.SA2A_Scroll,e);
            }
        }

        private void Accessory_Angle_Spin(object sender, SpinEventArgs e)
        {
            var data = FindCabinetData(sender);
            if (data != null)
            {
                // An accessory mapped to the bottom frame edits the frame angle, as
                // FrameAngle_Spin does, but without the delay reset.
                if (data.AccessoryVM.IsMappedToBottomFrame)
                {
                    if (e.Direction == SpinDirection.Up)
                    {
                        Lac.ArrayAng_Scroll(sender, new System.Windows.Forms.ScrollEventArgs(System.Windows.Forms.ScrollEventType.SmallDecrement, 0));
                    }
                    else if (e.Direction == SpinDirection.Down)
                    {
                        Lac.ArrayAng_Scroll(sender, new System.Windows.Forms.ScrollEventArgs(System.Windows.Forms.ScrollEventType.SmallIncrement, 0));
                    }
                    else if (e.Direction == SpinDirection.Minus15)
                    {
                        Lac.FrameAngleBigDecrease_Click(true);
                    }
                    else if (e.Direction == SpinDirection.Plus15)
                    {
                        Lac.FrameAngleBigIncrease_Click(true);
                    }
                }
                else
                {
                    SpinVScrollBar(data.Index, this.Lac.AccessoryAngleScroll, e);
                }                
            }
        }

        private void AccessoryAngle_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var data = FindCabinetData(sender);
            if (data != null &&
                e.OldFocus is TextBox)
            {
                // A frame-mapped accessory is validated as the frame angle string with a degree
                // symbol through SA1A_Leave. Others are validated as that cabinet's accessory
                // angle. The binding is refreshed only when validation returns true.
                bool enterPressed = data.AccessoryVM.IsMappedToBottomFrame ? 
                    RealTextBoxVM.ValidateString(e, Lac.SA1A_Leave, OptionsModel.DegreeSymbol) :
                    RealTextBoxVM.Validate(e, data.AccessoryVM.Angle, data.Index, Lac.AccessoryAngle_Leave);
                if (enterPressed)
                {
                    data.OnPropertyChanged(nameof(data.AccessoryAngle));
                }
            }
        }

        private void Gain_Spin(object sender, SpinEventArgs e)
        {
            var data = FindCabinetData(sender);
            if (data != null)
            {
                SpinVScrollBar(data.Index,this.Lac.BoxAtt_Scroll,e);
                // Lac changes the model, not the view model, so BoxGain is raised for the row to
                // redraw.
                data.OnPropertyChanged(nameof(data.BoxGain));
            }
        }

        private void SubDelay_Spin(object sender, SpinEventArgs e)
        {
            // Does nothing unless the sender is a NumericEditBox whose DataSource implements
            // IScroll.
            NumericEditBox sdb = sender as NumericEditBox;
            if (sdb == null) { return; }
            IScroll scroll = sdb.DataSource as IScroll;
            if (scroll != null)
            {
                ScrollHelper.DoScroll(scroll, sender, e.Direction);
            }
        }

        /// <summary>
        /// Only Up maps to SmallDecrement. Down, Minus15 and Plus15 all map to SmallIncrement, with
        /// a new value of 0.
        /// </summary>
        private static void SpinVScrollBar(int boxNum, Action<int ,System.Windows.Forms.ScrollEventArgs> scroll, SpinEventArgs e)
        {
            System.Windows.Forms.ScrollEventArgs args = new System.Windows.Forms.ScrollEventArgs(e.Direction == SpinDirection.Up ? System.Windows.Forms.ScrollEventType.SmallDecrement : System.Windows.Forms.ScrollEventType.SmallIncrement, 0);
            scroll(boxNum,args);
        }

        private void LockArray_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.LockArray = lockArray.IsChecked.Value;
            // Both room panels are repainted, since either may be showing.
            ViewModel.MappingPanel.PanelRoom.Refresh();
            ViewModel.MappingPanel.splOverDistancePanelRoom.Refresh();
        }

        private void ShowRays_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ShowRays = showRays.IsChecked.Value;
            // Called with null arguments, only to update the lines and dB values.
            ViewModel.Rays_CheckedChanged(null, null);  // trigger line and Db updates
            if (ViewModel.InSPLMode && !ViewModel.EnableSPLMappingCalculate)
            {
                ViewModel.MappingPanel.GLwin.Refresh();
            }
            else if (ViewModel.InSPLOverDistanceMode)
            {
                ViewModel.MappingPanel.splOverDistancePanelRoom.Refresh();
            }
            else
            {
                ViewModel.MappingPanel.PanelRoom.Refresh();
            }
        }

        // Find an ancestor data context from a given child (sender)
        internal CabinetVM FindCabinetData(object sender)
        {
            // Find the ListBox item (the ListBoxItem always holds more cabinet data)
            ListBoxItem lbi = (sender as DependencyObject).FindParent<ListBoxItem>();
            if (lbi == null)
            {
                return null;
            }

            // Cabinet data is always at the top
            CabinetVM data = lbi.DataContext as CabinetVM;
            
            // Filter out, as the accessory child is not visible.
            // This case is only from the user clicking the dropdown while it is about to be removed from the tree.
            var cbox = sender as ComboBox;
            // A combo box whose item count differs from the cabinet's box-type options is taken to
            // be leaving the tree.
            if (cbox != null && data != null && cbox.Items.Count != data.BoxType.Options.Count)
            {
                return null;
            }

            // Null check the value, as disposed occurences are the exact users this code is attempting to save
            return (data != null && !data.IsDisposed) ? data : null;
        }

        private void SpeakerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo_control = sender as ComboBox;
            bool valueChangeConfirmed;

            // Ignores events from an empty combo and for blank or whitespace selections.
            if (combo_control.Items.Count < 1 ||
                combo_control.SelectedItem == null ||
                string.IsNullOrWhiteSpace(combo_control.SelectedItem.ToString()))
            {
                return;   // early exit for blank speaker type events
            }

            // Temp fix for having multiple events triggered (SelChange, ContentChange, & 2xComboColorChange)
            // these change the selection back to the previous, and this code happens to mess up the UI. Hence the filter.
            if (combo_control.SelectionBoxItem != combo_control.SelectedItem)
            {
                CabinetVM data = FindCabinetData(combo_control);
                if (data == null)
                {
                    return;   // early exit if the user clicks an item that has already been removed from the tree
                }
                string msg = string.Empty;
                // Lac decides whether the box type at this index may change and fills msg when it
                // may not.
                valueChangeConfirmed = Lac.IsBoxChangeAllowed(data.Index, combo_control.SelectedItem.ToString(), ref msg);
                if (valueChangeConfirmed)
                {
                    // The new index is stored only after approval, and the EQ filters are then
                    // reset.
                    data.BoxIndex = combo_control.SelectedIndex;
                    Lac.MasterResetEQFilters();
                }
                else
                {
                    MessageBox.Show(msg, "INVALID ARRAY COMBINATION", MessageBoxButton.OK);
                }

                // Update combobox since data doesn't allow the change
                if (data.BoxIndex != combo_control.SelectedIndex)
                {
                    // A rejected choice is reverted by setting the combo back to the stored index.
                    // That raises this handler again, now filtered by the SelectionBoxItem check.
                    combo_control.SelectedIndex = data.BoxIndex;
                }

                // Export availability is re-evaluated, as box types may have changed.
                MainVM.OnPropertyChanged(nameof(MainVM.EnableExportGLL));
            }
        }

        private void MappingType_PropertyChanged(Object a, PropertyChangedEventArgs e)
        {
            if(e.PropertyName != nameof(ViewModel.MappingType.Value))
            {
                return;
            }
            Lac.DataChanged();
        }

        private void Freq1Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Each slider writes its own index (slider 1 to entry 0, and so on), and only when at
            // least four frequencies exist.
            if (ViewModel.Frequencies != null && ViewModel.Frequencies.Length > 3)
            {
                ViewModel.Frequencies[0].Index = (int)e.NewValue;
            }
        }

        private void Freq2Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (ViewModel.Frequencies != null && ViewModel.Frequencies.Length > 3)
            {
                ViewModel.Frequencies[1].Index = (int)e.NewValue;
            }
        }

        private void Freq3Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (ViewModel.Frequencies != null && ViewModel.Frequencies.Length > 3)
            {
                ViewModel.Frequencies[2].Index = (int)e.NewValue;
            }
        }

        private void Freq4Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (ViewModel.Frequencies != null && ViewModel.Frequencies.Length > 3)
            {
                ViewModel.Frequencies[3].Index = (int)e.NewValue;
            }
        }

        private void StartFreqSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // While the XAML loads, SliderType="Freq" moves the slider to 1 kHz before its binding
            // shows the index: no choice of the user's, so the range stays the view model's.
            if (!IsLoaded) { return; }
            var newVal = (int) e.NewValue;
            var oldVal = ViewModel.StopFrequency.Index;

            // The start stays below the stop. With the stop at index 20, a start of 25 becomes 19.
            // A stop index of 0 applies no limit.
            if (oldVal != 0 && newVal >= oldVal)
            {
                newVal = ViewModel.StopFrequency.Index - 1;
            }

            if (ViewModel.StartFrequency.Index != newVal)
            {
                ViewModel.StartFrequency.Index = newVal;
                // Writing the slider value back raises this handler again, but the index then
                // already matches, so the recursion stops after one pass. SetCurrentValue keeps
                // the slider's binding to the index.
                startFreqRange.SetCurrentValue(Slider.ValueProperty, (double)newVal);
            }
        }

        private void StopFreqSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!IsLoaded) { return; }  // as in StartFreqSlider_ValueChanged
            var newVal = (int) e.NewValue;

            // The stop stays above the start, with no zero exception. With the start at 10, a stop
            // of 8 becomes 11.
            if (newVal <= ViewModel.StartFrequency.Index)
            {
                newVal = ViewModel.StartFrequency.Index + 1;
            }

            if (ViewModel.StopFrequency.Index != newVal)
            {
                ViewModel.StopFrequency.Index = newVal;
                stopFreqRange.SetCurrentValue(Slider.ValueProperty, (double)newVal);
            }
        }

        /// <summary>
        /// No range check here. The slider's value goes straight to the index.
        /// </summary>
        private void SPLODFreq1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ViewModel.SPLODFreq1.Index = (int)e.NewValue;
        }

        private void SPLODFreq2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ViewModel.SPLODFreq2.Index = (int)e.NewValue;
        }

        /// <summary>
        /// In SPL-over-distance mode only checking is passed on, and unchecking is ignored. SPL
        /// mode writes the radio values and other modes the checkbox values, each only when the
        /// stored value differs.
        /// </summary>
        private void CheckEnable(int index, bool ischecked)
        {
            if (ViewModel.MappingGraphType != MappingModel.GraphType.SPLOverDistance || ischecked)
            {
                if (ViewModel.InSPLMode)
                {
                    if (ischecked)
                    {
                        if (!ViewModel.FrequencyRadio[index].Value)
                        {
                            ViewModel.FrequencyRadio[index].Value = true;
                        }
                    }
                    else
                    {
                        if (ViewModel.FrequencyRadio[index].Value)
                        {
                            ViewModel.FrequencyRadio[index].Value = false;
                        }
                    }
                }
                else
                {
                    if (ischecked)
                    {
                        if (!ViewModel.FrequencyCheckbox[index].Value)
                        {
                            ViewModel.FrequencyCheckbox[index].Value = true;
                        }
                    }
                    else
                    {
                        if (ViewModel.FrequencyCheckbox[index].Value)
                        {
                            ViewModel.FrequencyCheckbox[index].Value = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each Freq-n handler passes the 0-based index n - 1.
        /// </summary>
        private void Freq1Enable_Checked(object sender, RoutedEventArgs e)
        {
            CheckEnable(0, true);
        }

        private void Freq1Enable_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckEnable(0, false);
        }

        private void Freq2Enable_Checked(object sender, RoutedEventArgs e)
        {
            CheckEnable(1, true);
        }

        private void Freq2Enable_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckEnable(1, false);
        }

        private void Freq3Enable_Checked(object sender, RoutedEventArgs e)
        {
            CheckEnable(2, true);
        }

        private void Freq3Enable_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckEnable(2, false);
        }

        private void Freq4Enable_Checked(object sender, RoutedEventArgs e)
        {
            CheckEnable(3, true);
        }

        private void Freq4Enable_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckEnable(3, false);
        }

        /// <summary>The array's angles (flown) or delays (ground stack) are recalculated.</summary>
        private void CalcAngleBtn_Click(object sender, RoutedEventArgs e)
        {
            Lac.CalcAnglesOrDelays();
        }

        /// <summary>
        /// The grouping button works on the selected cabinets: groups in the selection are taken
        /// apart (Remove Group), otherwise selected ungrouped cabinets become one EQ group.
        /// </summary>
        private void Grouping_Click(object sender, RoutedEventArgs e)
        {
            var selected = CabinetListBox.SelectedItems.OfType<CabinetVM>().ToList();
            if (ViewModel.CanRemoveGroup)
            {
                // Each distinct selected group index of 0 or more is removed through _nGr, highest
                // first. A selection in groups 1 and 3 removes 3, then 1.
                foreach (int group in selected.Select(c => c.EqGroupIndex).Where(g => g >= 0).Distinct().OrderByDescending(g => g))
                {
                    Lac._nGr = group;
                    Lac.RemoveGroupToolStripMenuItem_Click();
                }
            }
            else if (ViewModel.GroupSelectStatus == -1)
            {
                // Status -1, meaning every selected cabinet is ungrouped, sets one flag per box
                // index in the selection before the add.
                for (int i = 0; i < Lac.bGrNum.Length; i++)
                    Lac.bGrNum[i] = selected.Any(c => c.Index == i);
                Lac.AddGroupToolStripMenuItem_Click();
            }
            // Both selections are cleared whether or not anything changed.
            ClearSpeakerSelections();
            ClearGroupSelection();
        }

        /// <summary>Runs the SPL prediction: box positions, rigging, polar plot and colour map.</summary>
        private void Calculate_Click(object sender, RoutedEventArgs e)
        {
            Lac.Calculate_Click();
        }

        private void DDASPL_Click(object sender, RoutedEventArgs e)
        {
            // The DDA SPL is computed for the view model's X and Z dimensions, then the GL window
            // is repainted.
            ViewModel.GetDDASPL(ViewModel.Xdim, ViewModel.Zdim);
            ViewModel.MappingPanel.GLwin.Refresh();
        }

        private void PlotZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // While the XAML loads, the bound Minimum moves the slider from 0 to 1; the zoom keeps
            // the view model's value.
            if (!IsLoaded) { return; }
            // The slider value is truncated to an int and sent as a thumb position.
            ViewModel.AttZoom_Scroll(sender, new System.Windows.Forms.ScrollEventArgs(System.Windows.Forms.ScrollEventType.ThumbPosition, (int)e.NewValue));
        }

        private void Plotsmoothing_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Convert.ToInt32 rounds half to even. Slider 62.5 gives 2.5, which becomes 2, and
            // 87.5 gives 3.5, which becomes 4.
            var newVal = Convert.ToInt32(e.NewValue / smoothingScale);
            if (ViewModel.Smoothing.Number != newVal)
            {
                ViewModel.Smoothing.Number = newVal;
                ViewModel.Smooth_Scroll(null, new System.Windows.Forms.ScrollEventArgs(System.Windows.Forms.ScrollEventType.ThumbPosition, newVal));
            }
            // Snapping re-raises this handler once. Slider 60 gives 2 and snaps to 50, and the
            // second pass finds Number 2 and sets 50 again, which raises nothing more.
            plotsmoothing.Value = (newVal * smoothingScale);
        }

        private void EqBtn_Click(object sender, RoutedEventArgs e)
        {
            Lac.MappingVM.IsEQPanelOpened = true;
            // The button's Tag is the 1-based circuit, so Tag 3 gives circuit 2.
            int circuit = Convert.ToInt32(((Button)sender).Tag) - 1;
            var cabs_to_remove = CabinetListBox.SelectedItems.OfType<CabinetVM>().ToList();
            foreach (var cab in cabs_to_remove)
            {
                // Cabinets whose Number is not the tag's value are dropped from the selection. The
                // suppression flag stops each removal from running the selection logic.
                if (cab.Number != circuit + 1)
                {
                    _ignoreCabinetLBSelectionChanged = true;
                    CabinetListBox.SelectedItems.Remove(cab);
                    _ignoreCabinetLBSelectionChanged = false;
                }
            }
            // Runs the selection logic once with null arguments. Unless a label press set
            // IsIndexSelected, this clears the selection as an empty-space click would.
            CabinetListBox_SelectionChanged(this, null);

            Lac.InitEqHandlers(circuit);
            Lac.InitEqFilters();

            // -1 when no box in the array is a speaker, in which case no EQ values are copied.
            int firstSpeakerIndex = Lac.ArrayMdl.IndexOfFirstSpeaker;

            // Only a circuit after the first speaker copies columns 0 and 3 of the first speaker's
            // filter row.
            if (firstSpeakerIndex >= 0 && circuit > firstSpeakerIndex)
            {
                // Set initial EQ values to match the first speaker.
                Lac.Flts[circuit, 0] = Lac.Flts[firstSpeakerIndex, 0];
                Lac.Flts[circuit, 3] = Lac.Flts[firstSpeakerIndex, 3];
            }

            // The dirty state is captured before the EQ controls are set up and restored at the
            // end, so opening the panel leaves the project's dirty flag as it was.
            var isDirty = Lac.IsDirty();
            Lac.InitEqControls(circuit);

            EqWindow = MainWindow.WindowManager.ToggleWindow<EQPanel3>(circuit);
            (EqWindow as EQPanel3)?.SetSelectdeCircuit(circuit);
            // Removed before being added, so each handler is attached at most once across repeated
            // clicks.
            EqWindow.Closed -= EQWindow_Closed;
            EqWindow.Closed += EQWindow_Closed;
            ViewModel.CloseEQPanelWindow -= RefreshEQPanelWindow;
            ViewModel.CloseEQPanelWindow += RefreshEQPanelWindow;
            Lac.MappingVM.IsEQPanelOpened = false;

            Lac.MarkDirty(isDirty);
        }

        private void EQWindow_Closed(object sender, EventArgs e)
        {
            ViewModel.CloseEQPanelWindow -= RefreshEQPanelWindow;
            EqWindow.Closed -= EQWindow_Closed;
            // Makes the next accepted list selection change start from an empty selection.
            EqWindowOperation = true;
        }

        private void RefreshEQPanelWindow()
        {
            ViewModel.CloseEQPanelWindow -= RefreshEQPanelWindow;
            // Closing raises Closed, which runs EQWindow_Closed.
            EqWindow?.Close();
        }

        private void SetAllBoxes_Click(object sender, RoutedEventArgs e)
        {
            Lac.SetAllA_Click();
            // Controls are resized and the sliders re-synced after all boxes are set.
            this.ResetMapping();
        }

        /// <summary>
        /// Set around programmatic edits of SelectedItems, so those edits do not re-enter
        /// CabinetListBox_SelectionChanged.
        /// </summary>
        bool _ignoreCabinetLBSelectionChanged = false;

        private void CabinetListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_ignoreCabinetLBSelectionChanged)
            {
                return;       // This prevents multiple undoable actions being stored based upon multiple events
            }

            // For APS products any selection is cleared, since groups are not allowed.
            if (ViewModel.ProductType.ModelValue == ProductType.APS)
            {
                _ignoreCabinetLBSelectionChanged = true;
                ClearSpeakerSelections();
                ClearGroupSelection();
                _ignoreCabinetLBSelectionChanged = false;
                if (e != null)
                {
                    e.Handled = true;
                }
                return;     // APS doesn't allow groups
            }
            else if (!IsIndexSelected)
            {
                // the user clicked an empty space in the list of cabinets...unselect all options
                ClearSpeakerSelections();
                ClearGroupSelection();
                if (e != null)
                {
                    e.Handled = true;
                }
                return;
            }

            IsIndexSelected = false;

            ClearGroupSelection();

            if (EqWindowOperation)
            {
                ClearSpeakerSelections();
                EqWindowOperation = false;
            }

            // Cabinets that share a group with another selected cabinet of a different Number are
            // added, so picking one member selects the whole group. The expansion may repeat
            // cabinets, but the Contains check adds each to the list box only once.
            List<CabinetVM> newSelection = new List<CabinetVM>(CabinetListBox.SelectedItems.OfType<CabinetVM>());

            // If an EQ group is selected, select all cabinets within that group
            IEnumerable<CabinetVM> temp =
              from cbItem in CabinetListBox.Items.OfType<CabinetVM>().Where(
                  cbItem => cbItem.EqGroupIndex != -1 &&
                    newSelection.Any(cb => cb.Number != cbItem.Number &&               // this is not the for the selected item
                                           cbItem.EqGroupIndex == cb.EqGroupIndex))    // the user is selecting one of multiple gang group cabinets
              select cbItem;

            if (temp.Any())
            {
                newSelection.AddRange(temp);
            }

            // Highlight EQ group member selection
            foreach (var cab in newSelection)
            {
                cab.GroupSelected = true;
                if (!CabinetListBox.SelectedItems.Contains(cab))
                {
                    _ignoreCabinetLBSelectionChanged = true;
                    CabinetListBox.SelectedItems.Add(cab);
                    _ignoreCabinetLBSelectionChanged = false;
                }
            }

            // One cabinet gives 0. Two or more with any grouped cabinet give the count of distinct
            // group indices, so {2, 2, -1} gives 2. Two or more all ungrouped give -1.
            int gangGroupCount = 0;    // 0 = UNGANGED
            if (newSelection.Count >= 2)
            {
                // Enable gain controls when multiple EQ groups (non-individual) are selected
                var selectedGroupIndices = newSelection.Select(c => c.EqGroupIndex).Distinct();
                if (selectedGroupIndices.Any(i => i != -1))
                {
                    gangGroupCount = selectedGroupIndices.Count();
                }
                else
                {
                    gangGroupCount = -1;     // indicates all selected speakers are part of the same gang group.
                }
            }

            ViewModel.GroupSelectStatus = gangGroupCount;
        }

        internal void BoxAngle_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            CabinetVM data = FindCabinetData(sender);
            if (data != null && e.OldFocus is TextBox)
            {
                // The current text is kept as OldBoxAngleString before validation runs.
                Lac.ArrayVM.Speakers[data.Index].OldBoxAngleString = Lac.ArrayVM.Speakers[data.Index].BoxAngleString.Text;
                if (RealTextBoxVM.Validate(e, Lac.ArrayVM.Speakers[data.Index].BoxAngleString, data.Index, Lac.SA2A_Leave))
                {
                    data.OnPropertyChanged(nameof(data.BoxAngle));
                }
            }
        }

        private void BoxGain_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            CabinetVM data = FindCabinetData(sender);
            if (data != null && e.OldFocus is TextBox)
            {
                TextBox textBox = e.OldFocus as TextBox;
                if (textBox != null)
                {
                    // On rejected input the previous model value is restored, where Studio
                    // clusters show Del and other clusters the gain (Att negated, as BoxGain
                    // shows it), and focus is kept in the box.
                    if (!Lac.BoxAttEd_Leave(textBox.Text.NumberStringWithoutUnits(), data.Index))
                    {
                        if(Lac.ArrayMdl.ClusterType == ClusterType.Studio)
                        {
                            textBox.Text = Lac.ArrayMdl.Speakers[data.Index].Del.ToString();
                        }
                        else
                        {
                            textBox.Text = data.BoxGain.ToString();
                        }
                        textBox.Focus();
                        textBox.SelectAll();
                        e.Handled = true;
                        return;
                    }
                }
                // Reached only when the gain was accepted, or when the old focus is not a TextBox.
                data.OnPropertyChanged(nameof(data.BoxGain));
            }
        }

        private void RemoveUnits(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            // This routine is needed due to the bug in the Microsoft code where it is overwritting the real value
            // with the old value
            tb.Text = tb.Text.NumberWithoutUnits().ToString();
        }

        private void CabinetListBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse press on the list box clears its selection. Label_PreviewMouseDown runs
            // first and sets IsIndexSelected.
            CabinetListBox.SelectedItems.Clear();
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            CabinetVM cabinet = null;
            AccessoryViewModel accessory = null;
            // Studio clusters light the hovered cabinet directly. Other clusters set SelectedRay,
            // which the constructor's handler turns into hover flags, and then repaint both room
            // panels.
            if((cabinet = element.DataContext as CabinetVM) != null)
            {
                if(Lac.ArrayMdl.ClusterType == ClusterType.Studio)
                {
                    cabinet.ShowHoverEffect = true;
                }
                else
                {
                    Lac.SelectedRay = cabinet.Index;
                    ViewModel.MappingPanel.PanelRoom.Refresh();
                    ViewModel.MappingPanel.splOverDistancePanelRoom.Refresh();
                }
            }
            else if((accessory = element.DataContext as AccessoryViewModel) != null)
            {
                accessory.ShowHoverEffect = true;
            }
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            CabinetVM cabinet = null;
            AccessoryViewModel accessory = null;
            if ((cabinet = element.DataContext as CabinetVM) != null)
            {
                if (Lac.ArrayMdl.ClusterType == ClusterType.Studio)
                {
                    cabinet.ShowHoverEffect = false;
                }
                else
                {
                    // -1 clears every highlight through the constructor's SelectedRay handler.
                    Lac.SelectedRay = -1;
                    ViewModel.MappingPanel.PanelRoom.Refresh();
                    ViewModel.MappingPanel.splOverDistancePanelRoom.Refresh();
                }
            }
            else if ((accessory = element.DataContext as AccessoryViewModel) != null)
            {
                accessory.ShowHoverEffect = false;
            }
        }

        private void NumBoxes_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // After Lac validates, the text is compared with Lac.NumBoxes. Unparsable text counts
            // as 0. On any mismatch the count is restored and focus stays in the box, so "abc" is
            // reset unless NumBoxes is 0.
            RealTextBoxVM.ValidateString(e, Lac.CheckNumCabsChg, "");
            TextBox tb = e.OldFocus as TextBox;
            int value = 0;
            try
            {
                value = tb.Text.parseUIInt();
            }
            catch { }

            if (value != Lac.NumBoxes)
            {
                tb.Text = Lac.NumBoxes.ToString();
                tb.Focus();
                tb.SelectAll();
                e.Handled = true;
            }
        }

        internal void FrameAngle_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Rejected text is replaced by the view model's frame angle string, and focus stays in
            // the box.
            if(!RealTextBoxVM.ValidateString(e,Lac.SA1A_Leave, OptionsModel.DegreeSymbol))
            {
                TextBox tb = e.OldFocus as TextBox;
                tb.Text = this.Lac.MappingVM.FrameAngleString;
                tb.Focus();
                tb.SelectAll();
                e.Handled = true;
            }
        }

        private void GroupingContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The menu text is refreshed first. Marking the event handled stops the menu from
            // opening when neither create nor remove applies to the label's cabinet.
            this.ViewModel.OnPropertyChanged(nameof(this.ViewModel.GroupingMenuText));
            // Disable unavailable menu items
            Label label = sender as System.Windows.Controls.Label;
            var data = label?.DataContext as CabinetVM;
            bool showMenu = this.EnableCreateGroupMenuItem(data, this.Lac.ArrayVM) || this.EnableRemoveGroupMenuItem(data);
            if (!showMenu) {
                e.Handled = true;
            }
        }

        private bool EnableCreateGroupMenuItem(CabinetVM cabinet, ArrayVM arrayVM)
        {
            // Creating needs an ungrouped, group-selected cabinet and more than one group-selected
            // cabinet in the array.
            return cabinet != null && cabinet.EqGroupIndex == -1 &&
                   cabinet.GroupSelected && arrayVM.CabinetList.Count(c => c.GroupSelected) > 1;
        }

        private bool EnableRemoveGroupMenuItem(CabinetVM cabinet)
        {
            return cabinet != null && cabinet.EqGroupIndex != -1;
        }

        private void Combo_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CabinetListBox.SelectedItems.Clear();
        }

        private void SystemType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only that exact message, with its box-error flag, is cleared. ErrMaxNumber is
            // cleared on every change.
            if (Lac.ErrMessage == "Array Configuration Exceeds Safe Load Conditions")
            {
                Lac.ErrMessage = string.Empty;
                Lac.bBoxError = false;
            }

            Lac.ConfigMdl.ErrMaxNumber = string.Empty;

            // The system type changes only when one item was added and its text is a known
            // description. The bindings below are refreshed either way.
            if (e.AddedItems.Count == 1 &&
                MappingModel.DescriptionSystemTypeMap.TryGetValue(e.AddedItems[0].ToString(), out SystemTypes result))
            {
                this.ViewModel.ChangeSystemType(result);
            }

            Lac.MappingVM.OnPropertyChanged(nameof(ViewModel.IsFrameAngleDisplayed));
            MainVM.OnPropertyChanged(nameof(MainVM.EnableExportGLL));
            MainVM.OnPropertyChanged(nameof(MainVM.EnableExportSGF));
            foreach(var cab in Lac.ArrayVM.CabinetList)
            {
                cab.OnPropertyChanged(nameof(cab.ShowDSPButton));
                cab.OnPropertyChanged(nameof(cab.GainVisibility));
                cab.OnPropertyChanged(nameof(cab.ShowFlownSubDelay));
            }
        }

        private void Label_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the selection change that follows as a real pick rather than an empty-space
            // click.
            IsIndexSelected = true;
        }

        private void AccessoryLabel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Runs the selection logic with null arguments. The IsIndexSelected rule still applies
            // to it.
            CabinetListBox_SelectionChanged(sender, null);
        }

        private void FlownSubwooferCoverageAngleSpin(object sender, SpinEventArgs e)
        {
            NumericEditBox sdb = sender as NumericEditBox;
            if (sdb == null) { return; }
            IScroll scroll = sdb.DataSource as IScroll;
            if (scroll != null)
            {
                ScrollHelper.DoScroll(scroll, sender, e.Direction);
            }
        } 

        private void NumArrays_Spin(object sender, SpinEventArgs e)
        {
            int val = this.ViewModel.NumberOfArrays;
            // Plus15 and Minus15 step by one, like Up and Down. No range is applied here, and the
            // value goes straight to NumberOfArrays.
            if (e.Direction == SpinDirection.Up || e.Direction == SpinDirection.Plus15)
            {
                val += 1;
            } else if (e.Direction == SpinDirection.Down || e.Direction == SpinDirection.Minus15){
                val -= 1;
            }
            this.ViewModel.NumberOfArrays = val;
        }

        private void NumArrays_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Same check as for the box count, compared against NumberOfArrays. Unparsable text
            // counts as 0, and on a mismatch the box is restored and keeps focus.
            RealTextBoxVM.ValidateString(e, Lac.CheckNumArrayChange, "");
            TextBox tb = e.OldFocus as TextBox;
            int value = 0;
            try
            {
                value = tb.Text.parseUIInt();
            }
            catch { }

            if (value != this.ViewModel.NumberOfArrays)
            {
                tb.Text = this.ViewModel.NumberOfArrays.ToString();
                tb.Focus();
                tb.SelectAll();
                e.Handled = true;
            }
        }


    }    
}
