/*
 * Observable base for header items; an item is visible by default, and its tooltip and resource
 * key stay empty until a subclass such as HelpHeaderItemModel fills them.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace LORRAVIA.CommonCode
{
    public abstract class BaseHeaderItemModel : ObservableObject
    {
        protected BaseHeaderItemModel()
        {

        }

        public virtual bool IsVisible { get; set; } = true;

        public string ToolTip { get; set; } = string.Empty;

        public string ResourceKey { get; set; } = string.Empty;
    }
}
