/*
 * Chooses the item template for a cabinet entry: GSoETemplate when the item is an
 * ELRITRA.CabinetVM whose IsGroundSub is true, otherwise NonGSoETemplate, which also covers null
 * and non-cabinet items.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using LACModel;
using LACUtilities;

namespace LAC3
{
    public class CabinetItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NonGSoETemplate { get; set; }
        public DataTemplate GSoETemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cabVM = item as ELRITRA.CabinetVM;

            if ((cabVM != null) && cabVM.IsGroundSub)
            {
                return GSoETemplate;
            }

            return NonGSoETemplate;
        }
    }
}
