/*
 * Describes an export request: a directory, the selected profiles and motions as get-only lists, a
 * format, and a settable success flag.
 */
using DeepSoilProject.ViewModels;
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IResultsExport
    {
        string Directory { get; set; }

        IList<IProfile> SelectedProfiles { get; }

        IList<IMotion> SelectedMotions { get; }

        eResultsExportFormat ExportFormat { get; set; }

        bool success { get; set; }
    }
}
