/*
 * Presents the target motion's SpectralDataVM acceleration rows as a two-column period/spectral
 * acceleration table. It can fill that table as empty, as one blank row, by row count, or from a
 * text file. SpectraDataEditable is set true for user-entered data and false when the table is
 * cleared for generation.
 */
using System.IO;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.Generic;
using QuasaLia;
using EngineeringUnits;
using LORRAVIA.CommonCode;
using System;

namespace DeepSoilProject.ViewModels;

public partial class TargetSpectralDataVM : ObservableObject
{
    private IProvideUnits unitProvider;
    /// <summary>
    /// Field positions used by ReadFromFile: period first, acceleration second.
    /// </summary>
    private static int PERIOD_COL_INDEX = 0;
    private static int SA_COL_INDEX = 1;
    public TargetSpectralDataVM(MotionVM motion, IProvideUnits unitProvider)
    {
        this.unitProvider = unitProvider;
        SpectralData = new SpectralDataVM(motion, unitProvider);
        InitColumns();
    }

    [ObservableProperty] 
    private bool spectraDataEditable;

    public SpectralDataVM SpectralData { get; set; }

    public BatchObservableCollection<SpectralDataVM.SpectralAccelerationRecord> SpectraSource => SpectralData.AccelerationSource;
    public IList<GridColumnVM> Columns => SpectralData.AccelerationColumns;

    /// <summary>
    /// Clears the Fourier columns and leaves them empty, then adds the two acceleration columns
    /// with unit headers; periods show up to five decimals.
    /// </summary>
    private void InitColumns()
    {
        SpectralData.AccelerationColumns.Clear();
        SpectralData.FourierColumns.Clear();


        SpectralDataVM.AddColumn(SpectralData.AccelerationColumns, "Period", unitProvider.addUnitString("Period", unitProvider.TimeString, false), "{0:0.#####}");
        SpectralDataVM.AddColumn(SpectralData.AccelerationColumns, "FrequencyDomain", unitProvider.addUnitString("Spectral Acceleration", unitProvider.acceleration, false), "");

    }

    public void InitData()
    {
        SpectraSource.Clear();
        SpectraDataEditable = false;

    }
    /// <summary>
    /// User-defined mode starts with one blank, editable row.
    /// </summary>
    public void InitUserDefinedData()
    {
        SpectraSource.Clear();
        SpectraSource.Add(new SpectralDataVM.SpectralAccelerationRecord());
        SpectraDataEditable = true;

    }

    public void AddRow(int rowNumbers)
    {
        for (int i = 0; i < rowNumbers; i++)
            SpectraSource.Add(new SpectralDataVM.SpectralAccelerationRecord());
    }

    /// <summary>
    /// Removes rows from the end and stops once one row is left; for example, asking for 5 with 3
    /// rows present removes 2.
    /// </summary>
    public void DeleteRow(int rowNumbers)
    {
        for (int i = 0; i < rowNumbers; i++)
        {
            if (SpectraSource.Count == 1)
                return;

            SpectraSource.RemoveAt(SpectraSource.Count - 1);
        }
    }

    /// <summary>
    /// Replaces every row with the parsed pairs, scaling acceleration by unitFactor.
    /// </summary>
    public void UpdateDataFromFile(string fileName, double unitFactor = 1)
    {
        SpectraSource.Clear();
        SpectraSource.AddRange(ReadFromFile(fileName, unitFactor).Select(x => new SpectralDataVM.SpectralAccelerationRecord { Period = x.period, FrequencyDomain = x.sa }));
    }

    /// <summary>
    /// Splits each line on commas, tabs, semicolons or spaces, dropping empty fields so repeated
    /// separators count once. Both numbers are parsed with invariant culture (dot decimal,
    /// exponents allowed). Lines that do not parse, such as headers, and lines with period 0 are
    /// skipped. For example, "0.2, 0.5" with factor 9.81 gives (0.2, 4.905).
    /// </summary>
    public static IList<(double period, double sa)> ReadFromFile(string fileName, double unitFactor = 1)
    {
        var solution = new List<(double period, double sa)>();

        foreach (var line in File.ReadAllLines(fileName))
        {
            var delimiters = new char[] { ',', '\t', ';', ' ' };
            var row = line
                .Split(delimiters, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .ToList();

            
            if (row.Any() && double.TryParse(row.ElementAtOrDefault(PERIOD_COL_INDEX), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture,out double period)
                && double.TryParse(row.ElementAtOrDefault(SA_COL_INDEX), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double sa)
                && period != 0)
            {
                solution.Add((period, sa * unitFactor));
            }
        }

        return solution;
    }
}
