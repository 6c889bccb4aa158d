namespace LORRAVIA.CommonCode;

/// <summary>
/// A Class that provides a single Default value for the requested TType object on request of one of this.
///  
/// Since Warehouse requires, in certain areas, to be able to produce a default value for a given object and
///   with the Default element type required most times being non-abstract instance types, this is the method that has been adopted to meeting this requirement
///   in a central manner.
///  
///  If Warehouse knows what object it needs to have a default instance of it can deliver one on request via this class
/// </summary>
/// <remarks>Don't use interface types for TType since any clients of this will have no ability to register services against the interface meaning that any DI requests coming from Warehouse internally for this type will get back null</remarks>
public class DefaultFactory
{
    /// <summary>
    /// Maps a requested type to the delegate that builds its default; one entry per type.
    /// </summary>
    private readonly Dictionary<Type, Func<object>> providersDict = new();

    public interface IDefaultProviderHelper
    {
        Type typeOfProvider { get; }
        Func<object> provider { get; }
    }

    public DefaultFactory(params IDefaultProviderHelper[] providers)
    {
        foreach (var provider in providers)
        {
            // Dictionary.Add throws ArgumentException when two helpers register the same type.
            providersDict.Add(provider.typeOfProvider, provider.provider);
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a type that was never registered. Each call runs the
    /// provider again, so whether callers share one instance depends on that provider.
    /// </summary>
    public T GetDefault<T>() => (T)providersDict[typeof(T)]();

    /// <summary>
    /// The class constraint keeps value types out, and Func&lt;T&gt; can be stored as
    /// Func&lt;object&gt; through covariance only for reference types.
    /// </summary>
    public struct DefaultHelper<T>(Func<T> provider) : IDefaultProviderHelper where T : class
    {
        public Type typeOfProvider => typeof(T);
        public Func<object> provider { get; } = provider;
    }
}
