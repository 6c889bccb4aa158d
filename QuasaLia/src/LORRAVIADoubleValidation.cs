using System.Globalization;
using System;

namespace QuasaLia;

public class LORRAVIADoubleValidation : LORRAVIAValidation<double>
{
    public LORRAVIADoubleValidation(string rangeString, object? backingClass) 
        : base(rangeString, Double.MinValue, Double.MaxValue, backingClass)
    {
    }

    public override bool ParseInput(string newText, out string errorMsg)
    {
        bool isValid = false;
        errorMsg = "";       // Start with null error

        // Make sure we always use Periods rather than Commas as the user is providing doubles in the programming language rather than end user language
        // This protects against users entering .32 or ,32, so we silently correct it
        newText = newText.Replace(',', '.');
        if (newText.StartsWith("."))
        {
            newText = "0" + newText;
        }

        // Now we let the system parsing take over
        if (double.TryParse(newText, NumberStyles.Float, CultureInfo.InvariantCulture, out var doubleValue))
        {
            double thisMinValue = _minValue;
            if (_minValueProperty != null)
            {
                try
                {
                    thisMinValue = Convert.ToDouble(_minValueProperty.GetValue(_backingClass));
                }
                catch (InvalidCastException)
                {
                    // Do Nothing - already set to default;
                }
            }

            isValid = CommonMinValueValidate(doubleValue, thisMinValue, out errorMsg);
            if (isValid)
            {
                double thisMaxValue = _maxValue;
                if (_maxValueProperty != null)
                {
                    try
                    {
                        thisMaxValue = Convert.ToDouble(_maxValueProperty.GetValue(_backingClass));
                    }
                    catch (InvalidCastException)
                    {
                        // Do Nothing - already set to default;
                    }
                }

                isValid &= CommonMaxValueValidate(doubleValue, thisMaxValue, out errorMsg);
            }
        }
        else
        {
            isValid = false;
            errorMsg = "Input must be a valid numerical value";
        }

        return isValid;
    }

    protected override void ParseRangeString(string rangeString)
    {
        if (string.IsNullOrEmpty(rangeString))
        {
            return;
        }
        string minValueString, maxValueString;
        CommonParseRangeString(rangeString, out minValueString, out maxValueString);

        if (!string.IsNullOrEmpty(minValueString) && !IsStringNegativeInf(minValueString))
        {
            // Uses the invariant culture, like the parse of user input in ParseInput.
            _minValue = Convert.ToDouble(minValueString, CultureInfo.InvariantCulture);
        }

        if (!string.IsNullOrEmpty(maxValueString) && !IsStringInf(maxValueString))
        {
            _maxValue = Convert.ToDouble(maxValueString, CultureInfo.InvariantCulture);
        }

        // If they default to the same value once parsed, then they haven't been set to new values, so just reset to full range
        if (_minValue >= _maxValue)
        {
            _minValue = Double.MinValue;
            _maxValue = Double.MaxValue;
        }
    }

}
