/*
 * Exposes each profile's results through a get-only list.
 */
using DeepSoilFile;
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IResultsProvider
    {
        IList<IProfileResults> profileResults { get; }
    }
}
