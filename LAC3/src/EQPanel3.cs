/*
 * Hosts the shared input EQ graph, a WinForms control taken from Lac.eqgraph, inside a WPF panel
 * bound to an EqPanelVM. The constructor sets the view model before InitializeComponent so that
 * bindings resolve against it, and it prevents the window from being maximized. OnLoaded styles
 * the graph, places it in wfEqPanel and keeps it sized to that panel. Spin and focus-loss events
 * from numeric edit boxes go to whichever view model type is bound to the box. Closing cleans the
 * view model cache without changing Lac's dirty state.
 */
using ELRITRA;
using LAC3.Utilities;
using LACUtilities;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using EQGraphControl;

namespace LAC3
{
    public partial class EQPanel3 : LACWindow
    {
        /// <summary>
        /// The main window is looked up on every access. If the application's main window is not a
        /// MainWindow, this returns null, and Lac and MainVM then throw.
        /// </summary>
        protected static MainWindow MainWindow
        {
            get { return System.Windows.Application.Current.MainWindow as MainWindow; }
        }

        public LAC Lac { get { return MainWindow.Lac; } }
        public MainVM MainVM { get { return MainWindow.ViewModel; } }
        private EqPanelVM ViewModel
        {
            // This is null if DataContext has been replaced by an object of another type.
            get { return this.DataContext as EqPanelVM; }
        }

        /// <summary>
        /// Create the EQPanel
        /// </summary>
        public EQPanel3()
        {
            // Create our context...
            this.DataContext = new EqPanelVM( Lac.eqgraph, Lac );

            InitializeComponent();

            AllowMinMax = false;
            this.ResizeMode = ResizeMode.NoResize;
            // ResizeMode alone does not stop the window state from changing, so any switch to
            // Maximized is turned straight back to Normal.
            StateChanged += ( o, e ) =>
            {
                if ( WindowState == WindowState.Maximized ) { WindowState = WindowState.Normal; }
            };

            // Intercept these events...
            Closing += EQPanel3_Closing;
        }

        /// <summary>
        /// The handler unhooks itself first, so a repeated Closing event does not clean the cache a
        /// second time.
        /// </summary>
        private void EQPanel3_Closing( object sender, System.ComponentModel.CancelEventArgs e )
        {
            // Unhook event
            this.Closing -= EQPanel3_Closing;

            // Mark OC92 calls for cache clean-up.
            bool isDirty = Lac.IsDirty();
            ViewModel.CleanCache();
            // The flag is read before CleanCache and written back after it, so closing the panel
            // leaves Lac's dirty state as it was, whatever the clean-up touched.
            Lac.MarkDirty(isDirty);
        }

        public void SetSelectdeCircuit( int boxNumber )
        {
            ViewModel.SetCircuit( boxNumber );
        }

        /// <summary>
        /// Called when the EqPanel is initially constructed.
        /// </summary>
        void OnLoaded( object sender, RoutedEventArgs e )
        {
            // This is the shared InputEQGraph instance, so every property set here stays on it
            // beyond this panel.
            EQGraph graph = Lac.eqgraph.InputEQGraph;
            graph.Location = new System.Drawing.Point( 0, 0 );
            // The size set from the host here is replaced a few lines below by the size of
            // wfEqPanel.
            graph.Width = (int)eqGraphHost.ActualWidth;
            graph.Height = (int)eqGraphHost.ActualHeight;
            graph.ShowBlocks = false;
            graph.BackColor = ColorUtility.Instance.GetDrawingColor("GraphBackgroundColor");
            graph.GridColor = ColorUtility.Instance.GetDrawingColor("GrayBodyTextColor");
            graph.TickColor = ColorUtility.Instance.GetDrawingColor("GrayBodyTextColor");

            graph.DrawLargeNubs = false;
            graph.HorizGridEachDb = 12.0;
            graph.HorizTickEachDb = 12.0;
            graph.MarginLeft = 20;
            graph.MarginBottom = 20;
            graph.MarginRight = 10;
            graph.MarginTop = 25;
            graph.MarginColor = ColorUtility.Instance.GetDrawingColor("Gray38Color");
            graph.BorderColor = ColorUtility.Instance.GetDrawingColor("GrayBodyTextColor");
            graph.ShowTicks = false;
            graph.NubDiameter = 9;
            graph.NubDiameterEx = 9;
            graph.NubDrawPeqWhen = NubDrawWhen.Always;
            // The font size scales with dpiScale; for example, a dpiScale of 1.5 gives a 15-point
            // font.
            graph.CurveFont = new System.Drawing.Font( "Arial", 10 * Lac.dpiScale );
            graph.NubDrawStylePeqPrimary = NubDrawStyle.OutlinedCircle;
            wfEqPanel.Controls.Add( Lac.eqgraph.InputEQGraph );
            Lac.eqgraph.InputEQGraph.Height = wfEqPanel.Height;
            Lac.eqgraph.InputEQGraph.Width = wfEqPanel.Width;
            // After this, the graph keeps matching wfEqPanel on every later resize.
            wfEqPanel.SizeChanged += ( o, r ) =>
            {
                Lac.eqgraph.InputEQGraph.Height = wfEqPanel.Height;
                Lac.eqgraph.InputEQGraph.Width = wfEqPanel.Width;
            };
        }

        private void Spin( object sender, SpinEventArgs e )
        {
            NumericEditBox numEdit = sender as NumericEditBox;
            if ( numEdit != null )
            {
                RealTextBoxVM sourceVM = numEdit.DataSource as RealTextBoxVM;
                if ( sourceVM != null )
                {
                    // A RealTextBoxVM takes the spin direction directly.
                    sourceVM.DoSpin( e.Direction );
                }
                else
                {
                    ScrollableFloatVM sourceFloatVM = numEdit.DataSource as ScrollableFloatVM;
                    if ( sourceFloatVM != null )
                    {
                        // Spinning up maps to SmallDecrement and spinning down to SmallIncrement,
                        // passed as a scroll event at position 0.
                        ScrollEventType spinDir = e.Direction == SpinDirection.Up ? ScrollEventType.SmallDecrement : ScrollEventType.SmallIncrement;
                        sourceFloatVM.Scroll( numEdit.DataSource, new ScrollEventArgs( spinDir , 0 ) );
                    }
                }
            }
        }

        /// <summary>
        /// Every time the user tabs away from one of the primary or filter frequency fields (widget left) then
        /// we need to call beginEdit and EndEdit on the OC92 object bound to that field.
        /// </summary>
        /// <param name="sender">Sender is the numeric edit box.  We use the parent context to get the OC92 ref.</param>
        /// <param name="e">Event args</param>
        private void NumericEditBox_PreviewLostKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
        {
            if ( !( sender is NumericEditBox ) )
            {
                return;
            }

            NumericEditBox numEditBox = sender as NumericEditBox;
            // RealTextBoxVM is checked first and returns after validating, so it never reaches the
            // FloatVM branch.
            if ( numEditBox.DataSource is RealTextBoxVM )
            {
                // Some of these Real TextBox VM need a value validation when losing keyboard focus, which is not the case for FloatVM.
                ( numEditBox.DataSource as RealTextBoxVM ).Validate( e );
                return;
            }
            if ( numEditBox.DataSource is FloatVM )
            {
                FloatVM floatVM = numEditBox.DataSource as FloatVM;
                // Leave is an optional callback. It receives the view model and the text shown in
                // the box; when it is null, nothing happens.
                floatVM.Leave?.Invoke( floatVM, numEditBox.DisplayedText );
            }
        }
    }
}
