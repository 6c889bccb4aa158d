using DeepSoilProject.ViewModels;
using System.Data;

namespace DeepSoilProject
{
    public interface IMetadataFilters
    {
        /// <summary>
        /// Indicate the category how the filters are applying and presented
        /// </summary>
        eFilterCategory FilterCategory { get; }
        /// <summary>
        /// Builds filter text for the given database. useDisplayAtr defaults to true.
        /// </summary>
        string ApplyFilters(eGroundMotionDatabase database, bool useDisplayAtr = true);
        /// <summary>
        /// Tests a single data row against the filters.
        /// </summary>
        bool Validate(DataRow row);
    }
}
