using CommunityToolkit.Mvvm.Messaging.Messages;
using System.Collections.Generic;

namespace DeepSoilProject
{
    /// <summary>
    /// Compute notices. SourceProject is null when the sender is not a project; ResultsViewVM then
    /// treats the notice as meant for every project.
    /// </summary>
    public class AnalysisStartedMessage
    {
        public Project SourceProject { get; }

        public AnalysisStartedMessage(Project sourceProject = null)
        {
            SourceProject = sourceProject;
        }
    }

    public class AnalysisComputedMessage
    {
        public Project SourceProject { get; }

        public AnalysisComputedMessage(Project sourceProject = null)
        {
            SourceProject = sourceProject;
        }
    }

    public class AnalysisFailedMessage
    {
        public string ErrorMessage { get; }

        public Project SourceProject { get; }

        public AnalysisFailedMessage(string errorMessage, Project sourceProject = null)
        {
            ErrorMessage = errorMessage;
            SourceProject = sourceProject;
        }
    }

    /// <summary>
    /// AnyResults tells whether results written before the cancel are still shown.
    /// </summary>
    public class AnalysisCancelledMessage
    {
        public bool AnyResults { get; init; }

        public Project SourceProject { get; init; }
    }

    /// <summary>
    /// Asks the host to run the compute tasks in its progress window.
    /// </summary>
    public class LaunchComputeWindowMessage
    {
        public IList<IComputeTask> ComputeActions { get; }

        public Project SourceProject { get; }

        public LaunchComputeWindowMessage(IList<IComputeTask> computeActions, Project sourceProject)
        {
            ComputeActions = computeActions;
            SourceProject = sourceProject;
        }
    }

    public class ResultsClearedMessage
    {
    }

    public class LoadResultsFailedMessage
    {
    }

    /// <summary>
    /// Answered with true while result charts must not be rebuilt.
    /// </summary>
    public class SuppressResultChartsMessage : RequestMessage<bool>
    {
    }

    /// <summary>
    /// Asks for the report of the project to be written as a PDF at OutputPath; the response is the
    /// path written.
    /// </summary>
    public class ExportReportToPdfScriptingRequestMessage : RequestMessage<string>
    {
        public Project Project { get; }

        public string OutputPath { get; }

        public ExportReportToPdfScriptingRequestMessage(Project project, string outputPath)
        {
            Project = project;
            OutputPath = outputPath;
        }
    }

    /// <summary>
    /// Carries the layer and the dialog holding the export folder, format and selections.
    /// </summary>
    public class ExportMeanSpectrumMessage
    {
        public ILayer Layer { get; }

        public IResultsExport ResultsExport { get; }

        public ExportMeanSpectrumMessage(ILayer layer, IResultsExport resultsExport)
        {
            Layer = layer;
            ResultsExport = resultsExport;
        }
    }
}
