namespace LORRAVIA.CommonCode
{
    public partial interface IPaneViewViewModel
    {
        /// <summary>
        /// Tells the main window whether the document is being shown or not. Typed manually instead of using notifyproperty changed, since
        /// DocumentView is not INotifyPropertyChanged. This technically gets around a circularity issue in compilation.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// The view model shown inside the pane.
        /// </summary>
        object ContentViewModel { get; }
    }
}
