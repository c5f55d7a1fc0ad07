/*
 * Holds a bool value model and adds a Color that raises a "Color" change notification only when
 * the assigned color differs from the stored one.
 */
using System.Drawing;
using LACUtilities;

namespace ELRITRA
{
    public class BoolVM : ValueVM<bool> 
    {
        public BoolVM(IBaseInterface<bool> model) : base(model) { }
        private Color _color;
        public Color Color
		{
            get { return _color; }
            set
            {
                if (Equals(_color, value))
                    return;
                _color = value;
                OnPropertyChanged("Color");
            }
        }
    }
}
