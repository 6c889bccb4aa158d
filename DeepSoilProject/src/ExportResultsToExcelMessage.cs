/*
 * Carries one IResultsExport, set in the constructor and exposed through a getter-only property.
 */
namespace DeepSoilProject
{
    public class ExportResultsToExcelMessage
    {
        public IResultsExport ResultsExport { get; }

        public ExportResultsToExcelMessage(IResultsExport resultsExport)
        {
            ResultsExport = resultsExport;
        }
    }
}
