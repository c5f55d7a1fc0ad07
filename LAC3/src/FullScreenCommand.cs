/*
 * Toggles the main view model's full-screen flag, then closes the hamburger menu.
 */
namespace LAC3
{
    public class FullScreenCommand : LacCommand
    {
        public override void Execute(object parameter)
        {
            MainVM.IsFullScreen = !MainVM.IsFullScreen;
            CloseHamburgerMenu();
        }
    }
}
