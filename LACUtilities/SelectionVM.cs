using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace LACUtilities
{
    /// <summary>
    /// A drop-down list of strings with one selection, in the manner of a WinForms ComboBox.
    /// Index is the position of Value in Options, or -1. Value may hold a text that is not one of
    /// the options (Index is then -1); setting Index to -1 clears it. Every change of Index
    /// raises IndexChanged once.
    /// </summary>
    public class BaseSelectionVM : BaseVM
    {
        private int _index = -1;
        private string _value = string.Empty;
        private bool _enabled = true;
        private bool _replacing;

        public BaseSelectionVM()
        {
            Options = new ObservableCollection<string>();
            Options.CollectionChanged += Options_CollectionChanged;
        }

        public ObservableCollection<string> Options { get; }

        public event EventHandler IndexChanged;

        public int Index
        {
            get { return _index; }
            set
            {
                int index = value >= 0 && value < Options.Count ? value : -1;
                string text = index >= 0 ? Options[index] : string.Empty;
                Select(index, text);
            }
        }

        public string Value
        {
            get { return _value; }
            set { Select(Options.IndexOf(value), value ?? string.Empty); }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; OnPropertyChanged(); }
        }

        public int IndexOf(string option) => Options.IndexOf(option);

        public void SetIndex(int index)
        {
            Index = index;
        }

        /// <summary>
        /// Replaces the options. The selected text stays selected where it is still offered;
        /// otherwise Index becomes -1.
        /// </summary>
        public void SetOptions(params string[] options)
        {
            _replacing = true;
            try
            {
                Options.Clear();
                Options.AddStrings(options);
            }
            finally { _replacing = false; }
            OnPropertyChanged("Options");
            Select(Options.IndexOf(_value), _value);
        }

        /// <summary>
        /// Replaces the options only when they differ from the current ones (the first
        /// ignoreFirstN entries of both lists are not compared), then selects index. Returns true
        /// when the options or the index changed.
        /// </summary>
        public bool SetOptionsAndIndexIfDifferent(int ignoreFirstN, int index, params string[] options)
        {
            bool changed = false;
            if (Options.Count != options.Length || !Options.Skip(ignoreFirstN).SequenceEqual(options.Skip(ignoreFirstN)))
            {
                SetOptions(options);
                changed = true;
            }
            if (Index != index)
            {
                Index = index;
                changed = true;
            }
            return changed;
        }

        /// <summary>Runs after every change of the selection, before IndexChanged.</summary>
        protected virtual void OnSelectionChanged() { }

        private void Select(int index, string text)
        {
            bool indexChanged = _index != index;
            bool valueChanged = !string.Equals(_value, text, StringComparison.Ordinal);
            if (!indexChanged && !valueChanged)
                return;
            _index = index;
            _value = text;
            if (valueChanged) OnPropertyChanged("Value");
            if (indexChanged) OnPropertyChanged("Index");
            OnSelectionChanged();
            if (indexChanged) IndexChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Options_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_replacing)
                return;
            OnPropertyChanged("Options");
            // The options were edited in place. Replacing the selected entry selects the new
            // text at the same place; otherwise the selection follows its text (and keeps it,
            // with Index -1, while the text is not offered).
            if (e.Action == NotifyCollectionChangedAction.Replace && e.NewStartingIndex == _index)
                Select(_index, Options[_index]);
            else
                Select(Options.IndexOf(_value), _value);
        }
    }

    public class ItemSelectionVM : BaseSelectionVM
    {
        /// <summary>Replaces the options and selects the first one (or none if empty).</summary>
        public void SetOptionsAndIndex(params string[] options)
        {
            SetOptionsAndIndex(0, options);
        }

        /// <summary>Replaces the options and selects index, kept inside the new list.</summary>
        public void SetOptionsAndIndex(int index, params string[] options)
        {
            SetOptions(options);
            Index = options.Length == 0 ? -1 : MathHelper.Clamp(0, index, options.Length - 1);
        }

        /// <summary>Replaces the options only when they differ, then selects value.</summary>
        public void SetOptionsAndValueIfDifferent(string value, params string[] options)
        {
            if (!Options.SequenceEqual(options))
                SetOptions(options);
            Value = value;
        }

        public void ClearOptionsAndIndex()
        {
            SetOptions();
            Index = -1;
        }
    }

    /// <summary>
    /// A selection list whose texts stand for values of T (map: text to value). The selected
    /// value lives in the model: selecting a text writes the mapped value, and a model change
    /// selects its text.
    /// </summary>
    public class ItemMappedSelectionVM<T> : ItemSelectionVM
    {
        private readonly IBaseInterface<T> _model;
        private readonly Dictionary<string, T> _map;
        private bool _syncing;
        private bool _isVisible = true;

        public ItemMappedSelectionVM(IBaseInterface<T> model, Dictionary<string, T> map)
        {
            _model = model;
            _map = map;
            _model.ValueChanged += (o, e) => ShowModelValue();
            ShowModelValue();
        }

        public T ModelValue
        {
            get { return _model.Value; }
            set
            {
                if (Equals(_model.Value, value)) return;
                _model.Value = value;
                ShowModelValue();
                OnPropertyChanged();
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { if (_isVisible == value) return; _isVisible = value; OnPropertyChanged(); }
        }

        protected override void OnSelectionChanged()
        {
            if (_syncing) return;
            if (Value != null && _map.TryGetValue(Value, out T v) && !Equals(_model.Value, v))
            {
                _model.Value = v;
                OnPropertyChanged("ModelValue");
            }
        }

        private void ShowModelValue()
        {
            if (_syncing) return;
            _syncing = true;
            try
            {
                var text = _map.FirstOrDefault(kv => Equals(kv.Value, _model.Value)).Key;
                if (text != null) Value = text;
            }
            finally { _syncing = false; }
        }
    }

    /// <summary>
    /// A list of values of T shown as texts (an enum value's Description, or its name), with the
    /// selected value kept in the model (or here when there is none). It is enabled while it
    /// offers a choice (more than one option).
    /// </summary>
    public class ItemCollection<T> : BaseVM
    {
        private readonly IBaseInterface<T> _model;
        private T _ownValue;
        private readonly List<T> _values = new List<T>();
        private bool _isVisible = true;
        private bool _writing;

        public ItemCollection() : this(null) { }

        public ItemCollection(IBaseInterface<T> model)
        {
            _model = model;
            if (_model != null)
                _model.ValueChanged += (o, e) => { if (!_writing) RaiseValue(); };
        }

        public event EventHandler ValueChanged;

        public ObservableCollection<string> Options { get; } = new ObservableCollection<string>();

        public IEnumerable<T> OptionValues => _values;

        public T ModelValue
        {
            get { return _model != null ? _model.Value : _ownValue; }
            set
            {
                if (Equals(ModelValue, value)) return;
                _writing = true;
                try
                {
                    if (_model != null) _model.Value = value;
                    else _ownValue = value;
                }
                finally { _writing = false; }
                RaiseValue();
            }
        }

        /// <summary>The text of the selected value, or empty when it is not among the options.</summary>
        public string Value
        {
            get { return Index >= 0 ? Options[Index] : string.Empty; }
            set
            {
                int i = Options.IndexOf(value);
                if (i >= 0) ModelValue = _values[i];
            }
        }

        public int Index
        {
            get { return _values.IndexOf(ModelValue); }
            set { if (value >= 0 && value < _values.Count) ModelValue = _values[value]; }
        }

        public bool IsEnabled => _values.Count > 1;

        public bool IsVisible
        {
            get { return _isVisible; }
            set { if (_isVisible == value) return; _isVisible = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Offers options (defaultValue alone when there are none) and selects defaultValue.
        /// </summary>
        public void SetOptions(IEnumerable<T> options, T defaultValue)
        {
            _values.Clear();
            _values.AddRange(options ?? new[] { defaultValue });
            Options.Clear();
            foreach (var v in _values)
                Options.Add(v is Enum e ? e.GetDescription() : Convert.ToString(v));
            ModelValue = defaultValue;
            Refresh();
        }

        /// <summary>Removes every option; the model value is left as it is.</summary>
        public void Clear()
        {
            _values.Clear();
            Options.Clear();
            Refresh();
        }

        public void Refresh()
        {
            OnPropertyChanged("Options");
            OnPropertyChanged("OptionValues");
            OnPropertyChanged("IsEnabled");
            OnPropertyChanged("Index");
            OnPropertyChanged("Value");
            OnPropertyChanged("ModelValue");
        }

        private void RaiseValue()
        {
            OnPropertyChanged("ModelValue");
            OnPropertyChanged("Value");
            OnPropertyChanged("Index");
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public static class OptionsExtensions
    {
        /// <summary>Fills the list with the whole numbers first..last as texts ("1", "2", ...).</summary>
        public static void SetNumberRange(this ObservableCollection<string> options, int first, int last)
        {
            options.Clear();
            for (int i = first; i <= last; i++)
                options.Add(i.ToString());
        }

        public static void AddStrings(this ObservableCollection<string> options, IEnumerable<string> items)
        {
            foreach (var s in items)
                options.Add(s);
        }
    }
}
