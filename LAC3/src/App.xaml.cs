using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace LAC3
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Exit can run without a main window instance, so it is checked first.
            MainWindow main = LAC3.MainWindow.Instance;
            if (main != null) main.AttemptShutdown();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            EventManager.RegisterClassHandler(
                typeof(ListBox),
                ListBox.MouseLeftButtonDownEvent,
                new MouseButtonEventHandler(ListBoxMouseLeftButtonDown));

            // A Window class handler sees every mouse press in any window before its children do.
            EventManager.RegisterClassHandler(typeof(Window), UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(OnPreviewMouseDown));

            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotFocusEvent, new RoutedEventHandler(SelectivelySelectText));
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.LostFocusEvent, new RoutedEventHandler(UnselectText));
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.KeyUpEvent, new KeyEventHandler(TextBox_KeyUp));
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(SelectivelySelectText));
            EventManager.RegisterClassHandler(typeof(TextBox), Control.MouseDoubleClickEvent, new MouseButtonEventHandler(DoubleClickSelectsNumberPart));


            // Only the first argument is kept as the project file; later ones are ignored.
            if (e.Args != null && e.Args.Count() > 0)
                Properties["InputFile"] = e.Args[0];

            // Handlers and the input file are set before the base call, so they exist before the
            // StartupUri window is created.
            base.OnStartup(e);
        }

        //This will mimick hitting the tab key which will both shift focus which then is captured to reapply focus which then
        //triggers the selection of text in text box. 
        void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var textBox = (TextBox)sender;
            // Multi-line boxes that accept Return keep Enter for new lines.
            if (e.Key == Key.Return && !textBox.AcceptsReturn && Keyboard.FocusedElement is UIElement)
            {
                if (Keyboard.FocusedElement is TextBox)
                {
                    Keyboard.Focus(null);

                    var element = sender as UIElement;

                    if (element != null)
                    {
                        // Clearing the scope's focused element first makes Focus() a real focus
                        // change, so the text box selection is reapplied.
                        FocusManager.SetFocusedElement(FocusManager.GetFocusScope(element), null);
                        element.Focus();
                        SelectNumberPart(textBox);
                        FocusManager.SetFocusedElement(FocusManager.GetFocusScope(element), element);
                    }
                }
                e.Handled = true;
            }
        }
        private void SelectivelySelectText(object sender, RoutedEventArgs e)
        {
            TextBox textbox = (TextBox)sender;

            // Marking the event handled only when text was selected stops a click from moving the
            // caret and undoing the selection; empty boxes get normal clicks.
            if (SelectNumberPart(textbox))
                e.Handled = true;
        }
        private void UnselectText(object sender, RoutedEventArgs e)
        {
            TextBox textbox = (TextBox)sender;
            textbox.Select(0, 0);
        }
        //This resets the selected index and focus to null when listbox area is clicked and no item under mouse
        private void ListBoxMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as ListBox).SelectedIndex = -1; //if its not null itll just refocus it where we want it null
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(sender as ListBox), null);
            Keyboard.ClearFocus();
        }

        private static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

            winforms_MouseDown(); 
            // Left unhandled so the click still reaches the element under the mouse after menus
            // and selections are reset.
            e.Handled = false;
        }

        public static void winforms_MouseDown()
        {
            MainWindow main = LAC3.MainWindow.Instance;
            if (main == null) return;

            //close options menu when clicking off of it
            if (main.ViewModel.HamStackIsVisible && !main.hamburgerMenuStack.IsMouseOver && main.optionsPanel.Visibility != Visibility.Visible)
                main.Ham_Click(null, null);

            //Clear highlights and selections when clicking off the speaker list
            MappingPanel mapping = main.mappingPanel;
            // The grouping button is excluded because this preview runs before its click, which
            // would otherwise find the selections cleared.
            if (mapping.IsVisible && !mapping.CabinetListBox.IsMouseOver && !mapping.groupingBtn.IsMouseOver)
            {
                mapping.ClearSpeakerSelections(); //clear to reset selections when clicking off speaker panel
                mapping.ClearGroupSelection(); //clear to reset selections when clicking off speaker panel
            }

            Venue venue = main.venuePanel;
            if (venue.IsVisible && !venue.roomPanel.IsMouseOver && !venue.planeList.IsMouseOver && !venue.planeProps.IsMouseOver && !venue.deletePlaneBtn.IsMouseOver)
            {
                venue.ViewModel.SelectedPlaneIndex = -1;
            }
        }


        private void DoubleClickSelectsNumberPart(object sender, MouseButtonEventArgs e)
        {
            e.Handled = SelectNumberPart(sender as TextBox);
        }
        private bool SelectNumberPart(TextBox textbox)
        {
            // Null, empty or whitespace text selects nothing and returns false, so callers leave
            // the event unhandled.
            if (textbox == null || string.IsNullOrWhiteSpace(textbox.Text)) return false;

            textbox.Select(0, textbox.Text.Length);

            textbox.Focus();
            return true;
        }
    }
}
