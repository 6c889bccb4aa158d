/*
 * Pairs a settable name with a settable ICommand to run.
 */
using System.Windows.Input;

namespace DeepSoilProject
{
    public interface ICommandAction
    {
        string Name { get; set; }
        ICommand Command { get; set; }
    }
}
