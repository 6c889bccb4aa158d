/*
 * Carries the outcome of a background action: a success flag, an exit state and an optional
 * message, which Interpret turns into one user-facing string.
 */
namespace LORRAVIA.CommonCode;

public class AsyncActionArg
{
	public readonly IUndoRedoContainer Container;

	public string Msg { get; set; } = string.Empty;

	public AsyncActionArg()
	{ }

	public AsyncActionArg(IUndoRedoContainer container) : this()
	{
		Container = container;
	}

	public bool Success { get; set; }
	public ExitState ExitState { get; set; }

	/// <summary>
	/// Success wins. Otherwise Cancelled gives a fixed text, then a non-empty Msg, then msg, or
	/// "Error" when msg is empty.
	/// </summary>
	public string Interpret(string msg = "Error performing the action")
	{
		if (Success)
			return "Success";

		string retVal = string.IsNullOrEmpty(msg) ? "Error" : msg;

		if (ExitState == ExitState.Cancelled)
			retVal = "Operation Cancelled";
		else
			retVal = string.IsNullOrEmpty(Msg) ? retVal : Msg;

		return retVal;
	}
}
