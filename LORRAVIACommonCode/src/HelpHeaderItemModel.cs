/*
 * Header item with a Help command that can always execute; it opens help through the injected
 * retriever, passing the retriever itself, and does nothing when no retriever was given.
 */
using CommunityToolkit.Mvvm.Input;

namespace LORRAVIA.CommonCode
{
    public partial class HelpHeaderItemModel : BaseHeaderItemModel
    {
        public IHelpPageRetriever helpPageRetriever { get; set; }

        public HelpHeaderItemModel(IHelpPageRetriever helpPageRetriever)
        {
            ResourceKey = "HelpHeaderItem";
            ToolTip = "Launch online help";

            this.helpPageRetriever = helpPageRetriever;
        }

        public bool CanHelp() => true;

        [RelayCommand(CanExecute = nameof(CanHelp))]
        private void Help()
        {
            if (helpPageRetriever != null)
            {
                helpPageRetriever.OpenHelp(helpPageRetriever);
            }
        }

        public string ImageSource { get; set; } = string.Empty;
    }
}
