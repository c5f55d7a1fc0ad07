/*
 * Picks a group header template. A CollectionViewGroup whose first item is an ELRITRA.CabinetVM
 * with ListBoxIndex above zero gets DisplayTemplate. Empty groups, other items, and a group whose
 * first cabinet has ListBoxIndex 0 get BlankTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LACModel;

namespace LAC3
{
    public class SeparatorTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DisplayTemplate { get; set; }
        public DataTemplate BlankTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var group = item as CollectionViewGroup;
            if (group != null && group.Items.Count > 0)
            {
                if (group.Items[0] is ELRITRA.CabinetVM cab)
                {
                    if (cab.ListBoxIndex > 0)
                    {
                        return DisplayTemplate;
                    }
                }
            }

            return BlankTemplate;
        }
    }
}
