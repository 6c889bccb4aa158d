/*
 * A named, coloured strain profile made of depth and strain lists. Both lists are settable, and
 * nothing here ties their lengths together.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IStrainProfile
    {
        string Name { get; set; }

        System.Drawing.Color Color { get; set; }

        IList<double> Depth { get; set; }

        IList<double> Strain { get; set; }
    }
}
