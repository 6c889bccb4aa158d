using System.Reflection;
using System;

namespace QuasaLia;

/// <summary>
/// Range check for typed text. Each bound is either a literal fixed when the range string is
/// parsed, or a property of _backingClass that is read again at every check. Both bounds default to
/// exclusive until parsing says otherwise.
/// </summary>
public abstract class LORRAVIAValidation<T> where T : IComparable<T>
{
    protected T _minValue;
    protected bool _minValueInclusive;

    protected T _maxValue;
    protected bool _maxValueInclusive;

    // Used for passing back a class which has a value
    protected System.Reflection.PropertyInfo? _minValueProperty;
    protected System.Reflection.PropertyInfo? _maxValueProperty;

    protected string? _minValuePropertyString; // The attribute, not actual value of the property
    protected string? _maxValuePropertyString;

    protected object? _backingClass;

    protected LORRAVIAValidation(string rangeString, T defaultMinValue, T defaultMaxValue, object? backingClass)
    {
        _minValue = defaultMinValue;
        _minValueInclusive = false;

        _maxValue = defaultMaxValue;
        _maxValueInclusive = false;

        _minValueProperty = null;
        _maxValueProperty = null;
        _backingClass = backingClass;

        _minValuePropertyString = null;
        _maxValuePropertyString = null;

        // Called from the base constructor, so derived-class field initializers have run but the
        // derived constructor body has not yet.
        ParseRangeString(rangeString);

    }

    protected abstract void ParseRangeString(string rangeString);

    public abstract bool ParseInput(string newText, out string errorMsg);

    protected bool IsStringInf(string valueString)
    {
        return valueString == "inf" || valueString == "~";
    }

    protected bool IsStringNegativeInf(string valueString)
    {
        return valueString == "-inf" || valueString == "-~";
    }

    /// <summary>
    /// Looks for a public property on _backingClass whose name matches valueString exactly. On a
    /// match it clears valueString so the caller will not parse it as a number. The label used in
    /// messages comes from DisplayPropertyAttribute.displayString, then DisplayNameAttribute, then
    /// the property name. Does nothing if _backingClass is null.
    /// </summary>
    protected void TryParseBackingProperty(ref string valueString, ref System.Reflection.PropertyInfo? backingProperty, ref string? backingPropertyString)
    {
        // To accept values which are set dynamically in the root class, it will search for a class which has the given name
        // If found, it jumps to that variables given Validation attributes and sets the range to those values
        // (In this way in C# code you can state something like:
        //      [DisplayProperty("RectnagleWidth", typeof(PropertyValidationVariableRangeExample), "Rectangle width", ValidationType.integerValue, "0.5,RefHeight")]
        //          public int RectangleWidth { get; set;}
        // To specify this variable's range must be between 0 and the variable RefHeight - which itself is also controlled via a DisplayProperty attribute
        // You can then reference this variable using it's actual name when specifying the filter string (either '1.0,2.4,MyDynamicMinVariable' or 'MyDynamicMinVariable,MyDynamicMaxVariable'
        if (_backingClass != null)
        {
            foreach (var pi in _backingClass.GetType().GetProperties())
            {
                if (pi.Name == valueString)
                {
                    backingProperty = pi;
                    valueString = string.Empty; // No 'raw' value
                    break;
                }
            }

            if (backingProperty == null)
            {
                // No matching property. valueString is left as is and the numeric parse will run
                // on it.
                return;
            }

            var displayProperty = backingProperty.GetCustomAttribute<DisplayPropertyAttribute>();
            if (displayProperty?.displayString != null)
            {
                backingPropertyString = displayProperty.displayString;
            }
            else if (backingProperty.GetCustomAttribute<System.ComponentModel.DisplayNameAttribute>() is { } displayName)
            {
                backingPropertyString = displayName.DisplayName;
            }
            else
            {
                backingPropertyString = backingProperty.Name;
            }
        }
    }

    /// <summary>
    /// Checks the lower bound against the minValue passed in rather than _minValue, so the caller
    /// can pass in a value read live from the backing property. Example for an exclusive bound of 0
    /// named Height: "Input must be greater than Height (0)".
    /// </summary>
    public bool CommonMinValueValidate(T value, T minValue, out string errorMsg)
    {
        string valueString;
        if (_minValueProperty != null)
        {
            // Get actual value
            valueString = $"{_minValuePropertyString} ({minValue})";
        }
        else
        {
            valueString = $"{minValue}";
        }

        if (_minValueInclusive)
        {
            if (value.CompareTo(minValue) < 0)
            {
                errorMsg = "Input must be greater than or equal to " + valueString;
                return false;
            }
        }
        else if (value.CompareTo(minValue) <= 0)
        {
            errorMsg = "Input must be greater than " + valueString;
            return false;
        }

        errorMsg = "";
        return true;
    }

