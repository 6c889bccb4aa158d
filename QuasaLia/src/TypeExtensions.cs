/*
 * Type predicates that combine equality, subclassing and interface implementation, a filter that
 * chooses between an exact and a broad match, and a scan of loaded assemblies for derived types.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace QuasaLia;

// This is used purely for the Reflection class system used by QuasaLia
public static class TypeExtensions
{
    public static bool IsOrIsSubclassOf(this Type thisType, Type comparisonType)
    {
        // IsSubclassOf is false for the type itself, so equality is tested separately.
        return thisType == comparisonType || thisType.IsSubclassOf(comparisonType);
    }

    public static bool ImplementsInterface(this Type thisType, Type comparisonType)
    {
        // Returns false when comparisonType is not an interface or is thisType itself, so an
        // interface never counts as implementing itself.
        return comparisonType.IsInterface && comparisonType != thisType && comparisonType.IsAssignableFrom(thisType);
    }

    public static bool IsSubclassOfOrImplementsInterface(this Type thisType, Type comparisonType)
    {
        return thisType.IsSubclassOf(comparisonType) || ImplementsInterface(thisType, comparisonType);
    }

    public static bool IsOrIsSubclassOfOrImplementsInterface(this Type thisType, Type comparisonType)
    {
        return thisType == comparisonType || IsSubclassOfOrImplementsInterface(thisType, comparisonType);
    }

    public static bool PassesFilter(this Type thisType, Tuple<Type,bool> typeFilter)
    {
        // Item1 is the comparison type and Item2 is the includeSubTypes flag.
        return thisType.PassesFilter(typeFilter.Item1, typeFilter.Item2);
    }

    public static bool PassesFilter(this Type thisType, Type comparisonType, bool includeSubTypes)
    {
        // With includeSubTypes false only the exact type passes; with true, subclasses and
        // implemented interfaces pass too.
        return includeSubTypes ? IsOrIsSubclassOfOrImplementsInterface(thisType, comparisonType) : thisType == comparisonType;
    }


    public static IEnumerable<Type> GetAllDerivedTypes(this Type type, bool including_self)
    {
        // IsAssignableFrom admits the type itself, its subclasses and its implementers. With
        // including_self false only IsSubclassOf matches remain, which drops the type itself and
        // every match when type is an interface. A null type yields an empty sequence.
        return type == null
            ? Enumerable.Empty<Type>()
            : AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(domainAssembly => domainAssembly.GetTypes(), (domainAssembly, assemblyType) => new { domainAssembly, assemblyType })
                .Where(n => type.IsAssignableFrom(n.assemblyType) && (including_self || n.assemblyType.IsSubclassOf(type)))
                .Select(n => n.assemblyType)
                .OfType<Type>();
    }
}
