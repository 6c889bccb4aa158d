/*
 * One grid row for a named property of an IQuasaLia, edited as text, with enabled, read-only,
 * change-notification and icon hooks.
 */
using System;

namespace QuasaLia;

public interface IDataGridDisplayProperty
{
    IQuasaLia PropertyClass { get; }
    string PropertyName { get; }
    bool IsEnabled { get; }
    bool IsReadOnly { get; }
    string GetString();
    void SetString(string newValue);

    void NotifyChange();

    Func<IHaveThemeIconLookup,object?> dialogImageSourceRetriever { get; set; }

    IHaveThemeIconLookup? themeIconLookup { get; set; }
}
