/*
 * Bindable text with an enabled flag. Visible is another name for Enabled.
 */
using LACUtilities;
using System;

namespace ELRITRA {
    public class LabelVM : BaseVM
    {
        private String _value = string.Empty;
        public String Value
        { get { return _value; }
            set {
                // Ordinal comparison, so a change in letter case counts as a change.
                if (string.Equals(_value, value, StringComparison.Ordinal))
                    return;
                _value = value;
                OnPropertyChanged("Value");
            } 
        }

        private bool _enabled = true;
        public bool Enabled
		{ 
			get { return _enabled; } 
			set 
			{
				if (_enabled == value)
					return;

                _enabled = value;
                // Visible reads Enabled, so both names are raised.
                OnPropertyChanged("Visible");
                OnPropertyChanged("Enabled");
			} 
		}
        public bool Visible
        {
            get { return Enabled; }
            set
            {
                if (Visible == value)
                    return;
                // Setting Enabled already raises "Visible", so this raises it a second time.
                Enabled = value;
                OnPropertyChanged("Visible");
            }
        }
        public LabelVM() { }
    }
}
