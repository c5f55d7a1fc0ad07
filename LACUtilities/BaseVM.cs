using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace LACUtilities
{
    /// <summary>
    /// Base of every view model: raises PropertyChanged by name. Callers outside the class raise
    /// it too (for example Spacing.OnPropertyChanged("UserText") after a validation rule).
    /// </summary>
    public class BaseVM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged once for every public property, so every binding re-reads and
        /// every handler that watches a single name sees it.
        /// </summary>
        public void RaiseAllProperties()
        {
            foreach (PropertyInfo p in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Only an indexer (named Item) has its signature read: under Mono that read fails
                // for a property of a WPF type.
                if (p.Name != "Item" || p.GetIndexParameters().Length == 0)
                    OnPropertyChanged(p.Name);
            }
        }
    }

    /// <summary>
    /// ICommand over two delegates. Without a predicate the command can always run. WPF
    /// subscribers are also asked again whenever WPF requeries its commands.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute) : this(execute, null) { }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        private EventHandler _canExecuteChanged;

        public event EventHandler CanExecuteChanged
        {
            add { _canExecuteChanged += value; Requery(value, true); }
            remove { _canExecuteChanged -= value; Requery(value, false); }
        }

        // Kept apart so that PresentationCore is loaded only when WPF subscribes.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Requery(EventHandler handler, bool add)
        {
            if (add) CommandManager.RequerySuggested += handler;
            else CommandManager.RequerySuggested -= handler;
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

        public void Execute(object parameter) => _execute(parameter);

        public void RaiseCanExecuteChanged() => _canExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
