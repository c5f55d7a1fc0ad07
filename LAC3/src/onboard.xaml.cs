/*
 * A WPF control that lets the user pick a cluster type for a project and then leaves onboarding
 * for the arrays panel. A single click on a type button only sets ClusterType on the shared view
 * model. A double click sets the type and also runs the Continue step. Continue copies the view
 * model into MainVM.lac, sets up venue planes for two of the types, reports the array type change,
 * switches the panel and calls MarkDirty(false). When a project loads, the view model is filled
 * again from the main view model's StackType.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Input;

using ApplicationUpdater;
using System.ComponentModel;
using LACModel;
using ELRITRA;

namespace LAC3 {
    public partial class Onboarding : UserControl {

        protected static MainWindow MainWindow => Application.Current.MainWindow as MainWindow;
        public OnboardingVM ViewModel => DataContext as OnboardingVM;

        public Onboarding() {

            // The DataContext is set before InitializeComponent, so bindings in the markup resolve
            // against the shared OnboardingVM. It is skipped in design mode because MainWindow is
            // reached through Application.Current.
            if (!DesignerProperties.GetIsInDesignMode(this))  
                DataContext = MainWindow.ViewModel.OnboardingVM;

            InitializeComponent();

            if (DesignerProperties.GetIsInDesignMode(this))  
                return;

            
            // Each ProjectLoaded event re-syncs the selection with the loaded project. The line
            // after it resets the selection to Suspended for the first display.
            MainWindow.ViewModel.ProjectLoaded += SetupProject;
            ViewModel.CopyIn(ClusterType.Suspended, false);
        }

        private void SetupProject(object sender = null, EventArgs e = null) {
             ViewModel.CopyIn(MainWindow.ViewModel.StackType, false);

            if(!DesignerProperties.GetIsInDesignMode(this))
                MainWindow.Lac.ArrayVM.StackType = LACConverters.ArrayTypeFromOld(MainWindow.Lac);
        }

        private void Continue_Click(object sender, RoutedEventArgs e) {

            // CopyOut runs first, so the initialisation and notification below act on lac after
            // the view model's values have been written to it.
            ViewModel.CopyOut(MainVM.lac);

            // Only Stack and GroundSubsOne set up venue planes; Suspended and SuspendedSubs skip
            // this step.
            if (ViewModel.ClusterType == ClusterType.Stack) MainVM.lac.InitVenuePlanesGS();
            else if (ViewModel.ClusterType == ClusterType.GroundSubsOne) MainVM.lac.InitVenuePlanesGSoE();

            LAC.SelectedArrayTypeChanged(MainVM.lac, ViewModel.ClusterType);

            LeaveOnboarding();
            MainWindow.Lac.MarkDirty(false);
        }

        public void LeaveOnboarding() {
            // Leaving onboarding shows the Arrays panel and applies the main view model's current
            // StackType again.
            MainWindow.Lac.PanelVM.CurPanelMode = PanelVM.PanelModes.Arrays;
            MainWindow.ViewModel.StackTypeChange(MainWindow.ViewModel.StackType);
        }

        private void Suspended_Click(object sender, RoutedEventArgs e) {
            ViewModel.ClusterType = ClusterType.Suspended;
        }

        /// <summary>
        /// A double click selects the type and continues in one gesture, so each handler passes a
        /// new RoutedEventArgs to both click handlers.
        /// </summary>
        private void suspendedBtn_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            Suspended_Click(sender, new RoutedEventArgs());
            Continue_Click(sender, new RoutedEventArgs());
        }

        private void SuspendedSubs_Click(object sender, RoutedEventArgs e) {
            ViewModel.ClusterType = ClusterType.SuspendedSubs;
        }

        private void suspendedSubBtn_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            SuspendedSubs_Click(sender, new RoutedEventArgs());
            Continue_Click(sender, new RoutedEventArgs());
        }

        private void GroundSubs_Click(object sender, RoutedEventArgs e) {
            ViewModel.ClusterType = ClusterType.GroundSubsOne;
        }

        private void gsoeBtn_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            GroundSubs_Click(sender, new RoutedEventArgs());
            Continue_Click(sender, new RoutedEventArgs());
        }

        private void GroundStack_Click(object sender, RoutedEventArgs e) {
            ViewModel.ClusterType = ClusterType.Stack;
        }

        private void groundStackBtn_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            GroundStack_Click(sender, new RoutedEventArgs());
            Continue_Click(sender, new RoutedEventArgs());
        }
    }
}
