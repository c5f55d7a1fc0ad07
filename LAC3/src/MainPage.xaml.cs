/*
 * MainVM is the window's view model over a single static LAC object, which the constructor stores
 * along with that object's PanelVM. It exposes the project title, layout values, recent-project
 * lists and several visibility and enable flags, and it works the flags out from the panel mode
 * and the cluster type. The constructor subscribes to change notifications from PanelVM, LAC,
 * ProjectVM.Instance, ArrayMdl and ArrayVM, and re-raises them under its own property names so
 * that bindings refresh. Full-screen toggling saves the window geometry through
 * MainWindow.Instance and FullScreenUtility and restores it later. Nearly every member reads lac
 * or panelVM, so the constructor must run first, and only ProjectTitle checks lac for null after
 * ClearLAC.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using LAC3.Utilities;
using LACModel;
using LACUtilities;
using ELRITRA;
using System.Windows.Interop;
using System.Collections.ObjectModel;

namespace LAC3
{
    public class MainVM : INotifyPropertyChanged
    {
        #region Property declarations
        /// <summary>
        /// Holds the "LAC major.minor - " prefix built in the constructor, which ProjectTitle puts
        /// in place of the fixed prefix in lac.Text.
        /// </summary>
        private string _projectTitle = string.Empty;
        private double _columnSeparation;
        private double _rowSeparation;
        /// <summary>
        /// Caps how many entries RecentFewProjects takes from the most-recently-used list.
        /// </summary>
        private int _numRecentItems = 5;
        private Thickness _predictionMargin;
        private ObservableCollection<FilePairVM> _recentProjects;
        private ObservableCollection<FilePairVM> _recentFewProjects;
        private OnboardingVM _Onboarding;
        private bool _HamStackIsVisible;
        private PanelVM panelVM;

        /// <summary>
        /// Holds only the tier number, because WPF keeps the rendering tier in the high word of
        /// RenderCapability.Tier, and the constructor shifts it right by 16 bits.
        /// </summary>
        public int RenderingTier; // used for Predictions
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null-conditional call lets notifications go out safely even when nothing is
            // bound yet.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Static, so every MainVM instance shares it and each constructor call overwrites it; the
        /// static DoResetDelays depends on it too.
        /// </summary>
        public static LAC lac { get; private set; }

        public string ProjectTitle
        {
            get
            {
                // After ClearLAC this returns an empty title instead of dereferencing null.
                if (lac == null) return "";

                string title = "";

                //Now a LAC3.0 project file will have extension set to "lac3", so
                //the localized Title does not need to be fixed up to say that the
                //window is dirty. The entire application title ends in "lac3", so
                //we use that for the title.
                title = lac.Text.Replace("LAC II - ", _projectTitle);
                // Example: with lac.Text "LAC II - Show.lac3" and version 3.1, the first Replace
                // gives "LAC 3.1 - Show.lac3" and this line gives "LAC 3.1 - Show". Replace
                // removes every ".lac3" it finds, not only the trailing one.
                title = title.Replace(".lac3", "");

                return title;
            }
        }

        public double ColumnSeparation
        {
            get { return _columnSeparation; }
            set
            {
                // Skipping equal values keeps bindings from getting notifications that change
                // nothing.
                if (_columnSeparation == value) return;

                _columnSeparation = value;
                OnPropertyChanged();
            }
        }
        public double RowSeparation
        {
            get { return _rowSeparation; }
            set
            {
                if (_rowSeparation == value) return;

                _rowSeparation = value;
                OnPropertyChanged();
            }
        }

        public Thickness PredictionMargin
        {
            get { return _predictionMargin; }
            set
            {
                // Equals compares the two Thickness values field by field after boxing them.
                if (Equals(_predictionMargin, value)) return;

                _predictionMargin = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Reads through the static lac on each access; the constructor re-raises CabinetList when
        /// ArrayVM reports it.
        /// </summary>
        public ObservableCollection<ELRITRA.CabinetVM> CabinetList { get { return lac.ArrayVM.CabinetList; } }

        public bool HasRecentProjects
        {
            get
            {
                // Reading RecentProjects here may trigger the lazy load of the list.
                return RecentProjects.Count > 0;
            }
        }
        public ObservableCollection<FilePairVM> RecentProjects
        {
            get
            {
                // Loads lazily on first read; the refresh also rebuilds the shorter
                // RecentFewProjects list.
                if (_recentProjects == null)
                {
                    RefreshMostRecentProjectList();
                }
                return _recentProjects;
            }
        }

        public ObservableCollection<FilePairVM> RecentFewProjects
        {
            get
            {
                if (_recentFewProjects == null)
                {
                    // Builds from a fresh MRU read, independently of whether RecentProjects has
                    // been loaded yet.
                    RefreshRecentFewProjectList(MostRecentlyUsed.Instance.GetMostRecent());
                }
                return _recentFewProjects;
            }
        }


        public LACModel.ClusterType StackType
        {
            get
            {
                // Read live from the model; the constructor's ArrayMdl subscription raises
                // StackType when ClusterType changes.
                return lac.ArrayMdl.ClusterType;
            }
        }

        public ArrayVM ArrayVM
        {
            get { return lac.ArrayVM; }
        }

        /// <summary>
        /// Set up for back up compatibility
        /// </summary>
        /// <param name="value"></param>
        public void SetStackType(ClusterType value)
        {
            //  Unless in Prediction mode, switch to Operational and continue
            if (panelVM.CurPanelMode != PanelVM.PanelModes.Prediction)
            {
                // The mode is set before StackTypeChange runs because that method captures the
                // current mode as its previous mode. In Prediction mode both steps are skipped.
                panelVM.CurPanelMode = PanelVM.PanelModes.Operational;
                StackTypeChange(value);
            }

            // Runs in every panel mode, Prediction included.
            LAC.SelectedArrayTypeChanged(lac, value);

            // The name raised here is that of the method rather than of a property, so only
            // listeners keyed on "SetStackType" react to it.
            OnPropertyChanged("SetStackType");

        }

        public string ArrayTypeText
        {
            get { return "Project Properties"; }
        }

        #region OnBoarding

        public OnboardingVM OnboardingVM
        {
            get
            {
                return _Onboarding;
            }
            private set
            {
                if (Equals(_Onboarding, value)) return;

                _Onboarding = value;
                OnPropertyChanged();
            }
        }

        #endregion

        // New Ham Stack Menu
        public event EventHandler HamMenuClickedEvent;
        public bool HamStackIsVisible
        {
            get
            {
                return _HamStackIsVisible;
            }
            set
            {
                if (_HamStackIsVisible == value) return;
                _HamStackIsVisible = value;
                // BasicTabsVisible, and ConfigTabVisible through it, are computed from this flag,
                // so they are re-raised along with it.
                OnPropertyChanged("BasicTabsVisible");
                OnPropertyChanged("ConfigTabVisible");
                OnPropertyChanged("HamStackIsVisible");

                // Listeners get the event only after the three notifications have been raised.
                if (HamMenuClickedEvent != null)
                    HamMenuClickedEvent(this, EventArgs.Empty);
            }
        }

        public bool EnableApplicationOptions // Enables application wide options
        {
            // False only in Prediction mode.
            get { return (panelVM.CurPanelMode == PanelVM.PanelModes.Prediction) ? false : true; }
        }

        public bool EnableExportGLL
        {
            get
            {
                // Export is disabled in Prediction mode and for passive line arrays. For VariSplay
                // it is also disabled when the first box is one of the listed types, or is
                // RadiationAngleA or RadiationAngleB while BoxZero is BoxAngleARemovable. Every
                // other cluster type returns true.
                if (panelVM.CurPanelMode != PanelVM.PanelModes.Prediction && lac.ArrayMdl.ClusterType != ClusterType.LineArray_Passive)
                {
                    if (lac.ArrayMdl.ClusterType == ClusterType.VariSplay)
                    {
                        if (lac.ArrayMdl.FirstBox.Type == BoxTypes.VSHexFormA ||
                            lac.ArrayMdl.FirstBox.Type == BoxTypes.VSHexFormB ||
                            lac.ArrayMdl.FirstBox.Type == BoxTypes.HexFormA ||
                            lac.ArrayMdl.FirstBox.Type == BoxTypes.HexFormB ||
                            (lac.ArrayMdl.FirstBox.Type == BoxTypes.RadiationAngleA &&
                             lac.ArrayMdl.BoxZero.Type == BoxTypes.BoxAngleARemovable) ||
                            (lac.ArrayMdl.FirstBox.Type == BoxTypes.RadiationAngleB &&
                             lac.ArrayMdl.BoxZero.Type == BoxTypes.BoxAngleARemovable) ||
                            lac.ArrayMdl.FirstBox.Type == BoxTypes.VSTrapezoidal ||
                            lac.ArrayMdl.FirstBox.Type == BoxTypes.ASquared ||
                            lac.ArrayMdl.FirstBox.Type == BoxTypes.Trapezoidal ||
                            lac.ArrayMdl.FirstBox.Type == BoxTypes.ASquaredRemovable
                           )
                            return false;
                        else
                            return true;
                    }
                    else
                        return true;
                }
                return false;
            }
        }

        public bool EnableExportSGF
        {
            // Uses the same mode and cluster test as EnableExportGLL, without the VariSplay box
            // checks.
            get { return (panelVM.CurPanelMode != PanelVM.PanelModes.Prediction && lac.ArrayMdl.ClusterType != ClusterType.LineArray_Passive) ? true : false; }
        }
        public bool BasicTabsVisible
        {
            get
            {
                // Visible only when the ham stack menu is hidden and the mode is not Prediction.
                return (HamStackIsVisible == false && panelVM.CurPanelMode != PanelVM.PanelModes.Prediction) ? true : false;
            }
        }

        //Shows Cluster Config Tab
        public bool ConfigTabVisible
        {
            get
            {
                // Adds the passive-line-array exclusion on top of BasicTabsVisible.
                return (BasicTabsVisible == true && StackType != ClusterType.LineArray_Passive) ? true : false;
            }
        }

        public MappingVM MappingVM
        {
            get { return lac.MappingVM; }
        }
        public bool MixingAirspace { get { return ProjectVM.Instance.MixingAirspace; } }

        public int NumRecentItems
        {
            get { return _numRecentItems; }
            set
            {
                // Equal values return early, so no list is rebuilt and no notification fires.
                if (value == _numRecentItems) return;

                _numRecentItems = value;
                OnPropertyChanged("RecentProjects");
                OnPropertyChanged("HasRecentProjects");
                OnPropertyChanged("RecentFewProjects");
                OnPropertyChanged("NumRecentItems");
                // The rebuild raises RecentFewProjects again, so bindings that read the old list
                // during the notification above still end up with the list cut to the new count.
                RefreshRecentFewProjectList(MostRecentlyUsed.Instance.GetMostRecent());
            }
        }


        // FULL SCREEN SUPPORT
        private WindowState windowState;
        /// <summary>
        /// Left, top, height and width are captured when full screen starts and written back when
        /// it ends.
        /// </summary>
        private double left = 0;
        private double top = 0;
        private double height;
        private double width;
        private bool _ShowFloatingTitleBar;
        public bool IsFullScreen
        {
            // Reports false when no main window exists yet.
            get { return MainWindow.Instance?.IsFullScreen ?? false; }
            set
            {
                if (IsFullScreen == value) { return; }

                MainWindow theWindow = MainWindow.Instance;

                theWindow.IsFullScreen = value;
                if (value)
                {
                    // The state and position are saved before the style and state below change
                    // them.
                    windowState = theWindow.WindowState;
                    left = theWindow.Left;
                    top = theWindow.Top;
                    theWindow.ResizeMode = ResizeMode.NoResize;
                    theWindow.WindowStyle = WindowStyle.None;
                    theWindow.WindowState = System.Windows.WindowState.Normal;
                    // Size is read after the state is set to Normal, so it records the restored
                    // size and not the maximized one.
                    height = theWindow.Height;
                    width = theWindow.Width;

                    // The floating title bar stays hidden until the full-screen utility reports
                    // its result through the callback.
                    ShowFloatingTitleBar = false;

                    // The callback's result passes through the ShowFloatingTitleBar setter, which
                    // combines it with IsFullScreen, so a callback that arrives after leaving full
                    // screen leaves the bar hidden.
                    Utilities.FullScreenUtility.Instance.SetFullScreenMode(theWindow, delegate (bool result)
                    {
                        this.ShowFloatingTitleBar = result;
                    });
                }
                else
                {
                    Utilities.FullScreenUtility.Instance.ClearFullScreenMode();
                    theWindow.Height = height;
                    theWindow.Width = width;
                    theWindow.WindowState = System.Windows.WindowState.Normal;
                    theWindow.WindowStyle = WindowStyle.SingleBorderWindow;
                    theWindow.ResizeMode = ResizeMode.CanResizeWithGrip;

                    // The window ends in the saved state. A saved Maximized state stays Maximized,
                    // and a saved Normal state is applied after this step.
                    theWindow.WindowState = System.Windows.WindowState.Maximized;
                    if (windowState != WindowState.Maximized)
                    {
                        theWindow.WindowState = windowState;
                    }

                    // Position is restored last, after the state changes above.
                    theWindow.Left = left;
                    theWindow.Top = top;
                }
                OnPropertyChanged("ShowFloatingTitleBar");
                OnPropertyChanged("IsFullScreen");
            }
        }
        public bool ShowFloatingTitleBar
        {
            // The getter also requires full screen, so the bar reads false whenever the window is
            // windowed, whatever the field holds.
            get { return IsFullScreen && _ShowFloatingTitleBar; }
            private set
            {
                if (_ShowFloatingTitleBar == value) return;
                // The stored value may differ from the value given, because it is forced to false
                // when the window is not full screen. The early return compares against that
                // stored value.
                _ShowFloatingTitleBar = IsFullScreen && value;
                OnPropertyChanged("ShowFloatingTitleBar");
            }
        }
        
        //Used to help select the panes on the left hand corner when a project is loaded
        public PanelVM.PanelModes CurPanelMode
        {
            get { return panelVM.CurPanelMode; }
            set
            {
                // Compares with the PanelVM value, so no notification fires when the mode is
                // already set.
                if (CurPanelMode == value) return;
                panelVM.CurPanelMode = value;
                OnPropertyChanged("CurPanelMode");
            }
        }

        public MainVM(LAC Lac, Version v)
        {
            // Example: Version 3.2 gives the prefix "LAC 3.2 - ".
            _projectTitle = string.Format("LAC {0}.{1} - ", v.Major, v.Minor);
            lac = Lac;
            // The cached PanelVM outlives ClearLAC, so mode-based members keep working after lac
            // is cleared.
            panelVM = Lac.PanelVM;
            //Handle a PanelVM change so that the Tabs visibility bindings can react
            //If a property is added in beind visibilty it needs to be exposed here as well
            panelVM.PropertyChanged += (o, e) =>
            {
                // Every property computed from the panel mode is re-raised, so any new
                // mode-dependent property must be added to this list.
                if (e.PropertyName == "CurPanelMode")
                {
                    OnPropertyChanged("CurPanelMode");
                    OnPropertyChanged("BasicTabsVisible");
                    OnPropertyChanged("ConfigTabVisible");
                    OnPropertyChanged("EnableApplicationOptions");
                    OnPropertyChanged("EnableExportGLL");
                    OnPropertyChanged("EnableExportSGF");
                }
            };

            OnboardingVM = new OnboardingVM(lac);
            // The onboarding view model starts out loaded for a powered line array.
            OnboardingVM.CopyIn(ClusterType.LineArray_Powered, false);


            //Refresh the title when a change is made to a LAC object
            lac.SetDirty += (o, e) =>
            {
                // Each dirty notification from LAC refreshes the title binding.
                OnPropertyChanged("ProjectTitle");
            };

            //When new Boxes added, find related speaker, redo combobox
            lac.UpdatedComboBox += Lac_updatedComboBox;

            // The value is read once, at construction.
            RenderingTier = (RenderCapability.Tier >> 16);


            //To allow Mixing Airspace to listen to Project VM
            ProjectVM.Instance.PropertyChanged += (o, e) =>
            {
                // Forwards only the MixingAirspace change from the shared ProjectVM.
                if (e.PropertyName == "MixingAirspace")
                {
                    OnPropertyChanged("MixingAirspace");
                }
            };

            // To help update the stack type in the top frame
            lac.ArrayMdl.PropertyChanged += (o, e) =>
            {
                // Export availability depends on ClusterType, so it is re-raised together with
                // StackType.
                if (e.PropertyName == "ClusterType")
                {
                    OnPropertyChanged("StackType");
                    OnPropertyChanged("EnableExportGLL");
                    OnPropertyChanged("EnableExportSGF");
                }
            };

            lac.ArrayVM.PropertyChanged += (o, e) =>
             {
                 // The CabinetList getter returns whatever collection ArrayVM holds now, so a
                 // replaced list reaches bindings through this notification.
                 if (e.PropertyName == "CabinetList")
                 {
                     OnPropertyChanged("CabinetList");
                 }
             };

        }


        // New BoxType assigned, update the speaker option
        private void Lac_updatedComboBox(object sender, EventArgs e)
        {
            var obj = sender as BaseSelectionVM;
            // Senders that are not BaseSelectionVM are ignored. Otherwise the speaker whose
            // BoxType is the sender is found by reference, and the index is checked against
            // CabinetList before refreshing group 0, because FindIndex returns -1 on no match.
            if (obj != null)
            {
                // find the speaker associated
                int ix = Array.FindIndex(lac.ArrayVM.Speakers, c => c.BoxType == obj);

                // We have a new BoxType, update the associated speaker
                if (ix >= 0 && ix < lac.ArrayVM.CabinetList.Count)
                    RedoCombobox(0, ix);
            }
        }


        // When a new BoxType is added, update speaker accordingly
        public void RedoCombobox(int ixGroup, int ix)
        {
            // An empty cabinet list returns at once.
            if (lac.ArrayVM.CabinetList.Count < 1) return;

            // Both the group and the index must match. When no cabinet matches, nothing is
            // refreshed.
            var speakerCabinet = lac.ArrayVM.CabinetList.FirstOrDefault(c => c.GSGroupIndex == ixGroup && c.Index == ix);
            if (speakerCabinet == null) return;
            speakerCabinet.RaiseAllProperties();   // New combobox selection, need to update the view
        }

        public void ClearLAC()
        {
            // Clears the shared static reference for all instances; afterwards only ProjectTitle
            // guards against null.
            lac = null;
        }

        public void UpdatePlanes() //This actually updates Click and Drag views, not available yet
        {
            // Raises a notification name that is not a property, as a signal for listeners keyed
            // on it.
            OnPropertyChanged("UpdatePlanes");
        }

        public void RefreshMostRecentProjectList()
        {
            var recentProjects = MostRecentlyUsed.Instance.GetMostRecent();
            // Each call replaces the collection instead of editing it, so bindings pick up the new
            // instance through the notifications below.
            _recentProjects = new ObservableCollection<FilePairVM>(recentProjects);

            OnPropertyChanged("HasRecentProjects");
            OnPropertyChanged("RecentProjects");
            RefreshRecentFewProjectList(recentProjects);
        }
        private void RefreshRecentFewProjectList(List<FilePairVM> recentProjects)
        {
            // Take returns fewer items when the list is shorter than NumRecentItems, and none when
            // NumRecentItems is 0.
            _recentFewProjects = new ObservableCollection<FilePairVM>(recentProjects.Take(NumRecentItems));

            OnPropertyChanged("RecentFewProjects");
        }

        public void UpdateProjectInformation()
        {
            // Old box types are converted before the title and ProjectLoaded notifications fire,
            // so listeners see the converted boxes.
            LACConverters.BoxesFromOld(lac.ArrayVM, lac);//just in case there are some BoxTypes that did not translate
            //Show the new file name in the title bar
            OnPropertyChanged("ProjectTitle");

            //Raise an event in order to let the Main window know to jump to Array Configuration
            //and other house cleaning
            if (ProjectLoaded != null)
                ProjectLoaded(this, new EventArgs());
        }

        public event EventHandler ProjectLoaded;


        #region Zoom Methods for Focus and Ground

        public static float SliderToZoomValue(float sliderValue)
        {
            const float maxZoom = 20f;
            const float minSlope = (-1f / 19);
            const float minIntercept = 2 - minSlope;

            // Slider values up to 20 map to 1/(2 + (1 - s)/19). Slider 1 gives 1/2 = 0.5, slider 0
            // gives about 0.487, and slider 20 gives 1.0. Above 20 the zoom is linear: slider 40
            // gives 2.0. Both branches give 1.0 at 20, so the curve has no jump.
            if (sliderValue <= 20f)
            {
                return 1 / ((float)sliderValue * minSlope + minIntercept);
            }
            else
            {
                return (float)sliderValue / maxZoom;
            }
        }

        #endregion //Zoom Methods for Focus and Ground


        public static void DoResetDelays()
        {
            // Needs the static lac to be set, that is, a MainVM must have been constructed and
            // ClearLAC not called since.
            lac.ResetDelays_Click();
        }


        public void StackTypeChange(LACModel.ClusterType value)
        {
            //Storing the last panel mode to remember where the user was
            PanelVM.PanelModes prevPanelMode = panelVM.CurPanelMode;

            //This controls the transtions the back_range and back_ground type between each other
            LACConverters.SelectedTabChanged(lac, panelVM.CurPanelMode);

            // The previous mode is restored after SelectedTabChanged in every case except a move
            // from GroundRange to a passive line array.
            if (prevPanelMode != PanelVM.PanelModes.GroundRange || value != ClusterType.LineArray_Passive)
            {
                panelVM.CurPanelMode = prevPanelMode;
                return;
            }
            //back_ground (3) transitions to back_range (2)
            if (panelVM.CurPanelMode != PanelVM.PanelModes.ConfigurationOutput)
            {
                // Example: GroundRange with value LineArray_Passive ends in ConfigurationOutput,
                // while GroundRange with any other type stays in GroundRange.
                panelVM.CurPanelMode = PanelVM.PanelModes.ConfigurationOutput;
            }
        }
    }
}
