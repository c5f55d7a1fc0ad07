/*
 * Hosts the venue's WinForms drawing panels inside a WPF control and pairs them with a list of
 * planes whose distances and colors can be edited. On load it places the view model's text panel
 * in a WinForms host, rescales the room panel for HiDPI, ties their sizes together and routes
 * WinForms mouse events back here. Distance edits pass from the WPF text boxes through a
 * short-lived WinForms TextBox to the engine's Dist_Leave, while add, delete and color actions
 * change the venue model and then refresh the planes or the panel. The selected plane index lives
 * in the view model and is shared by CurrentPlane, room panel clicks and the list; loading a
 * project resets it to -1.
 */
using DropDownCustomColorPicker;
using ELRITRA;
using LAC3.Utilities;
using LACUtilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace LAC3
{
    /// <summary>
    /// Interaction logic for Venue.xaml
    /// </summary>
    public partial class Venue : UserControl
    {
        /// <summary>
        /// Taken from the main window in both the constructor and OnLoaded; every handler below
        /// reaches the venue model and view model through it.
        /// </summary>
        private LAC _lac;
        protected static MainWindow MainWindow => Application.Current.MainWindow as MainWindow;
        /// <summary>
        /// Forwards to the view model's selection, where -1 means no plane is selected, as set
        /// after a project loads.
        /// </summary>
        public int CurrentPlane { get => ViewModel.SelectedPlaneIndex; set => ViewModel.SelectedPlaneIndex = value; }
        public MainVM MainVM => MainWindow.ViewModel;
        /// <summary>
        /// Null when DataContext is not a VenueVM, as in the designer, where the constructor leaves
        /// DataContext unset.
        /// </summary>
        public VenueVM ViewModel => this.DataContext as VenueVM;

        public Venue()
        {
            _lac = MainWindow.Lac;
            // The designer has no engine to bind, so DataContext stays unset there.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                this.DataContext = _lac.VenueVM;
            }
            InitializeComponent();
            // Each constructed control subscribes once, and a newly loaded project clears the
            // plane selection.
            this.MainVM.ProjectLoaded += (o, e) =>
            {
                ViewModel.SelectedPlaneIndex = -1;
            };
        }
        /// <summary>
        /// This method connects a VenueModel in LACDLL.dll to the wf Controls in Venues.xmal.cs in LAC3.exe
        /// Sets initial location of panelTextV to origin in wfControl and then initializes size to the size of the
        /// winforms controls. All further sizing is handled by ConnectSize. Set panelTextV size to that of 
        /// winforms control, and connect winforms controls' MouseDown and MouseWheel events to methods 
        /// in Venue.xaml.cs in LAC3.exe and winforms value is displayed in wfControl
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The designer has no engine or WinForms panels to wire up.
            if(System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) return;

            _lac = MainWindow.Lac;
            if(_lac==null)return;

            // Placing the text panel at the host's origin before adding it makes it cover the host
            // from the top-left corner.
            _lac.VenueVM.panelTextV.Location=new System.Drawing.Point(0,0);
            wfVenuePanel.Controls.Add(_lac.VenueVM.panelTextV);
            // for HiDPI
            var magnification = MainWindow.XMagnification();
            // With magnification 1.5, room X 20, text panel 800x600 and room 700x500: X becomes 30
            // and Y stays put, the height gap 100 scales to 150 giving height 450, and the width
            // gap 100 scales to 150 plus 20*0.5 = 10 for the moved origin, giving width 640.
            if (magnification > 1)
            {
                var locx = _lac.VenueVM.panelRoomV.Location.X;
                var locy = _lac.VenueVM.panelRoomV.Location.Y;
                _lac.VenueVM.panelRoomV.Location = new System.Drawing.Point((int)(locx*magnification),locy);
                var x = _lac.VenueVM.panelTextV.Height - _lac.VenueVM.panelRoomV.Height;
                var y= _lac.VenueVM.panelTextV.Width - _lac.VenueVM.panelRoomV.Width;
                _lac.VenueVM.panelRoomV.Height = _lac.VenueVM.panelTextV.Height - (int)(x * magnification);
                _lac.VenueVM.panelRoomV.Width = _lac.VenueVM.panelTextV.Width - (int)(y * magnification + locx*(magnification - 1));
            }

            // Sizes are tied together first, then the text panel takes the host's current size.
            wfVenuePanel.ConnectSize(_lac.VenueVM.panelTextV, _lac.VenueVM.panelRoomV);
            _lac.VenueVM.panelTextV.Width = wfVenuePanel.Width;
            _lac.VenueVM.panelTextV.Height = wfVenuePanel.Height;

            // A room panel press selects a plane, clicks on the host or text panel give it focus,
            // wheel turns go to the engine, and every press is reported to App.
            _lac.VenueVM.panelRoomV.MouseDown += PanelRoomV_MouseDown;
            wfVenuePanel.MouseClick += Wf_MouseClick;
            wfVenuePanel.MouseWheel += Wf_MouseWheel;
            wfVenuePanel.MouseDown += (o, r) => { App.winforms_MouseDown(); };
            _lac.VenueVM.panelTextV.MouseClick += Wf_MouseClick;
            _lac.VenueVM.panelTextV.MouseWheel += Wf_MouseWheel;
            _lac.VenueVM.panelTextV.MouseDown += (o, r) => { App.winforms_MouseDown(); };

            // The plane list is refreshed once the panels are in place.
            this.MainVM.UpdatePlanes();

            // The list's inner ScrollViewer is found by walking the visual tree and restyled from
            // this control's resources.
            var sv = planeList.FindVisualDescendant<ScrollViewer>();
            sv.Style = (Style)Resources["ScrollViewerStyle3"];
        }

        private void PanelRoomV_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            App.winforms_MouseDown();
            // ClickedPlane maps the mouse position to a plane index, which becomes the shared
            // selection.
            var new_idx = _lac.VenueVM.ClickedPlane(e);
            ViewModel.SelectedPlaneIndex = new_idx;
        }

        /// <summary>
        /// WinForms sends wheel input to the focused control, so focusing the clicked control lets
        /// later wheel turns reach the handlers.
        /// </summary>
        private void Wf_MouseClick(object sender, EventArgs e)
        {
            (sender as System.Windows.Forms.Control).Focus();
        }

        private void Wf_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // All wheel handling, from the host and the text panel alike, is left to the engine.
            _lac.HandleMouseWheel(e);
        }

        private void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Work is done only when the control becomes visible, not when it is hidden.
            if (!(sender as UserControl).IsVisible)
            {
                return;
            }
            // Used to adjust Panel Magnification which controls zoomscale controlled
            // by slider
            _lac.VenueVM.PanelScale.CalcAutoSize();
            _lac.VenueVM.panelTextV.Refresh();

            // The checkbox is synced from the model each time the control is shown.
            this.showArray.IsChecked = _lac.VenueMdl.ShowArray;

            SetKeyboardFocus();
        }

        // not used
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void ZoomResetVenue_Click(object sender, RoutedEventArgs e)
        {
            // The engine's reset handler is called directly, with no sender or arguments.
            _lac.ZoomResetV_Click(null, null);
        }

        private bool ProcessDistTextBox(TextBox tb)
        {
            // The Tag holds the draw-point array that tells DistTextBoxLeave which distance to
            // update. The engine's check (a number, its unit may follow, within ±1500) answers a
            // bad text with its message and leaves the model unchanged; the box then keeps focus
            // with its text selected for re-entry.
            using (var box = new System.Windows.Forms.TextBox { Text = tb.Text, Tag = tb.Tag })
            {
                // Dist_Leave returns true when it accepts the text; the WinForms box is disposed
                // by the using block either way.
                if (_lac.Dist_Leave(box))
                {
                    return true;
                }
            }
            tb.Focus();
            tb.SelectAll();
            return false;
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ProcessDistTextBox(sender as TextBox);
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            // The draw point: the row's plane and the field's place in the row (0 front X,
            // 1 front Y, 2 rear X, 3 rear Y).
            tb.Tag = new[] { planeList.Items.IndexOf(tb.DataContext), ((Panel)tb.Parent).Children.IndexOf(tb) };
            // Selecting the whole text lets typing replace the old value.
            tb.SelectAll();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return commits the text at once instead of waiting for focus loss, and marking the
            // key handled stops it going further.
            if (e.Key == Key.Return)
            {
                ProcessDistTextBox(sender as TextBox);
                e.Handled = true;
            }
        }

        private void AddPlane_Click(object sender, RoutedEventArgs e)
        {
            AddNewPlane();
        }

        private void DeletePlane_Click(object sender, RoutedEventArgs e)
        {
            // UpdatePlanes runs before the selection moves, so the list already holds the new last
            // item; with 3 planes, deleting one leaves 2 and selects index 1, and deleting the
            // only plane leaves -1.
            _lac.VenueVM.DeletePlane(CurrentPlane);
            this.MainVM.UpdatePlanes();
            CurrentPlane = _lac.VenueMdl.NumPlanes - 1;
            _lac.DataChanged();
        }

        private void HandleColorClick(int colorIdx)
        {
            // Only indices 0 through NumPlanes-1 name a plane; anything else, including -1, does
            // nothing.
            if(CurrentPlane<0 || CurrentPlane > _lac.VenueMdl.NumPlanes-1)
            {
                return;
            }
            // Button 3 reads the brush stored under "PanelBrush3" in the application resources,
            // which the cast expects to be a SolidColorBrush.
            var key = "PanelBrush" + colorIdx.ToString();
            SolidColorBrush dialog_brush = (SolidColorBrush) Application.Current.Resources[key];
            var color = dialog_brush.Color;
            _lac.VenueMdl.VenuePlanes[CurrentPlane].Color = color;
            // The model change is reported before the room panel repaints with the new color.
            _lac.DataChanged();
            _lac.VenueVM.panelRoomV.Refresh();
        }

        private void Color1_Click(object sender, RoutedEventArgs e)
        {
            HandleColorClick(1);
        }

        private void Color2_Click(object sender, RoutedEventArgs e)
        {
            HandleColorClick(2);
        }

        private void Color3_Click(object sender, RoutedEventArgs e)
        {
            HandleColorClick(3);
        }

        private void Color4_Click(object sender, RoutedEventArgs e)
        {
            HandleColorClick(4);
        }

        private void Color5_Click(object sender, RoutedEventArgs e)
        {
            HandleColorClick(5);
        }

        private void CustomColorPicker_SelectedColorChanged(Color obj)
        {
            // With no plane selected the picked color is ignored; otherwise it is written to the
            // model and the room panel repaints.
            if (CurrentPlane < 0)
            {
                return;
            }
            _lac.VenueMdl.VenuePlanes[CurrentPlane].Color = obj;
            _lac.VenueVM.panelRoomV.Refresh();
        }

        private void A_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Fields A to D pass their places 0 to 3 in the row, and the event is marked handled
            // only when HandlePlanePreviewLost returns true.
            if (HandlePlanePreviewLost(0, sender))
            {
                e.Handled = true;
            }
        }

        private void B_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (HandlePlanePreviewLost(1, sender))
            {
                e.Handled = true;
            }
        }

        private void C_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (HandlePlanePreviewLost(2, sender))
            {
                e.Handled = true;
            }
        }

        private void D_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (HandlePlanePreviewLost(3, sender))
            {
                e.Handled = true;
            }
        }

        private bool HandlePlanePreviewLost(int which, object sender)
        {
            return false;
        }

        private void D_KeyDown(object sender, KeyEventArgs e)
        {
            // Tab in a row's last field, while the last plane is selected, appends a new plane
            // instead of leaving the list.
            if (e.Key == Key.Tab && CurrentPlane == _lac.VenueMdl.NumPlanes - 1)
            {
                var x = planeList.ItemContainerGenerator.ContainerFromItem(planeList.SelectedItem) as ListBoxItem;
                if(x != null)
                {
                    var d = x.FindVisualChildren<TextBox>();
                    // Four text boxes mark a full distance row, one each for front X, front Y,
                    // rear X and rear Y.
                    if(d!=null && d.Count() == 4)
                    {
                        // The pending text is committed now, because focus loss, which commits
                        // it otherwise, has not happened yet; a text the check refuses keeps the
                        // focus and adds no plane.
                        if (!ProcessDistTextBox(sender as TextBox))
                        {
                            e.Handled = true;
                            return;
                        }
                        AddNewPlane();
                        // UpdateLayout makes the list build a container for the new item so
                        // ContainerFromItem can find it.
                        planeList.UpdateLayout();
                        var y = planeList.ItemContainerGenerator.ContainerFromItem(planeList.SelectedItem) as ListBoxItem;
                        if(y != null)
                        {
                            // The first text box in the new row is the front X field, so editing
                            // continues there.
                            var z = y.FindVisualDescendant<TextBox>();
                            if(z != null)
                            {
                                z.Focus();
                            }
                        }
                    }
                }
            }
        }

        private void AddNewPlane()
        {
            // A venue holds at most 24 planes; at that count the request does nothing.
            if(_lac.VenueMdl.NumPlanes==24)
            {
                return;
            }
            _lac.VenueVM.AddPlane();
            MainVM.UpdatePlanes();
            // The new plane, now the last one, becomes the selection.
            CurrentPlane = _lac.VenueMdl.NumPlanes - 1;
        }

        private void PlaneList_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press on the plane list moves keyboard focus to this control.
            SetKeyboardFocus();
        }

        private void SetKeyboardFocus()
        {
            Keyboard.Focus(this);
        }
    }

}
