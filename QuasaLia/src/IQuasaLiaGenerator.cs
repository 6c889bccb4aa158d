/*
 * Builds the data-grid rows for one IQuasaLia. SetupGenerator stores the property, the sub-dialog
 * launcher and the regeneration callback that the getters expose, and GenerateDataGrid returns the
 * rows as an observable collection.
 */
using System.Collections.ObjectModel;
using System;

namespace QuasaLia;

public interface IQuasaLiaGenerator
{
    // Only assigned after Generation, not before
    IQuasaLiaSubDialogLauncher launcher { get; }
    IQuasaLia Property { get; }

    Action regenerationAction { get; }

    void SetupGenerator(IQuasaLia property, IQuasaLiaSubDialogLauncher launcher, Action regenerationAction);

    Func<IHaveThemeIconLookup, object?> dialogImageSourceRetriever { get; set; }

    ObservableCollection<IDataGridDisplayProperty> GenerateDataGrid();
}
