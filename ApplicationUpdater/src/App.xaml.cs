using System.Windows;

namespace ApplicationUpdater
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        // Create and initialize new instances.
        #region Constructors
        /// <summary>
        /// Initializes a new instance of this type; the bootstrapper shows the updater at start-up.
        /// </summary>
        public App()
        {
            new AppBootstrapper();
        }
        #endregion
    }
}
