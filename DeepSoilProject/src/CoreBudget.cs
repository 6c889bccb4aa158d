using System;
using System.Threading;
using System.Threading.Tasks;

namespace DeepSoilProject;

/// <summary>
/// Soft, cooperative core-count budget for parallel GROSCOPE analyses. One shared
/// instance is created per batch (Run All) and passed through to each analysis's
/// CalculateAsync; analyses opt in by wrapping their heavy <c>Parallel.For</c> work
/// in <see cref="AcquireAsync"/> / <see cref="Release"/>.
///
/// Because this is cooperative (async), it does not preempt analyses that don't
/// participate — callers should account for that when sizing the budget.
/// </summary>
internal sealed class CoreBudget
{
	/// <summary>
	/// Can go negative if Release is called more often than Acquire; the class does not enforce
	/// matching calls.
	/// </summary>
	private int _available;
	private readonly object _lock = new();

	public CoreBudget(int totalCores)
	{
		_available = totalCores;
	}

	public async Task AcquireAsync(int cost, CancellationToken ct)
	{
		while (true)
		{
			ct.ThrowIfCancellationRequested();
			lock (_lock)
			{
				// A request larger than the total budget never succeeds and waits until cancelled.
				if (_available >= cost)
				{
					_available -= cost;
					return;
				}
			}
			// Polls every 50 ms instead of queueing, so waiters are not served in order.
			await Task.Delay(50, ct).ConfigureAwait(false);
		}
	}

	public void Release(int cost)
	{
		lock (_lock)
		{
			_available += cost;
		}
	}
}
