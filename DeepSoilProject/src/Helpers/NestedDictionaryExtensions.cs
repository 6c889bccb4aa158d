namespace DeepSoilProject.Helpers
{
    /// <summary>
    /// Access to a dictionary of dictionaries by both keys at once.
    /// </summary>
    public static class NestedDictionaryExtensions
    {
        /// <summary>
        /// True with the stored value when both keys are present; false with default otherwise.
        /// </summary>
        public static bool TryGetNestedValue<TOuterKey, TInnerKey, TValue>(this Dictionary<TOuterKey, Dictionary<TInnerKey, TValue>> map,
            TOuterKey outerKey, TInnerKey innerKey, out TValue value)
        {
            value = default;
            return map.TryGetValue(outerKey, out var inner) && inner.TryGetValue(innerKey, out value);
        }

        /// <summary>
        /// Stores the value under both keys, creating the inner dictionary when the outer key is new.
        /// </summary>
        public static void SetNestedValue<TOuterKey, TInnerKey, TValue>(this Dictionary<TOuterKey, Dictionary<TInnerKey, TValue>> map,
            TOuterKey outerKey, TInnerKey innerKey, TValue value)
        {
            if (!map.TryGetValue(outerKey, out var inner))
            {
                inner = new Dictionary<TInnerKey, TValue>();
                map[outerKey] = inner;
            }
            inner[innerKey] = value;
        }
    }
}
