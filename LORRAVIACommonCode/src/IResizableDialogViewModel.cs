/*
 * Reports whether a dialog can be resized, along with its width and height.
 */
namespace LORRAVIA.CommonCode
{
    public interface IResizableDialogViewModel
    {
        bool isResizable { get; }

        double DialogWidth { get; }

        double DialogHeight { get; }
    }
}
