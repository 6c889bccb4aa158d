/*
 * Carries the database client, filters and selection parameters set at construction, plus a period
 * window and seed. The defaults 0 to double.MaxValue keep the whole target spectrum, and seed 0
 * requests an unseeded generator.
 */
using DeepSoilProject.ViewModels;

namespace DeepSoilProject;

/// <summary>Options for <see cref="RecordSelection"/> (MATLAB <c>record_selection(..., 'name', value, ...)</c>).</summary>
public class RecordSelectionOptions
{
	public RecordSelectionOptions(IGroundMotionDatabaseClient client, IMetadataFilters metadataFilters, RecordSelection.SelectionParams selectionParams) 
	{
		Client = client;
		Filters = metadataFilters;
		SelectionParams = selectionParams;
	}

	public IGroundMotionDatabaseClient Client { get; }	
	public IMetadataFilters Filters { get; }
	public RecordSelection.SelectionParams SelectionParams { get; }
	public double PeriodMin { get; set; } = 0;
	public double PeriodMax { get; set; } = double.MaxValue;
	public int Seed { get; set; } = 0;
}
