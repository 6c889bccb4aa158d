namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// A read only wrapper around a REFERENCE to a value of type T,
    /// calling ValueChanged when the value changes.
    /// Callers should hold a reference to a DynamicValue<T1... Tn> but does not
    /// return a reference to a DynamicValue<T> but a DynamicValue<T> or DynamicValue<Object>.
    /// This effectively means that DynamicValue<T1... Tn> is a struct with covariance.
    /// </summary>
    public interface DynamicValue<out T>
    {
        /// <summary>
        /// The readonly current dynamic value.
        /// To ensure that the value returned is always valid, it should only be read in response
        /// to ValueChanged.
        /// </summary>
        T Value { get; }

        /// <summary>
        /// Called whenever the value property changes.
        /// 
        /// Implementers do not need to ensure that ValueChanged is not called multiple times for the same value. 
        /// </summary>
        event Action<T> ValueChanged;
    }
}
