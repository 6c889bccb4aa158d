/*
 * Lets scripting code list the motion triplets a project's motion provider exposes and change
 * which of them are selected. Every method first calls UpdateMotionTriplets and only then reads or
 * sets IsSelected, so changes land on the list as it stands after that update. Triplets can be
 * chosen by id, all at once, or by the folder of their h1 motion file. Listing turns each triplet
 * view model into a MotionTripletEntry that reports its id, the names and file paths of its h1, h2
 * and v motions, and whether it is selected.
 */
using DeepSoilProject.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonMessages;
namespace DeepSoilProject.Scripting;

internal static class MotionTripletScripting
{
	/// <summary>
	/// Succeeds only when the provider is the concrete MotionProvider type; a null provider or any
	/// other implementation throws InvalidOperationException.
	/// </summary>
	internal static MotionProvider RequireMotionProvider(Project project)
	{
		if (project.motionProvider is not MotionProvider motionProvider)
		{
			throw new InvalidOperationException("Unable to access motion triplets for this project.");
		}

		return motionProvider;
	}

	internal static void RefreshMotionTriplets(IMotionProvider motionProvider)
	{
		motionProvider.UpdateMotionTriplets();
	}

	internal static IList<MotionServiceDefinition.MotionTripletEntry> BuildMotionTripletEntries(IMotionProvider motionProvider)
	{
		RefreshMotionTriplets(motionProvider);

		return motionProvider.MotionTriplets
			.Select(ToMotionTripletEntry)
			.ToList();
	}

	internal static void ApplyMotionTripletSelection(IMotionProvider motionProvider, IEnumerable<string> tripletIds, bool selectOnlyListed)
	{
		// Blank ids are dropped, duplicates collapse and case is ignored, so "T1" and "t1" select
		// the same triplet; a list of only blanks then fails the count check.
		var requestedIds = new HashSet<string>(tripletIds.Where(id => !string.IsNullOrWhiteSpace(id)), StringComparer.OrdinalIgnoreCase);
		if (requestedIds.Count == 0)
		{
			throw new ArgumentException("At least one triplet id is required.");
		}

		RefreshMotionTriplets(motionProvider);

		// With selectOnlyListed, triplets missing from the list are deselected; otherwise listed
		// ones are added and the rest keep their state. Unknown ids are ignored.
		if (selectOnlyListed)
		{
			foreach (var tripletVm in motionProvider.MotionTriplets)
			{
				tripletVm.IsSelected = requestedIds.Contains(tripletVm.triplet.id);
			}
		}
		else
		{
			foreach (var tripletVm in motionProvider.MotionTriplets)
			{
				if (requestedIds.Contains(tripletVm.triplet.id))
				{
					tripletVm.IsSelected = true;
				}
			}
		}
	}

	internal static void SetAllMotionTripletSelection(IMotionProvider motionProvider, bool isSelected)
	{
		RefreshMotionTriplets(motionProvider);

		foreach (var tripletVm in motionProvider.MotionTriplets)
		{
			tripletVm.IsSelected = isSelected;
		}
	}

	internal static void SetDirectoryMotionTripletSelection(IMotionProvider motionProvider, string directoryPath, bool isSelected)
	{
		RefreshMotionTriplets(motionProvider);

		foreach (var tripletVm in motionProvider.MotionTriplets)
		{
			// Only the h1 file's folder is checked; the h2 and v files are not looked at.
			if (MotionFileIsInDirectory(tripletVm.triplet.h1.FileName, directoryPath))
			{
				tripletVm.IsSelected = isSelected;
			}
		}
	}

	private static bool MotionFileIsInDirectory(string motionFilePath, string directoryPath)
	{
		// directoryPath is compared as given, ignoring case: C:\Motions matches C:\Motions\a.txt,
		// but C:\Motions\ does not.
		return !string.IsNullOrWhiteSpace(motionFilePath)
			&& string.Equals(
				Path.GetFullPath(Path.GetDirectoryName(motionFilePath) ?? string.Empty),
				directoryPath,
				StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Each null id, name or file path becomes an empty string in the entry. IsSelected is copied
	/// as it is at the time of the call.
	/// </summary>
	private static MotionServiceDefinition.MotionTripletEntry ToMotionTripletEntry(MotionTripletVM triplet)
	{
		return new MotionServiceDefinition.MotionTripletEntry
		{
			TripletId = triplet.triplet.id ?? string.Empty,
			MotionH1Name = triplet.triplet.h1.Name ?? string.Empty,
			MotionH2Name = triplet.triplet.h2.Name ?? string.Empty,
			MotionVName = triplet.triplet.v.Name ?? string.Empty,
			MotionH1FilePath = triplet.triplet.h1.FileName ?? string.Empty,
			MotionH2FilePath = triplet.triplet.h2.FileName ?? string.Empty,
			MotionVFilePath = triplet.triplet.v.FileName ?? string.Empty,
			IsSelected = triplet.IsSelected
		};
	}
}
