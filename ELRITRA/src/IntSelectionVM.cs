/*
 * Presents a string option list as an integer and keeps IntValue and the selected Value string in
 * step both ways.
 */
using System;
using System.Linq;
using LACUtilities;

namespace ELRITRA
{
    public class IntSelectionVM : ItemSelectionVM
    {
        private int _intValue;
        public int IntValue
        {
            get { return _intValue; }
            set
            {
                if (_intValue == value)
                    return;

                // Every option must convert to an int, and there must be at least one. Example:
                // options "1", "4", "8" turn 10 into 8 and Value into "8".
                var options = Options.Select(x => Convert.ToInt32(x)).ToList();
                var min = options.Min();
                var max = options.Max();

                _intValue = MathHelper.Clamp(min, value, max);
                
                Value = _intValue.ToString();
                OnPropertyChanged("IntValue");
            }
        }

        public IntSelectionVM()
        {
            PropertyChanged += (o, e) => 
            {
                if (e.PropertyName == "Value")
                {
                    int i;
                    // Parses a changed Value back into the field; text that is not a number gives
                    // 0.
                    _intValue = int.TryParse(Value, out i) ? i : 0;
                }
                if (e.PropertyName == "Options")
                {
                    // Raising Value re-parses the current selection against the new options.
                    OnPropertyChanged("Value");
                }
            };
        }
    }
}
