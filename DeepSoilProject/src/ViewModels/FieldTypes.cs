using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace DeepSoilProject.ViewModels
{
    // Class containing information used to describe a database field for data import.
    public class FieldTypes : IEquatable<FieldTypes?>
    {
        // Public constants for all field types.
        public static FieldTypes String { get; } = new FieldTypes(0, "String", typeof(string));
        public static FieldTypes Int { get; } = new FieldTypes(1, "Int", typeof(int));
        public static FieldTypes Decimal { get; } = new FieldTypes(2, "Decimal", typeof(decimal));
        public static FieldTypes Date { get; } = new FieldTypes(3, "Date", typeof(DateTime));
        public static FieldTypes Bool { get; } = new FieldTypes(4, "Bool", typeof(bool));
        public static FieldTypes Double { get; } = new FieldTypes(5, "Double", typeof(double));
        /// <summary>
        /// Enum maps to the base System.Enum type, so it stands for any enum rather than a specific
        /// one.
        /// </summary>
        public static FieldTypes Enum { get; } = new FieldTypes(6, "Enum", typeof(System.Enum));

        public static FieldTypes Color { get; } = new FieldTypes(7, "Color", typeof(System.Drawing.Color));

        // Properties.
        public string Name { get; private set; }
        public int Value { get; private set; }

        public Type type { get; private set; }

        // Constructor.
        private FieldTypes(int val, string name, Type type_)
        {
            Value = val;
            Name = name;
            type = type_;
        }

        // Enumerates all field types.
        public static IEnumerable<FieldTypes> List()
        {
            yield return String;
            yield return Int;
            yield return Decimal;
            yield return Date;
            yield return Bool;
            yield return Double;
            yield return Enum;
            yield return Color;
        }

        // Equality comparison.
        public bool Equals(FieldTypes? other)
        {
            if (other is null) return false;
            // Instances are built only in this class, so equal values normally mean the same
            // instance; all three fields must match.
            return Value == other.Value && Name == other.Name && type == other.type;
        }

        // Standard methods for a static list of values that are contained in a class, allowing lookup by string and value.
        public static FieldTypes? FromString(string roleString)
        {
            // Name matching ignores case, so "int" and "INT" both give Int.
            return List().FirstOrDefault(r => string.Equals(r.Name, roleString, StringComparison.OrdinalIgnoreCase));
        }
        public static FieldTypes? FromValue(int value)
        {
            return List().FirstOrDefault(r => r.Value == value);
        }
    }
}
