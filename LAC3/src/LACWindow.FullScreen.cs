using System.Windows;
using System.Windows.Controls.Primitives;

namespace LAC3
{
    public partial class LACWindow
    {
        /// <summary>
        /// The main window's full-screen toggle runs the same command as the menu, so MainVM saves
        /// and restores the window placement. Other windows have no full-screen mode.
        /// </summary>
        partial void HookFullScreen(ButtonBase fullScreenButton)
        {
            if (!(this is MainWindow)) return;
            fullScreenButton.Command = new FullScreenCommand();
            fullScreenButton.Visibility = Visibility.Visible;
        }
    }
}
