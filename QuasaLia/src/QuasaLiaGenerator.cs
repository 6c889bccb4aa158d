using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;


namespace QuasaLia
{
    public static class QuasaLiaGeneratorModel
    {
        /// <summary>
        /// This function is in here because it's shared with several different clases
        ///     that parse strings to translate into pointers into instances of classes.
        ///     
        ///     This moves the string off the front of the passed string, and change the 
        ///     passed string to the remainder of what's left.
        ///     
        ///     e.g. if the passed in string is "PhotoshootConfigs.blueEffects.iceCreamSandwichBenefits"
        ///     and backingClass is the class instance that owns "PhotoShootConfigs", the first call to
        ///     this function will return the class instance that owns "blueEffects".
        ///     
        /// </summary>
        /// <param name="parseString">The string that might have a property name accessor chain
        ///     to drill into a property/class instance chain.</param>
        /// <param name="backingClass">The IQuasaLia-derived instance that owns the first property
        ///     in the passed string, if one exists. If it doesn't a null value is returned.</param>
        public static IQuasaLia? ParseStringForVariable(ref string? parseString, IQuasaLia backingClass)
        {
            // If nothing to parse, don't do anything and return the input instance.
            if (parseString is null)
            {
            }
            // If we've got "." it means we have more instance-point properties to get through.
            // Drill ahead by going through this function recursively.
            else
            {
                // Only the first segment is resolved per call, and the rest recurses. For example
                // "a.b.c" resolves a, then b, and returns the owner of c, leaving parseString as
                // "c".
                int index = parseString.IndexOf('.');
                if (index != -1)
                {
                    var newBackingClass = backingClass.GetType().GetProperty(parseString.Substring(0, index))?.GetValue(backingClass);
                    // When a segment can't be resolved, the current owner is returned and
                    // parseString stays as it is, dots included.
                    if (newBackingClass is IQuasaLia newOwner)
                    {
                        parseString = parseString.Substring(index + 1);
                        // Only an IQuasaLia value is drilled into; any other value is treated as
                        // an unresolved segment.
                        return QuasaLiaGeneratorModel.ParseStringForVariable(ref parseString, newOwner);
                    }
                }

            }
            // and return the last instance we need to access the final property's value for later passes.
            return backingClass;
        }

        /// <summary>
        /// This function takes a string value, and depending on what's specified for the type of the string, 
        /// we set that value based on what the string has stated it to be.
        /// </summary>
        /// <param name="pi">The property that's assigned a value here, and the reference that will determine
        /// if we are to try to treat the string as a certain type of value.</param>
        /// <param name="backingClass">The backingClass owning the property</param>
        /// <param name="value">The string read as a value for a type found in the given property.</param>
        public static bool SetValueStringForProperty(PropertyInfo pi, IQuasaLia backingClass, string value)
        {
            bool success = false;
            if (pi.PropertyType == typeof(System.Double))
            {
                double propValDouble;
                if (double.TryParse(value, out propValDouble))
                {
                    pi.SetValue(backingClass, propValDouble);
                    success = true;
                }
            }
            else if (pi.PropertyType == typeof(System.Boolean))
            {
                bool propValBool;
                if (Boolean.TryParse(value, out propValBool))
                {
                    pi.SetValue(backingClass, propValBool);
                    success = true;
                }
            }
            else if (pi.PropertyType == typeof(System.Int32))
            {
                int propValInt;
                if (int.TryParse(value, out propValInt))
                {
                    pi.SetValue(backingClass, propValInt);
                    success = true;
                }
            }
            else if (pi.PropertyType.IsEnum)
            {
                // Enums are set only when a ComboPropertyAttribute is present, and the lookup uses
                // the attribute's enum type rather than the property type. Otherwise this returns
                // false.
                var comboAttrib = pi.GetCustomAttribute<ComboPropertyAttribute>();
                if (comboAttrib != null)
                {
                    var retVal = QuasaLia.EnumViewConverter.GetEnumValue(comboAttrib.comboEnum, value);
                    if (retVal != null)
                    {
                        pi.SetValue(backingClass, retVal);
                        success = true;
                    }
                    else
                    {
                        // Falls back to the member name with exact case when no Description
                        // matches.
                        Array allEnums = Enum.GetValues(comboAttrib.comboEnum);
                        foreach (Enum curEnum in allEnums)
                        {
                            if (curEnum.ToString() == value)
                            {
                                pi.SetValue(backingClass, curEnum);
                                success = true;
                                break;
                            }
                        }
                    }
                }
            }
            else if (pi.PropertyType == typeof(System.String))
            {
                pi.SetValue(backingClass, value);
                success = true;
            }
            else if (pi.PropertyType == typeof(System.Guid))
            {
                Guid propValGuid;
                if (Guid.TryParse(value, out propValGuid))
                {
                    pi.SetValue(backingClass, propValGuid);
                    success = true;
                }
            }
            else if (pi.PropertyType == typeof(System.Drawing.Color))
            {
                try
                {
                    var colorInstance = QuasaLia.ColorStringParser.Parse(value);
                    pi.SetValue(backingClass, colorInstance);
                    success = true;
                }
                catch (System.FormatException)
                {
                    success = false;
                }
            }
            return success;
        }
        /// <summary>
        /// The tree is filtered and reset to its root before the walk, so keys contain only the
        /// properties the filter allows.
        /// </summary>
        public static Dictionary<string, object> GetDataValueLookup(IQuasaLia backingClass, IQuasaLiaTreeFilter? filter = null)
        {
            var tree = backingClass.buildTree();
            tree.SetFilter(filter);
            tree.SetRootNodeAsCurrent();

            Dictionary<string, object> dictLookup = new Dictionary<string, object>();
            GetDataValueLookupFromSubTree(dictLookup, backingClass, tree, "");
            return dictLookup;
        }

