/*
 * Recent folder entry that reuses the recent file logic, parsing names after "OpenRecentFolder"
 * and looking the caption up among recent folders.
 */
using LORRAVIA.CommonCode.Ribbons;

namespace LORRAVIA.CommonCode.Ribbons;
public class RibbonRecentFolderItemModel : RibbonRecentFileItemModel
{
	public RibbonRecentFolderItemModel(IRecentFileFolders rff, IUICommandModel uiCommand) : base(rff, uiCommand) { }

	protected override string? GetRecentName(int zero_based_index) => recentFileFolders?.GetRecentFolderName(zero_based_index);

	protected override string prefixString => "OpenRecentFolder";
}
