using System;
using System.Windows;
using System.Windows.Input;

namespace LAC3
{
    /// <summary>
    /// Base of the program's commands: gives them the main window, its view model and the engine,
    /// and closes the hamburger menu once a command has run.
    /// </summary>
    public abstract class LacCommand : ICommand
    {
        protected static MainWindow MainWindow => Application.Current?.MainWindow as MainWindow;
        protected ELRITRA.LAC Lac => MainWindow?.Lac;
        protected MainVM MainVM => MainWindow?.ViewModel;

        /// <summary>WPF asks again whenever the input or focus changes.</summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>A command can run while the engine is up.</summary>
        public virtual bool CanExecute(object parameter)
        {
            return Lac != null;
        }

        /// <summary>What every command does last: the menu it was chosen from closes.</summary>
        public virtual void Execute(object parameter)
        {
            CloseHamburgerMenu();
        }

        protected void CloseHamburgerMenu()
        {
            if (MainVM != null && MainVM.HamStackIsVisible)
                MainVM.HamStackIsVisible = false;
        }

        /// <summary>Puts a saved or opened project at the top of the recent projects and refreshes their lists.</summary>
        public static void UpdateRecentFiles(string path)
        {
            MostRecentlyUsed.Instance.Add(path);
            MainWindow?.ViewModel?.RefreshMostRecentProjectList();
        }
    }

    /// <summary>
    /// Opens a project: the one given (a recent project or a path), or, without one, the file the
    /// user picks in the engine's open dialog. The engine asks first about unsaved changes.
    /// </summary>
    public class OpenCommand : LacCommand
    {
        public override void Execute(object parameter)
        {
            if (Lac == null || MainVM == null)
                return;
            MainWindow.DoResetView();
            string path = (parameter as FilePairVM)?.FullName ?? parameter as string;
            if (Lac.OpenProject(path))
            {
                UpdateRecentFiles(Lac.FileName);
                MainVM.UpdateProjectInformation();
                // As at start-up with a project file: an opened project shows its venue.
                MainVM.lac.PanelVM.CurPanelMode = ELRITRA.PanelVM.PanelModes.VENUE;
            }
            base.Execute(parameter);
        }
    }
}
