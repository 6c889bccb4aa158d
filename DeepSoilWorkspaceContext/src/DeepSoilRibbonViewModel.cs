/*
 * Declares two item types that add nothing to RibbonItemModel, so only their type tells them
 * apart, and a ribbon view model that adds help, module and scripting item collections to
 * RibbonViewModel.
 */
using LORRAVIA.CommonCode;
using LORRAVIA.CommonCode.Ribbons;
using System.Collections.ObjectModel;

namespace DeepSoilWorkspaceContext
{
    /// <summary>
    /// Units toggle item for ribbon ModuleMenuItems collection.
    /// </summary>
    public class RibbonUnitsToggleItem : RibbonItemModel
    {
        /// <summary>
        /// Only the base constructor runs; this type adds no state of its own.
        /// </summary>
        public RibbonUnitsToggleItem():base()
        {
        }

    }

    /// <summary>
    /// Motion Mode toggle item for ribbon ModuleMenuItems collection.
    /// </summary>
    public class RibbonMotionModeToggleItem : RibbonItemModel
    {
        public RibbonMotionModeToggleItem() : base()
        {
        }
    }

    public class DeepSoilRibbonViewModel : RibbonViewModel
    {
        /// <summary>
        /// Each collection is created once per instance and has no setter, so it is never replaced;
        /// ObservableCollection raises CollectionChanged on adds and removes.
        /// </summary>
        public virtual ObservableCollection<RibbonItemModel> HelpMenuItems { get; } = new ObservableCollection<RibbonItemModel>();

        public virtual ObservableCollection<RibbonItemModel> ModuleMenuItems { get; } = new ObservableCollection<RibbonItemModel>();

        public virtual ObservableCollection<RibbonItemModel> ScriptingMenuItems { get; } = new ObservableCollection<RibbonItemModel>();
    }
}
