/*
 * Declares a marker type identified only by a read-only display name.
 */
namespace LORRAVIA.Charting
{
	public interface IMarkerType
	{
		string Name { get; }
	}
}
