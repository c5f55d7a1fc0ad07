using System.ComponentModel;

namespace LAC3.MessageBox
{
    /// <summary>What a message box shows: its title and its message, each change notified to the view.</summary>
    public class MessageBoxData : INotifyPropertyChanged
    {
        /// <summary>
        /// Both start empty, never null, until set.
        /// </summary>
        private string _title = string.Empty;
        private string _message = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get { return _title; }
            set
            {
                // Equal text returns early, so assigning the same title raises no PropertyChanged.
                if (_title == value) return;
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (_message == value) return;
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The event is null when nobody subscribes, and nothing is raised then.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
