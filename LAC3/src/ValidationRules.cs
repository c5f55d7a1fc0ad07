/*
 * WPF validation rules for inputs on the shared static MainVM.lac, mostly its MappingGSoEVM. Each
 * Validate passes the entered value to a matching _Leave method, and that method's bool result
 * decides validity. Several rules then raise a property change so bindings re-read the model. Any
 * exception, from a failed cast, a null value or the _Leave call, shows a message box naming the
 * field and returns an invalid result. Validation therefore needs MainVM.lac to be set first.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using LACModel;

namespace LAC3
{
    public class SubwooferArrayLengthValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var isValid = false;
            try
            {
                // Passes the view-model's SubwooferArrayLength object along with the raw text.
                // UserText change is raised afterwards, whether the value passed or failed, so the
                // bound text is refreshed.
                isValid = MainVM.lac.SubwooferArrayLength_Leave(MainVM.lac.MappingGSoEVM.SubwooferArrayLength, value.ToString());
                MainVM.lac.MappingGSoEVM.SubwooferArrayLength.OnPropertyChanged("UserText");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wrong value for Array Length");
                isValid = false;
            }

            return new ValidationResult(isValid, null);
        }
    }

    public class SubwooferContainersValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                // The unboxing cast needs value to be a boxed int; anything else, such as a
                // string, throws InvalidCastException and ends in the catch below.
                int nCont = (int)value;
                var r = MainVM.lac.Ncont_Leave(nCont);
                return new ValidationResult(r, null);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wrong value for Number of Containers");
                return new ValidationResult(false, null);
            }
        }
    }

    public class SubwoofersPerContainerValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var isValid = false;
            try
            {
                int nSubs = (int)value;

                // Zero skips Nsubs_Leave and is accepted, and MappingGSoEVM raises a "Value"
                // change instead. For example, 0 is valid with no check, while 4 is decided by
                // Nsubs_Leave(4).
                if (nSubs == 0)
                {
                    isValid = true;
                    MainVM.lac.MappingGSoEVM.OnPropertyChanged("Value");
                }
                else
                {
                    isValid = MainVM.lac.Nsubs_Leave(nSubs);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wrong value for Number of Subs per Container");
                return new ValidationResult(false, null);
            }

            return new ValidationResult(isValid, null);
        }
    }

    public class SubwooferSpacingValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var isValid = false;
            try
            {
                // Same pattern as the array length rule: Spacing_Leave decides validity, then
                // UserText change is raised on Spacing whatever the result.
                isValid = MainVM.lac.Spacing_Leave(MainVM.lac.MappingGSoEVM.Spacing, value.ToString());
                MainVM.lac.MappingGSoEVM.Spacing.OnPropertyChanged("UserText");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wrong value for Spacing");
                isValid = false;
            }

            return new ValidationResult(isValid, null);
        }
    }

    public class CovAngleValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var isValid = false;
            try
            {
                // Same pattern again: CovAngle_Leave decides validity for the CoverageAngle
                // object, then CoverageAngle raises a UserText change.
                isValid = MainVM.lac.CovAngle_Leave(MainVM.lac.MappingGSoEVM.CoverageAngle, value.ToString());
                MainVM.lac.MappingGSoEVM.CoverageAngle.OnPropertyChanged("UserText");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wrong value for Coverage Angle");
                isValid = false;
            }

            return new ValidationResult(isValid, null);
        }
    }
}
