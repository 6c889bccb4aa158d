/*
 * Contract exposing a get-only dictionary that maps string keys to object values.
 */
using System.Collections.Generic;

namespace LORRAVIA.CommonCode.Themes;

public interface IStringKeyLookupProvider
{
    public IDictionary<string, object> lookup { get; }
}
