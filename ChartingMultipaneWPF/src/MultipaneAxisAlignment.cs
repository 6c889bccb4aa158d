/*
 * Declares four named alignment options for axes; the shown code attaches no behaviour to them.
 */
namespace ChartingMultipane.WPF;

public enum MultipaneAxisAlignment
{
    Near,
    Far,
    Zero,
    Center
}
