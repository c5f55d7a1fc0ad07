/*
 * Passes the command parameter to Lac.EqClick and then runs the base Execute, but only when Lac is
 * set; with Lac null it does neither. The parameter must be a boxed int.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using LACModel;
using LACUtilities;

namespace LAC3
{
    public class EqCommand : LacCommand
    {
        public override void Execute(object parameter)
        {
            if (Lac == null)
            {
                return;
            }

            Lac.EqClick((int)parameter);
            base.Execute(parameter);
        }
    }
}
