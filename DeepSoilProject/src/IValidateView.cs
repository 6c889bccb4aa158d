/*
 * A view that can record its initial state, report changes, validate and save, and report an
 * error.
 */
using DeepSoilProject.ViewModels;

namespace DeepSoilProject
{
    public interface IValidateView
    {
        bool ValidateAndSave();

        void SaveInitialState();

        string GetErrorMessage();

        bool hasChangeOccured { get; }

        ViewState viewType { get; }
    }
}
