namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Describes an upgraded version of IUICommandModel for keeping track of checkable/toggleable buttons.
    /// </summary>
    public interface ICheckableUICommandModel : IUICommandModel
    {
        /// <summary>
        /// The toggle state of a checkable command.
        /// </summary>
        bool IsChecked { get; set; }
    }
}
