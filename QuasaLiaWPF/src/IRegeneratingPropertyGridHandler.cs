/*
 * Holds an optional Action that other code can assign or clear.
 */
using System;

namespace QuasaLia;

public interface IRegeneratingPropertyGridHandler
{
    public Action? RegenerateAction { get; set; }
}
