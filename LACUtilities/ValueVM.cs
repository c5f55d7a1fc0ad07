using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace LACUtilities
{
    /// <summary>
    /// A value held somewhere else (usually a model property). ValueChanged is raised when the
    /// holder reports a change.
    /// </summary>
    public interface IBaseInterface<T>
    {
        T Value { get; set; }
        event EventHandler ValueChanged;
    }

    /// <summary>
    /// Reads and writes one property or field of a model, named by a lambda such as
    /// x =&gt; x.Humidity. When the model implements INotifyPropertyChanged, a change of that
    /// property (or of all properties) raises ValueChanged.
    /// </summary>
    public class ValueType<TModel, TValue> : IBaseInterface<TValue>
    {
        private readonly TModel _model;
        private readonly Func<TModel, TValue> _get;
        private readonly Action<TModel, TValue> _set;
        private readonly string _name;

        public ValueType(TModel model, Expression<Func<TModel, TValue>> property)
        {
            _model = model;
            _get = property.Compile();
            Expression body = property.Body;
            if (body is UnaryExpression u && u.NodeType == ExpressionType.Convert)
                body = u.Operand;
            if (body is MemberExpression member)
            {
                _name = member.Member.Name;
                bool writable = member.Member is FieldInfo f ? !f.IsInitOnly
                    : ((PropertyInfo)member.Member).CanWrite;
                if (writable && body.Type == typeof(TValue))
                {
                    var v = Expression.Parameter(typeof(TValue), "v");
                    _set = Expression.Lambda<Action<TModel, TValue>>(Expression.Assign(member, v), property.Parameters[0], v).Compile();
                }
            }
            if (model is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged += (o, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == _name)
                        ValueChanged?.Invoke(this, EventArgs.Empty);
                };
            }
        }

        public event EventHandler ValueChanged;

        public TValue Value
        {
            get { return _get(_model); }
            set
            {
                if (_set == null)
                    throw new InvalidOperationException(_name + " cannot be written.");
                _set(_model, value);
            }
        }
    }

    /// <summary>
    /// View model over an IBaseInterface value. Setting an equal value does nothing; a real
    /// change, made here or reported by the model, raises PropertyChanged("Value") and
    /// ValueChanged once.
    /// </summary>
    public class ValueVM<T> : BaseVM
    {
        protected readonly IBaseInterface<T> _model;
        private bool _writing;

        public ValueVM(IBaseInterface<T> model)
        {
            _model = model;
            if (_model != null)
                _model.ValueChanged += (o, e) => { if (!_writing) RaiseValueChanged(); };
        }

        public event EventHandler ValueChanged;

        public T Value
        {
            get { return _model.Value; }
            set
            {
                if (Equals(_model.Value, value))
                    return;
                _writing = true;
                try { _model.Value = value; }
                finally { _writing = false; }
                RaiseValueChanged();
            }
        }

        protected virtual void RaiseValueChanged()
        {
            OnPropertyChanged("Value");
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A string value shown as text: Text is the same value as Value.
    /// </summary>
    public class TextVM : ValueVM<string>
    {
        public TextVM(IBaseInterface<string> model) : base(model) { }

        public string Text
        {
            get { return Value; }
            set { Value = value; }
        }

        protected override void RaiseValueChanged()
        {
            OnPropertyChanged("Text");
            base.RaiseValueChanged();
        }
    }

    /// <summary>
    /// A button bound to an action: Command runs it when the button is enabled.
    /// </summary>
    public class ButtonVM : BaseVM
    {
        private readonly Action _action;
        private bool _enabled = true;
        private bool _checked;

        public ButtonVM(Action action)
        {
            _action = action;
            Command = new RelayCommand(o => _action(), o => Enabled);
        }

        public RelayCommand Command { get; }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                OnPropertyChanged();
                Command.RaiseCanExecuteChanged();
            }
        }

        /// <summary>The pressed state of a toggle button.</summary>
        public bool Checked
        {
            get { return _checked; }
            set { if (_checked == value) return; _checked = value; OnPropertyChanged(); }
        }
    }
}