        public static void GetDataValueLookupFromSubTree(Dictionary<string, object> dictLookup, IQuasaLia backingClass, IQuasaLiaTree propertyTree, string prefix)
        {
            var backingClassType = backingClass.GetType();
            for (var node = propertyTree.GetNextNodeInSubTree();
                node != null;
                node = propertyTree.GetNextSiblingNode())
            {
                if (propertyTree.IsCurrentNodeBranch())
                {
                    if (node is QuasaLiaNode subProperty)
                    {
                        // move to the next dimension down the hierarchy
                        var originalPrefix = prefix;

                        // in merge-type filters, we fudge adding in properties of passed down classes with our own replacements
                        //  but we don't want to repeat when it's just a pointer-through
                        if(!object.ReferenceEquals(subProperty.nodeValue, backingClass) && !string.IsNullOrWhiteSpace(subProperty.thisVariableName))
                            prefix += subProperty.thisVariableName + ".";
                        
                        GetDataValueLookupFromSubTree(dictLookup, subProperty.nodeValue, propertyTree, prefix);
                        prefix = originalPrefix;
                    }
                    else if( node is RFCIDNode)
                    {
                        // Recurses with the same object and prefix, so its leaves are keyed as if
                        // they belonged directly to this object.
                        GetDataValueLookupFromSubTree(dictLookup, backingClass, propertyTree, prefix);
                    }
                }
                else
                {
                    if(node is RFCIDNode subproperty)
                    {
                        var property = backingClassType.GetProperty(subproperty.nodeValue);
                        var value = property?.GetValue(backingClass);
                        if(value != null && property != null)
                        {
                            // Dictionary.Add throws on a duplicate key. The catch keeps the first
                            // value found for a name.
                            try
                            {
                                if (!string.IsNullOrWhiteSpace(prefix))
                                {
                                    dictLookup.Add(prefix + property.Name, value);
                                }
                                else
                                {
                                    dictLookup.Add(property.Name, value);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }
    }
    public class QuasaLiaSubDialogLauncher : IQuasaLiaSubDialogLauncher
    {
        public object? parentWindow { get; set; }

        /// <summary>
        /// If a subproperty is a sub dialog property, it uses this interface to specify the dialog it's to launch.
        /// </summary>
        /// <param name="targetProperty">The property we want to transfer data across dialogs.</param>
        /// <param name="quasaLia">The object instance with the property (often the same as the backing class?)</param>
        /// <param name="targetPoint">The object instance we're mapping into. (optional?) (in photoshoot, may need to set this?)</param>
        public virtual void LaunchSubDialog(PropertyInfo targetProperty, IQuasaLia quasaLia, object? targetPoint = null)
        {
        }
    }

    public abstract class LORRAVIAFilter : IRFCFilter
    {
        public byte filter { get; set; }
        protected LORRAVIAFilter() { }
    }

    public class QuasaLiaFilter : LORRAVIAFilter
    {
        public QuasaLiaFilter(params QuasaLiaTreeFilter[] filters)
        {
            this.filter = 0;
            foreach (var curFilter in filters)
            {
                // OR-combining makes one mask of all the given flags. For example, DIALOG with
                // DATATIP gives 5.
                this.filter |= curFilter.Value;
            }
        }
    }

    public class QuasaLiaNotFilter : LORRAVIAFilter
    {
        public QuasaLiaNotFilter(params QuasaLiaTreeFilter[] filters)
        {
            // set all bits to true to make it an inverse mask shaping the tree
            this.filter = 1 + 2 + 4 + 8 + 16 + 32 + 64 + 128;
            foreach (var curFilter in filters)
            {
                // remove a filter value's bit using a bitwise XOR
                this.filter ^= curFilter.Value;
            }
        }
    }

    public class QuasaLiaTreeFilter : IQuasaLiaTreeFilter
    {
        /// <summary>
        /// Values are single bits, so they can be combined into one byte mask. The highest bit,
        /// 128, is unused here.
        /// </summary>
        static public QuasaLiaTreeFilter NONE = new QuasaLiaTreeFilter("None", 0);
        static public QuasaLiaTreeFilter DIALOG = new QuasaLiaTreeFilter("Dialog", 1);
        static public QuasaLiaTreeFilter INFOVIEWER = new QuasaLiaTreeFilter("Infoviewer", 2);
        static public QuasaLiaTreeFilter DATATIP = new QuasaLiaTreeFilter("Datatip", 4);
        static public QuasaLiaTreeFilter DEFAULTS = new QuasaLiaTreeFilter("Defaults", 8);
        static public QuasaLiaTreeFilter MERGED = new QuasaLiaTreeFilter("Merged", 16);
        static public QuasaLiaTreeFilter PROPERTY_TABLE = new QuasaLiaTreeFilter("Property table", 32);

        public QuasaLiaTreeFilter(string name, byte val)
        {
            this.Name = name;
            this.Value = val;
        }
        public byte Value { get; }
        public string Name { get; }
    }
}
