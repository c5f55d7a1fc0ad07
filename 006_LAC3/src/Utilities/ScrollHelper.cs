using System.Windows.Forms;
using LACUtilities;

namespace LAC3.Utilities
{
    /// <summary>A value that steps like a scroll bar (the data source of a spin box).</summary>
    public interface IScroll
    {
        void Scroll(object sender, ScrollEventArgs e);
    }

    /// <summary>Turns a spin box's direction into the scroll step the value's scroll handler expects.</summary>
    public static class ScrollHelper
    {
        /// <summary>
        /// Up and Increase step the value up, which a vertical scroll bar calls SmallDecrement;
        /// Down and Decrease step it down (SmallIncrement). The big steps (Plus15/BigIncrease,
        /// Minus15/BigDecrease) are the Large ones.
        /// </summary>
        public static void DoScroll(IScroll scroll, object sender, SpinDirection direction)
        {
            ScrollEventType type;
            switch (direction)
            {
                case SpinDirection.Up:
                case SpinDirection.SpinUp:
                case SpinDirection.Increase:
                    type = ScrollEventType.SmallDecrement;
                    break;
                case SpinDirection.Plus15:
                case SpinDirection.BigIncrease:
                    type = ScrollEventType.LargeDecrement;
                    break;
                case SpinDirection.Minus15:
                case SpinDirection.BigDecrease:
                    type = ScrollEventType.LargeIncrement;
                    break;
                default:
                    type = ScrollEventType.SmallIncrement;
                    break;
            }
            scroll.Scroll(sender, new ScrollEventArgs(type, 0));
        }
    }
}