    /// <summary>
    /// Mirrors CommonMinValueValidate for the upper bound, with the comparisons reversed.
    /// </summary>
    public bool CommonMaxValueValidate(T value, T maxValue, out string errorMsg)
    {
        string valueString;
        if (_maxValueProperty != null)
        {
            // Get actual value
            valueString = $"{_maxValuePropertyString} ({maxValue})";
        }
        else
        {
            valueString = $"{maxValue}";
        }

        if (_maxValueInclusive)
        {
            if (value.CompareTo(maxValue) > 0)
            {
                errorMsg = "Input must be less than or equal to " + valueString;
                return false;
            }
        }
        else if (value.CompareTo(maxValue) >= 0)
        {
            errorMsg = "Input must be less than " + valueString;
            return false;
        }

        errorMsg = "";
        return true;
    }



    // "Parses a string of format "<minValue>,<maxValue>" into the two given strings, also working with all valid opening and closing  brackets.
    // See string representation of T
    // Bracket notation reminder :
    //      Round brackets '(' and ')' denote that value is exclusive for less than or greater than
    //      Square brackets '[' and ']' denote that value is inclusive for less than or greater than
    //      Firstly it ignores whether the first bracket is "(" or "[" regardless of the second bracket use.
    //      Secondly it ignores whether the second bracket is ")" or "]" regardless of the first bracket used.
    public static void CommonParseRangeString(string rangeString, out bool minValueInclusive, out bool maxValueInclusive, out string minValueString, out string maxValueString)
    {
        minValueString = "";
        maxValueString = "";
        minValueInclusive = maxValueInclusive = false;

        int openSquareIndex = rangeString.LastIndexOf('[');   // <= / >=
        int openRoundIndex = rangeString.LastIndexOf('(');   // < / >
        int closeRoundIndex = rangeString.LastIndexOf(')');
        int closeSquareIndex = rangeString.LastIndexOf(']');

        int commaIndex = rangeString.LastIndexOf(',');

        if (commaIndex < 0)
        {
            return;
        }

        if (openRoundIndex >= 0)
        {
            openRoundIndex++;    // Skip '('
            minValueString = rangeString.Substring(openRoundIndex, commaIndex - openRoundIndex);
            minValueInclusive = false;
        }
        else if (openSquareIndex >= 0)
        {
            openSquareIndex++; // Skip '['
            minValueString = rangeString.Substring(openSquareIndex, commaIndex - openSquareIndex);
            minValueInclusive = true;
        }
        else
        {
            // Returns before Trim, so padded text is left on the max string only when a closing
            // bracket is missing.
            return; // Leave backup default
        }

        commaIndex++; // Skip ','

        if (closeRoundIndex >= 0)
        {
            maxValueString = rangeString.Substring(commaIndex, closeRoundIndex - commaIndex);
            maxValueInclusive = false;
        }
        else if (closeSquareIndex >= 0)
        {
            maxValueString = rangeString.Substring(commaIndex, closeSquareIndex - commaIndex);
            maxValueInclusive = true;
        }
        else
        {
            return;
        }

        // Trim whitespace from ends
        maxValueString = maxValueString.Trim();
        minValueString = minValueString.Trim();
    }

    /// <summary>
    /// Fills the inclusivity flags and binds any non-numeric bound to a backing property. The
    /// infinity markers ("-inf"/"-~" for min, "inf"/"~" for max) are left as they are for the
    /// caller.
    /// </summary>
    protected void CommonParseRangeString(string rangeString, out string minValueString, out string maxValueString)
    {
        minValueString = "";
        maxValueString = "";

        // Parse values and inclusivity
        CommonParseRangeString(rangeString, out _minValueInclusive, out _maxValueInclusive, out minValueString, out maxValueString);

        // Parse if apply if valid, or default otherwise
        if (!IsStringNegativeInf(minValueString))
        {
            // Uses the current culture here, while LORRAVIADoubleValidation.ParseInput uses the
            // invariant culture.
            if (!double.TryParse(minValueString, out _))
            {
                TryParseBackingProperty(ref minValueString, ref _minValueProperty, ref _minValuePropertyString);
            }
        }

        if (!IsStringInf(maxValueString))
        {
            if (!double.TryParse(maxValueString, out _))
            {
                TryParseBackingProperty(ref maxValueString, ref _maxValueProperty, ref _maxValuePropertyString);
            }
        }
    }

    public T getMinValue()
    {
        return _minValue;
    }

    public T getMaxValue()
    {
        return _maxValue;
    }
}
