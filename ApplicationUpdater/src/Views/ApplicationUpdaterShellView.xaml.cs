using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace ApplicationUpdater.Views
{
    /// <summary>
    /// Interaction logic for ApplicationUpdaterShellView.xaml
    /// </summary>
    public partial class ApplicationUpdaterShellView : Window
    {
        // Create and initialize new instances.
        #region Constructors
        /// <summary>
        /// Initializes a new instance of this type.
        /// </summary>
        public ApplicationUpdaterShellView()
        {
            // Initialize the component.
            this.InitializeComponent();

            // When the close window command executes, handle it.
            this.CommandBindings.Add(new CommandBinding(
                SystemCommands.CloseWindowCommand, this.OnCloseWindow));

            // When the minimize window command executes, handle it.
            this.CommandBindings.Add(new CommandBinding(
                SystemCommands.MinimizeWindowCommand, this.OnMinimizeWindow, this.OnCanMinimizeWindow));
        }
        #endregion

        // Define nested elements in this type.
        #region Methods
        /// <summary>
        /// When this command executes, check if the window can be resized.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void OnCanResizeWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            // Set flag to true if the window can resize.
            e.CanExecute = this.ResizeMode == ResizeMode.CanResize ||
                this.ResizeMode == ResizeMode.CanResizeWithGrip;
        }

        /// <summary>
        /// When this command executes, check if the window can be minimized.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void OnCanMinimizeWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            // Set flag to true if the window can minimize.
            e.CanExecute = this.ResizeMode != ResizeMode.NoResize;
        }

        /// <summary>
        /// When the close window command executes, handle it.
        /// </summary>
        /// <param name="target">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void OnCloseWindow(object target, ExecutedRoutedEventArgs e)
        {
            // Call the close window method.
            SystemCommands.CloseWindow(this);
        }

        /// <summary>
        /// When the maximize window command executes, handle it.
        /// </summary>
        /// <param name="target">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void OnMaximizeWindow(object target, ExecutedRoutedEventArgs e)
        {
            // Call the maximize window method.
            SystemCommands.MaximizeWindow(this);
        }

        /// <summary>
        /// When the minimize window command executes, handle it.
        /// </summary>
        /// <param name="target">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void OnMinimizeWindow(object target, ExecutedRoutedEventArgs e)
        {
            // Call the minimize window method.
            SystemCommands.MinimizeWindow(this);
        }

        /// <summary>
        /// When the restore window command executes, handle it.
        /// </summary>
        /// <param name="target">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void OnRestoreWindow(object target, ExecutedRoutedEventArgs e)
        {
            // Call the restore window method.
            SystemCommands.RestoreWindow(this);
        }
        #endregion
    }
}
