/*
 * Result export formats. Each Description gives a file type label with its extension pattern.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{ 
    public enum eResultsExportFormat
    {
        [Description("Microsoft Excel Workbook (*.xlsx)")]
        Excel,
        [Description("Text File (*.txt)")]
        Text,
        [Description("Comma Separated Values (*.csv)")]
        CSV
    }
}
