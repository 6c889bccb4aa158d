/*
 * Lets scripting code list the motion pairs a project's motion provider exposes and change which
 * of them are selected. Every method first calls UpdateMotionPairs on the provider and only then
 * reads or sets IsSelected, so each change applies to the list as it stands after that update.
 * Pairs can be chosen by id (case-insensitive), all at once, or by the folder that holds their h1
 * motion file.
 */
using DeepSoilProject.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonMessages;
namespace DeepSoilProject.Scripting;

internal static class MotionPairScripting
{
	/// <summary>
	/// Succeeds only when the project's provider is the concrete MotionProvider type; a null
	/// provider or any other IMotionProvider implementation throws InvalidOperationException.
	/// </summary>
	internal static MotionProvider RequireMotionProvider(Project project)
	{
		if (project.motionProvider is not MotionProvider motionProvider)
		{
			throw new InvalidOperationException("Unable to access motion pairs for this project.");
		}

		return motionProvider;
	}

	internal static void RefreshMotionPairs(IMotionProvider motionProvider)
	{
		motionProvider.UpdateMotionPairs();
	}

	internal static IList<MotionServiceDefinition.MotionPairEntry> BuildMotionPairEntries(IMotionProvider motionProvider)
	{
		RefreshMotionPairs(motionProvider);

		return motionProvider.MotionPairs
			.Select(ScriptingConverters.ToMotionPairEntry)
			.ToList();
	}

	internal static void ApplyMotionPairSelection(IMotionProvider motionProvider, IEnumerable<string> pairIds, bool selectOnlyListed)
	{
		// Null and whitespace ids are dropped and duplicates collapse; matching ignores case, so
		// "P1" and "p1" name the same pair.
		var requestedIds = new HashSet<string>(pairIds.Where(id => !string.IsNullOrWhiteSpace(id)), StringComparer.OrdinalIgnoreCase);
		// This check runs after filtering, so a list holding only blank ids also throws.
		if (requestedIds.Count == 0)
		{
			throw new ArgumentException("At least one pair id is required.");
		}

		RefreshMotionPairs(motionProvider);

		// With selectOnlyListed, every pair not in the list is deselected; otherwise listed pairs
		// are added to the current selection and the rest keep their state. Ids that match no pair
		// are ignored.
		if (selectOnlyListed)
		{
			foreach (var pairVm in motionProvider.MotionPairs)
			{
				pairVm.IsSelected = requestedIds.Contains(pairVm.pair.id);
			}
		}
		else
		{
			foreach (var pairVm in motionProvider.MotionPairs)
			{
				if (requestedIds.Contains(pairVm.pair.id))
				{
					pairVm.IsSelected = true;
				}
			}
		}
	}

	internal static void SetAllMotionPairSelection(IMotionProvider motionProvider, bool isSelected)
	{
		RefreshMotionPairs(motionProvider);

		foreach (var pairVm in motionProvider.MotionPairs)
		{
			pairVm.IsSelected = isSelected;
		}
	}

	internal static void SetDirectoryMotionPairSelection(IMotionProvider motionProvider, string directoryPath, bool isSelected)
	{
		RefreshMotionPairs(motionProvider);

		foreach (var pairVm in motionProvider.MotionPairs)
		{
			// Only the h1 file's folder decides membership.
			if (MotionFileIsInDirectory(pairVm.pair.h1.FileName, directoryPath))
			{
				pairVm.IsSelected = isSelected;
			}
		}
	}

	private static bool MotionFileIsInDirectory(string motionFilePath, string directoryPath)
	{
		// directoryPath is compared as given: C:\Motions matches a file C:\Motions\a.txt, but
		// C:\Motions\ does not.
		return !string.IsNullOrWhiteSpace(motionFilePath)
			&& string.Equals(
				Path.GetFullPath(Path.GetDirectoryName(motionFilePath) ?? string.Empty),
				directoryPath,
				StringComparison.OrdinalIgnoreCase);
	}
}
