/*
 * Validates an object's attributed numeric properties. CheckIsTreeValid walks a QuasaLiaTree from
 * its cursor, resolving RFCIDNode names as properties of the current object and checking
 * QuasaLiaNode branches against that node's own object. CheckIsValid builds a LORRAVIA validator
 * from each property's range string and tests the stored value.
 */
using System;
using System.Reflection;

namespace QuasaLia;

/// <summary>
/// Checks an IQuasaLia's DisplayProperty-marked values against their range strings by walking a
/// property tree.
/// </summary>
public static class QuasaLiaValidator
{
    /// <summary>
    /// Walks siblings from the tree's cursor and recurses into branches. For RFCIDNode entries the
    /// value is resolved by property name on quasaLia. The recursive calls share propertyTree and
    /// its cursor. The first failure stops the walk and its message is returned.
    /// </summary>
    public static bool CheckIsTreeValid(IQuasaLia quasaLia, QuasaLiaTree propertyTree, out string errorMsg)
    {
        errorMsg = string.Empty;

        Type classType = quasaLia.GetType();

        // GetNextNodeInSubTree steps into the cursor's first child, or else to its next sibling.
        // Later nodes come from GetNextSiblingNode, which returns null after the last sibling.
        for (IRFCTreeNode? node = propertyTree.GetNextNodeInSubTree(); node != null; node = propertyTree.GetNextSiblingNode())
        {
            // A QuasaLiaNode without children matches neither case below and is skipped.
            if (propertyTree.IsCurrentNodeBranch())
            {
                if (node is QuasaLiaNode quasaLiaNode)
                {
                    // The nested call checks this branch's children against quasaLiaNode.nodeValue
                    // rather than quasaLia.
                    if (!CheckIsTreeValid(quasaLiaNode.nodeValue, propertyTree, out errorMsg))
                    {
                        return false;
                    }
                }
                else if (node is RFCIDNode lorraviaIDNode)
                {
                    // GetProperty returns null for a name with no public property, and
                    // CheckIsValid treats null as valid, so unknown names pass.
                    if (!CheckIsValid(classType.GetProperty(lorraviaIDNode.nodeValue)!, quasaLia, out errorMsg))
                    {
                        return false;
                    }

                    if (!CheckIsTreeValid(quasaLia, propertyTree, out errorMsg))
                    {
                        return false;
                    }
                }
            }
            else if (node is RFCIDNode lorraviaIDNode)
            {
                if (!CheckIsValid(classType.GetProperty(lorraviaIDNode.nodeValue)!, quasaLia, out errorMsg))
                {
                    return false;
                }
                // The nested call continues from the shared cursor with the same object, covering
                // this node's following siblings before the outer loop resumes.
                if (!CheckIsTreeValid(quasaLia, propertyTree, out errorMsg))
                {
                    return false;
                }
            }
        }

        return true;
    }

    public static bool CheckIsValid(System.Reflection.PropertyInfo? pi, object backingClass, out string errorMsg)
    {
        errorMsg = string.Empty;
        // A null PropertyInfo or a missing DisplayPropertyAttribute leaves nothing to check, so
        // both return true.
        if (pi == null)
        {
            return true;
        }

        var displayProperty = pi.GetCustomAttribute<DisplayPropertyAttribute>();
        if (displayProperty == null)
        {
            return true;
        }

        var pv = pi.GetValue(backingClass);

        // Only double and int properties are range-checked; any other type returns true.
        if (pi.PropertyType == typeof(double))
        {
            if (pv is double doubleValue)
            {
                if (Double.IsNaN(doubleValue))
                {
                    errorMsg = $"{displayProperty.displayString}: Input not a number/empty";
                    return false;
                }
                else if (Double.IsInfinity(doubleValue))
                {
                    errorMsg = $"{displayProperty.displayString}: Input is infinity";
                    return false;
                }
                else if (displayProperty.rangeString != null && !string.IsNullOrEmpty(displayProperty.rangeString))
                {
                    var dv = new LORRAVIADoubleValidation(displayProperty.rangeString, backingClass);
                    // The max bound is checked before the min bound, and each message gets the
                    // displayString prefix. For example, "(0,10]" accepts 10 but rejects 0 with
                    // "Input must be greater than 0".
                    if (!dv.CommonMaxValueValidate(doubleValue, dv.getMaxValue(), out errorMsg))
                    {
                        errorMsg = $"{displayProperty.displayString}: {errorMsg}";
                        return false;
                    }
                    if (!dv.CommonMinValueValidate(doubleValue, dv.getMinValue(), out errorMsg))
                    {
                        errorMsg = $"{displayProperty.displayString}: {errorMsg}";
                        return false;
                    }
                }
            }
        }
        else if (pi.PropertyType == typeof(int))
        {
            if (pv is int intValue)
            {
                // An empty range string still builds a validator here; its ParseRangeString
                // returns early, which leaves exclusive Int32.MinValue and Int32.MaxValue bounds.
                // Int messages get no displayString prefix.
                if (displayProperty?.rangeString != null)
                {
                    var iv = new LORRAVIAIntValidation(displayProperty.rangeString, backingClass);
                    if (!iv.CommonMaxValueValidate(intValue, iv.getMaxValue(), out errorMsg))
                    {
                        return false;
                    }
                    if (!iv.CommonMinValueValidate(intValue, iv.getMinValue(), out errorMsg))
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }
}
