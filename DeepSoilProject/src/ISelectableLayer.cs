/*
 * Wraps a layer with a settable selection flag and motion list, and declares a PropertyChanged
 * event.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DeepSoilProject
{
    public interface ISelectableLayer
    {
        bool IsSelected { get; set; }

        ILayer Layer { get; }

        IList<IMotion> Motion { get; set; }

        event PropertyChangedEventHandler PropertyChanged;
    }
}
