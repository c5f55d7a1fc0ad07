/*
 * A validation rule that passes its check to the bound NumericEditBox's DataSource. The
 * two-argument Validate always succeeds. The overload that receives the binding fails only when
 * DataSource is an IValidateString whose Validate returns false for the text. The binding's
 * DataItem must be the NumericEditBox itself, since it is cast directly.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using LACUtilities;

namespace LAC3
{
    public class NumericEditBoxValidationRule : ValidationRule
   {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return ValidationResult.ValidResult;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo, BindingExpressionBase owner)
        {
            ValidationResult result = base.Validate(value, cultureInfo, owner);

            BindingExpression bindingExpression = (BindingExpression)owner;
            NumericEditBox control = (NumericEditBox)bindingExpression?.DataItem;
            var viewModel = control?.DataSource as IValidateString;
            if (viewModel == null)
            {
                return result;
            }

            if (viewModel?.Validate((string)value) == false)
            {
                return new ValidationResult(false, null);
            }

            return result;
        }
   }
}
