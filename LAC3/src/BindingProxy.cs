using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using LACModel;
using LACUtilities;

namespace LAC3
{
}
