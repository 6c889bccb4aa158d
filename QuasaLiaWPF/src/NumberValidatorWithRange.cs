/*
 * Two WPF validation rules, one for whole numbers and one for floating-point numbers, built from a
 * range string and a backing object that are handed to LORRAVIAIntValidation or
 * LORRAVIADoubleValidation. Null, empty or whitespace input fails with a fixed message without
 * reaching that validator. Any other text goes to ParseInput, whose false result and error text
 * become the failed ValidationResult. The culture argument is not used.
 */
using System.Windows.Controls;
using System.Globalization;


namespace QuasaLia
{
    public class IntRangedValidationRule : ValidationRule
    {
        readonly LORRAVIAIntValidation _validator;

        public IntRangedValidationRule(string rangeString,  object backingClass)
        {
            // The validator is built once, so the range and backing object are fixed for this
            // rule's lifetime; RangedValidatedTextBox replaces the rule when either changes.
            _validator = new LORRAVIAIntValidation(rangeString, backingClass);
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // A value that is not a string becomes null here and fails as empty input.
            var stringValue = value as string;
            var error = "";

            var result = true;

            if (string.IsNullOrWhiteSpace(stringValue))
            {
                result = false;
                error = "Input cannot be empty";
            }
            else
            {
                // The error text filled in by ParseInput is passed through unchanged as the
                // message shown to the user.
                result = _validator.ParseInput(stringValue, out error);
            }

            if (!result)
            {
                return new ValidationResult(false, error);
            }
            return ValidationResult.ValidResult;
        }
    }

    public class DoubleRangedValidationRule : ValidationRule
    {
        readonly LORRAVIADoubleValidation _validator;

        public DoubleRangedValidationRule(string rangeString, object backingClass)
        {
            _validator = new LORRAVIADoubleValidation(rangeString, backingClass);
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Same flow as the integer rule, using the double validator.
            var stringValue = value as string;
            var error = "";

            var result = true;
            if (string.IsNullOrWhiteSpace(stringValue))
            {
                result = false;
                error = "Input cannot be empty";
            }
            else
            {
                result = _validator.ParseInput(stringValue, out error);
            }

            if (!result)
            {
                return new ValidationResult(false, error);
            }
            return ValidationResult.ValidResult;
        }
    }
}
