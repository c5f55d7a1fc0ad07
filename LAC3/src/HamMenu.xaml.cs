/*
 * Code-behind for the hamburger menu control, which routes each menu click to the main window, its
 * view model or the LAC object and then hides the menu stack. All of these are reached through
 * static properties that re-read Application.Current.MainWindow on every access. The constructor
 * makes the control its own DataContext and scrolls the menu back to the top whenever the view
 * model raises its menu-clicked event. A size handler also works out how many recent items fit in
 * the list and stores that count on the view model.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Linq;
using ELRITRA;
using System.Reflection;

namespace LAC3
{
    /// <summary>
    /// Interaction logic for HamMenu.xaml
    /// </summary>
    public partial class HamMenu : UserControl, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters can call this with no
        /// argument.
        /// </summary>
        public virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged
        #region Class Members

        /// <summary>
        /// Registered with a default value of true.
        /// </summary>
        public static readonly DependencyProperty ExitActiveProperty = DependencyProperty.Register(nameof(ExitActiveProperty), typeof(bool), typeof(HamMenu), new FrameworkPropertyMetadata(true));
        /// <summary>
        /// Uses an "as" cast, so this is null when the application's main window is not a
        /// MainWindow, and the members that go through it would then throw.
        /// </summary>
        protected static MainWindow MainWindow => (Application.Current.MainWindow as MainWindow);
        public LAC Lac => MainWindow.Lac;
        public static MainVM MainVM => MainWindow.ViewModel;
        public MappingVM MappingVM => MainVM.MappingVM;
        public string AppVersionString
        {
            get
            {
                Version version = Assembly.GetExecutingAssembly().GetName().Version;
                return "Version " + string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
            }
        }
        #endregion Class Members

        #region Constructors
        public HamMenu()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this control's
            // own properties, such as AppVersionString.
            DataContext = this;
            this.InitializeComponent();
            var lac = MainWindow.Lac;
            MainVM.HamMenuClickedEvent += (o, e) =>
            {
                hammenu_scrollviewer.ScrollToTop();
            };
        }
        #endregion End Constructors

        #region Public Methods
        /// <summary>
        /// New, Save and Save As all reset the view first, then run the LAC action, then hide the
        /// menu stack.
        /// </summary>
        private void New_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.DoResetView();
            Lac.NewProject();
            MainVM.HamStackIsVisible = false;
        }
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.DoResetView();
            Lac.SaveToolStripButton_Click();
            MainVM.HamStackIsVisible = false;
        }
        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.DoResetView();
            Lac.SaveAsToolStripMenuItem_Click();
            MainVM.HamStackIsVisible = false;
        }
        // Asked for by the user, so it also says when no update is needed or the check fails.
        private void CheckForUpdates_Click(object sender, RoutedEventArgs e)
        {
            MainVM.HamStackIsVisible = false;
            ApplicationUpdateChecker.CheckForUpdateAsync(true, MainWindow, ApplicationThemeSettings.Instance.IsDarkTheme);
        }
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            // If Instance is null, the comparison is false and shutdown goes ahead; only an
            // explicit false from AttemptShutdown cancels it.
            if(MainWindow.Instance?.AttemptShutdown() == false)
                return;
            Application.Current.Shutdown();
        }
        private void Options_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.DoResetView();
            // Unchecks the options toggle and collapses the options panel before the options
            // window is toggled.
            MainWindow.hamburgerMenuStack.AppOpts.IsChecked = false;
            MainWindow.optionsPanel.Visibility = Visibility.Collapsed;
            MainVM.HamStackIsVisible = false;
            (Application.Current.MainWindow as MainWindow).WindowManager.ToggleWindow<ApplicationOptions>();
        }
        public void Help_Click(object sender, RoutedEventArgs e)
        {
            Help_Click();
        }
        /// <summary>
        /// Static so it can be called without a menu instance. It tries the local help file first,
        /// falls back to the web site, and ignores any error from either attempt.
        /// </summary>
        public static void Help_Click()
        {
            try
            { System.Windows.Forms.Help.ShowHelp(null, "LAC_3_Help.chm"); }
            catch (Exception)
            {
                try // Open the web site if the help file can't be found.
                { Process.Start("www.vendor-support.example"); }
                catch (Exception) { }
            }

            if (MainVM.HamStackIsVisible)
            {
                MainVM.HamStackIsVisible = false;
            }
        }

        /// <summary>
        /// Gives keyboard focus back to the main window when the pointer leaves the list.
        /// </summary>
        private void ListBox_MouseLeave(object sender, MouseEventArgs e)
        {
            Application.Current.MainWindow.Focus();
        }

        /// <summary>
        /// Ignores width-only changes. It divides the list height by the first item's rendered
        /// height, so a height of 200 with items 25 high gives 8 recent items.
        /// </summary>
        private void ListBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!e.HeightChanged)
                return;
            double height = e.NewSize.Height;
            ListBox listbox = sender as ListBox;
            int ct = listbox.Items.Count;

            if (ct == 0)
            {
                return;
            }

            // get the rendered height from the first item
            // assuming they all have the same height 
            // and some space between which is not accounted/covered here 
            FrameworkElement feItem = listbox.ItemContainerGenerator.ContainerFromItem(listbox.Items[0]) as FrameworkElement;

            // Stays 1 when the first container is not yet generated or has zero height.
            int max = 1;
            if (feItem != null && feItem.ActualHeight > 0)
            {
                max = Math.Max((int)(height / feItem.ActualHeight), 1);
            }
            
            MainVM.NumRecentItems = max;
        }

        #endregion Public Methods
    }
}
