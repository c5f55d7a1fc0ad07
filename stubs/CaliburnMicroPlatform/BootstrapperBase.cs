// Stand-in for Caliburn.Micro's BootstrapperBase (WPF platform part, not served):
// configures the application on Start and shows the root view model's window at start-up.
using System;
using System.Windows;

namespace Caliburn.Micro
{
    public abstract class BootstrapperBase
    {
        private readonly bool _useApplication;

        protected BootstrapperBase(bool useApplication = true)
        {
            _useApplication = useApplication;
        }

        /// <summary>Puts Caliburn.Micro's UI-thread work on the dispatcher, registers the application's assembly,
        /// configures, and hooks the application's start-up.</summary>
        public void Start()
        {
            PlatformProvider.Current = new XamlPlatformProvider();
            if (!AssemblySource.Instance.Contains(GetType().Assembly))
            {
                AssemblySource.Instance.Add(GetType().Assembly);
            }

            Configure();
            if (_useApplication)
            {
                Application.Current.Startup += OnStartup;
            }
        }

        /// <summary>Override to set up the container.</summary>
        protected virtual void Configure()
        {
        }

        /// <summary>Override to resolve a service from the container.</summary>
        protected virtual object GetInstance(Type serviceType, string key)
        {
            return Activator.CreateInstance(serviceType);
        }

        /// <summary>Override to act when the application starts.</summary>
        protected virtual void OnStartup(object sender, StartupEventArgs e)
        {
        }

        /// <summary>Resolves the view model and shows its view as a window.</summary>
        protected void DisplayRootViewFor<TViewModel>()
        {
            var windowManager = (IWindowManager)GetInstance(typeof(IWindowManager), null);
            windowManager.ShowWindow(GetInstance(typeof(TViewModel), null));
        }
    }
}
