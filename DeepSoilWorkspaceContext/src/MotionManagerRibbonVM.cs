/*
 * Fills an observable collection with one "Motions" ribbon category whose single tab comes from
 * the shared ribbon creator, with Mode and Units toggle groups placed in front. The constructor
 * builds it for the uni-directional configuration, and each later Rebuild replaces the contents.
 */
using System.Collections.ObjectModel;
using DeepSoilProject;
using DeepSoilProject.ViewModels;
using LORRAVIA.CommonCode;
using LORRAVIA.CommonCode.Ribbons;

namespace DeepSoilWorkspaceContext
{
    public class MotionManagerRibbonVM : IMotionManagerRibbonProvider
    {
        private readonly CommandManager cm;

        public ObservableCollection<object> RibbonCategories { get; } = new ObservableCollection<object>();

        public MotionManagerRibbonVM(CommandManager cm)
        {
            this.cm = cm;
            Rebuild(InputMotionConfiguration.UniDirectional);
        }

        public void Rebuild(InputMotionConfiguration inputMotionConfiguration)
{
    // Clearing before the null check leaves the ribbon empty rather than stale when no command
    // manager exists.
    RibbonCategories.Clear();
    if (cm == null) return;

    var tab = DeepSoilRibbonCreator.CreateRibbonTab_MotionManager(cm, includeStandardItems: false, inputMotionConfiguration);

    var unitsGroup = new RibbonTabGroupModel { Name = "Units" };
     unitsGroup.Commands.Add(new RibbonUnitsToggleItem());
    tab.Groups.Insert(0, unitsGroup);

    var modeGroup = new RibbonTabGroupModel { Name = "Mode" };
    modeGroup.Commands.Add(new RibbonMotionModeToggleItem());
    // Both groups are inserted at index 0, so the order becomes Mode, Units, then the creator's
    // groups.
    tab.Groups.Insert(0, modeGroup);

    var category = new CategoryModel("Motions");
    category.Tabs.Add(tab);
    RibbonCategories.Add(category);
}
    }
}
