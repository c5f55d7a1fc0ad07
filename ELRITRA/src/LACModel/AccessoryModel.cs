using LACUtilities;

namespace LACModel
{
    /// <summary>
    /// The accessory fitted to a box (a wedge, a gooseneck, a base plate …) and its angle in
    /// degrees. IsEnabled is set while the box's system offers accessories; Refresh takes the
    /// accessory off.
    /// </summary>
    public class AccessoryModel : BaseVM
    {
        private AccessoryType _value = AccessoryType.None;
        private float _angleValue;
        private bool _isEnabled;

        public AccessoryType Value
        {
            get { return _value; }
            set { if (_value == value) return; _value = value; OnPropertyChanged("Value"); }
        }

        public float AngleValue
        {
            get { return _angleValue; }
            set { if (_angleValue == value) return; _angleValue = value; OnPropertyChanged("AngleValue"); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { if (_isEnabled == value) return; _isEnabled = value; OnPropertyChanged("IsEnabled"); }
        }

        /// <summary>
        /// Back to no accessory: type None, angle 0, disabled.
        /// </summary>
        public void Refresh()
        {
            Value = AccessoryType.None;
            AngleValue = 0;
            IsEnabled = false;
        }
    }
}
