namespace ReportFlow;

/// <summary>
/// This interface is not fully implemented or fleshed out since the functionality that uses it has not been implemented
/// </summary>
public interface ISaveRestoreDefaults
{
	/// <summary>
	/// Default restores saved defaults; SaveDefault stores the current state as those defaults.
	/// </summary>
	public void Default();
	public void SaveDefault();
}
