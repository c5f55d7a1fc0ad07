/*
 * Converts decimal keys typed into a WPF text box to the culture's separator. On each key release
 * of comma, numpad decimal or period, if that key's character differs from NumberDecimalSeparator,
 * every such character in the text is replaced and the caret is put back. The key handler is added
 * on attach and removed on detach.
 */
using static LACUtilities.Local;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace LAC3.Behaviors
{
    /// <summary>
    /// Tracker for textbox field updates for supporting global cultures
    /// </summary>
    public class TextboxLocalizationBehavior : Behavior<TextBox>
    {
        private readonly Dictionary<Key, string> KeyMappings;
        private readonly string COMMA = ",";
        private readonly string DECIMAL = ".";
        /// <summary>
        /// Read once, when the behavior instance is created.
        /// </summary>
        private readonly string NUMBER_DECIMAL_SEPARATOR = CultureNumberProvider.NumberFormat.NumberDecimalSeparator;

        public TextboxLocalizationBehavior() 
        {
            KeyMappings = new Dictionary<Key, string> 
            {
                { Key.OemComma, COMMA },
                { Key.Decimal, DECIMAL },
                { Key.OemPeriod, DECIMAL }
            };
        }
        /// <summary>
        /// On Attach event method
        /// </summary>
        protected override void OnAttached() 
        {
            base.OnAttached();

            AssociatedObject.KeyUp += AssociatedObject_KeyUp;
        }

        /// <summary>
        /// Key up event method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_KeyUp(object sender, KeyEventArgs e) 
        {
            // Example: with separator ",", the period key maps to ".", so "1.5" becomes "1,5"; the
            // comma key maps to "," and changes nothing.
            if (KeyMappings.ContainsKey(e.Key) && KeyMappings[e.Key] != NUMBER_DECIMAL_SEPARATOR) 
            {
                // Setting Text moves the caret, so its index is saved first.
                int cIndex = AssociatedObject.CaretIndex;
                AssociatedObject.Text = AssociatedObject.Text.Replace(KeyMappings[e.Key], NUMBER_DECIMAL_SEPARATOR);
                AssociatedObject.CaretIndex = cIndex;
            }
        }

        /// <summary>
        /// Event on component event detach
        /// </summary>
        protected override void OnDetaching() 
        {
            base.OnDetaching();

            AssociatedObject.KeyUp -= AssociatedObject_KeyUp;
        }
    }
}
