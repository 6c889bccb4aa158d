/*
 * Checks integer ranges. The base constructor calls ParseRangeString to turn text such as "[0,10)"
 * into bounds and inclusive flags, and ParseInput then parses user text and checks it against
 * them. A bound may name a property of the backing object; ParseInput reads that property's
 * current value on each call and keeps the static bound if the cast fails.
 */
using System;

namespace QuasaLia;

public class LORRAVIAIntValidation : LORRAVIAValidation<int>
{
    public LORRAVIAIntValidation(string rangeString, object? backingClass) : base(rangeString, Int32.MinValue, Int32.MaxValue, backingClass)
    {
    }

    public override bool ParseInput(string newText, out string errorMsg)
    {
        bool isValid = false;
        errorMsg = "";       // Start with null error

        // Uses the current culture with the integer style, so "12" or " -3 " parses, while "1.5"
        // or an empty string fails with the integer message.
        if (int.TryParse(newText, out var intValue))
        {
            int thisMinValue = _minValue;
            if (_minValueProperty != null)
            {
                try
                {
                    // Convert.ToInt32 rounds a double property half to even, so 2.5 gives 2.
                    thisMinValue = Convert.ToInt32(_minValueProperty.GetValue(_backingClass));
                }
                catch (InvalidCastException)
                {
                    // Do Nothing - already set to default;
                }
            }
            // The max check runs only after the min check passes, so errorMsg holds the message of
            // the first bound that fails.
            isValid = CommonMinValueValidate(intValue, thisMinValue, out errorMsg);
            if (isValid)
            {
                int thisMaxValue = _maxValue;
                if (_maxValueProperty != null)
                {
                    try
                    {
                        thisMaxValue = Convert.ToInt32(_maxValueProperty.GetValue(_backingClass));
                    }
                    catch (InvalidCastException)
                    {
                        // Do Nothing - already set to default;
                    }
                }

                isValid &= CommonMaxValueValidate(intValue, thisMaxValue, out errorMsg);
            }
        }
        else
        {
            isValid = false;
            errorMsg = "Input must be a valid integer";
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
            // A min text that named a backing property was emptied by the base parse, so _minValue
            // keeps its Int32.MinValue default.
            _minValue = Convert.ToInt32(minValueString);
        }

        if (!string.IsNullOrEmpty(maxValueString) && !IsStringInf(maxValueString))
        {
            _maxValue = Convert.ToInt32(maxValueString);
        }

        // If they default to the same value once parsed, then they haven't been set to new values, so just reset to full range
        if (_minValue >= _maxValue)
        {
            // Example: "[10,3]" gives min 10 and max 3, so both reset to the full Int32 range
            // while the inclusive flags keep their parsed values.
            _minValue = Int32.MinValue;
            _maxValue = Int32.MaxValue;
        }
    }
}
