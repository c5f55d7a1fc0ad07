// Stand-in for Caliburn.Micro's IWindowManager/WindowManager (WPF platform part, not served):
// shows the window located for a view model.
using System.Windows;

namespace Caliburn.Micro
{
    public interface IWindowManager
    {
        void ShowWindow(object rootModel);
    }

    public class WindowManager : IWindowManager
    {
        public void ShowWindow(object rootModel)
        {
            var window = (Window)ViewLocator.LocateAndBind(rootModel);
            window.Show();
        }
    }
}
