/*
 * Gives an enum a fixed set of typed option objects, each with a display name. Each instance
 * registers itself in static tables when it is constructed. Lookups first force the subclass's
 * static constructor, so instances declared there exist before the tables are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CommonCode
{
    public abstract class EnumViewModel<TEnum, TSelf> 
        where TEnum : Enum
        where TSelf: EnumViewModel<TEnum, TSelf>
    {
        /// <summary>
        /// Static fields are separate for each closed generic type, so each TEnum/TSelf pair has
        /// its own registry.
        /// </summary>
        private static readonly Dictionary<TEnum, EnumViewModel<TEnum, TSelf>> registeredOptionsMap = new();
        private static readonly List<EnumViewModel<TEnum, TSelf>> registeredOptionsList = new();

        public readonly TEnum enumValue;

        public string DisplayName { get; }

        protected EnumViewModel(TEnum enumValue, string displayName)
        {
            this.enumValue = enumValue;
            this.DisplayName = displayName;
            // Dictionary.Add throws if two instances use the same enum value.
            registeredOptionsMap.Add(enumValue, this);
            registeredOptionsList.Add(this);
        }

        public static IEnumerable<TSelf> AllOptions
        {
            get
            {
                RunStaticInit();
                // Options are returned in the order their constructors ran.
                return registeredOptionsList.Select(x => x.convertToSelf());
            }
        }

        protected abstract TSelf convertToSelf();

        public static TSelf FromEnumValue(TEnum enumVal)
        {
            RunStaticInit();
            // Throws KeyNotFoundException when no instance was registered for the value.
            return registeredOptionsMap[enumVal].convertToSelf();
        }

        private static void RunStaticInit()
        {
            // The runtime runs a class constructor at most once, so repeated calls here cost
            // nothing further.
            RuntimeHelpers.RunClassConstructor(typeof(TSelf).TypeHandle);
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
