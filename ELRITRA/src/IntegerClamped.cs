/*
 * Holds an integer together with bounds fixed at construction. Number is stored as given and
 * raises "Number" only when it changes. Minimum and Maximum are read-only.
 */
using LACUtilities;

namespace ELRITRA
{
    public class IntegerClamped : BaseVM
    {
        private int _number;
        public int Number
        {
            get { return _number; }
            set
            {
                if (_number == value)
                    return;
                _number = value;
                this.OnPropertyChanged("Number");
            }
        }

        private int _min;
        public int Minimum { get { return _min; } }
        
        private int _max;
        public int Maximum { get { return _max; } }
        
        public IntegerClamped(int value, int min, int max) 
        {
            _number = value;
            _min = min;
            _max = max;
        }
    }
}
