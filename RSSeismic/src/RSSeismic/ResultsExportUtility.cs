/*
 * Exports site-response results to Excel workbooks through Office interop, writing one .xlsx file
 * per selected profile and motion pair. For each profile, ExportToExcel stores the layers flagged
 * for result output in resultlayerList and loads results once for all selected motions.
 * SaveProfileResultsToExcel reads that field both for its layer sheets and for its progress math,
 * so the field must be set before each save. Each workbook gets a mobilized shear stress sheet, a
 * depth profile sheet, an input motion sheet and one sheet per output layer. WriteChartDoubleData
 * fills every sheet as column blocks side by side under one header row, and Excel is released
 * after every workbook.
 */
using DeepSoilProject;
using DeepSoilProject.Calculators;
using DeepSoilProject.Results;
using DeepSoilProject.ViewModels;
using DeepSoilProject.ViewModels.Motions;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows;
using Excel = Microsoft.Office.Interop.Excel;
using Marshal = Microsoft.Office.Interop.Excel.ComObjects;

namespace RSSeismic
{
    public class ResultsExportUtility
    {


        /// <summary>
        /// Stores the project and the export choices; the layer list starts empty and is replaced
        /// per profile during export.
        /// </summary>
        public ResultsExportUtility(Project Proj, IResultsExport ResultsExport)
        {
            this.Proj = Proj;
            this.ResultsExport = ResultsExport;
            resultlayerList = new List<ISelectableLayer>();
        }

        private IList<ISelectableLayer> resultlayerList { get; set; }
        /// <summary>
        /// Read through Proj on every access, so unit labels follow the project's current unit
        /// settings.
        /// </summary>
        private IProvideUnits units
        {
            get { return Proj.units; }
        }
        public Project Proj { get; }
        public IResultsExport ResultsExport { get; }

        /// <summary>
        /// Counts the fixed sheets written before the layer sheets (mobilized stress, profile,
        /// input motion) and is used only to scale progress within one workbook.
        /// </summary>
        const int PreLayerSheetNum = 3;

        /// <summary>
        /// Wraps the project settings in a new ProjectSettingsVM and passes new database and FEM
        /// readers and a new error tracker, so each call builds its results provider from scratch.
        /// </summary>
        public IIndividualProfileResultsProvider GetProfileResults(IProfile profile, IList<IMotion> motions, IList<ISelectableLayer> layers)
        {
            var ProjSettings = Proj.settings;
            var VMProjsettings = new ProjectSettingsVM(ProjSettings);
            return ResultsViewVM.GetProfileResults(profile, motions, layers, VMProjsettings, Proj.motionProvider, Proj.ProfileResultDirectoryProvider, new DatabaseResultReader(), new FEMResultReader(), new ResultsErrorTracker());
        }

        public void ExportToExcel(Action<int> reportProgress = null)
        {
            // One step per profile and motion pair. With no profiles or no motions, no workbook is
            // written and only the final 100 is reported.
            var totalSteps = ResultsExport.SelectedProfiles.Count * ResultsExport.SelectedMotions.Count;
            var currentStep = 0;

            foreach (var profile in ResultsExport.SelectedProfiles)
            {
                // Replaced for each profile and read later by SaveProfileResultsToExcel, so it
                // must be assigned before this profile's results and workbooks are produced.
                resultlayerList = profile.soilLayers.Where(x => x.wantResultOutput).Select(x => new SelectableLayerVM(x)).ToList<ISelectableLayer>();
                var results = GetProfileResults(profile, ResultsExport.SelectedMotions, resultlayerList);
                foreach (var motion in ResultsExport.SelectedMotions)
                {
                    SaveProfileResultsToExcel(profile, motion, results, subprogress =>
                    {
                        // Maps a workbook's 0 to 100 sub-progress into the overall range. For
                        // example, 4 steps, currentStep 1 and sub-progress 50 give (1.5 * 100) / 4
                        // = 37.5, reported as 37.
                        var progress = ((currentStep + subprogress / 100.0) * 100) / totalSteps;
                        reportProgress?.Invoke((int)progress);
                    });
                    currentStep++;
                }
            }
            // Reports completion even when the last workbook's own progress stops below 100
            // through integer rounding.
            reportProgress?.Invoke(100);
        }

        #region Saving Results to Excel
        private const int DEFAULT_START_ROW = 1;
        private const int DEFAULT_START_COLUMN = 1;

        private void SaveProfileResultsToExcel(IProfile profile, IMotion motion, IIndividualProfileResultsProvider resultsProvider,
            Action<int> reportProgress = null)
        {
            // For example, profile "P1" and motion "M1" give Results_profile_P1_motion_M1.xlsx in
            // the export directory; an existing file with that name is replaced before saving.
            string filePath = $"{ResultsExport.Directory}\\Results_profile_{profile.Name}_motion_{motion.Name}.xlsx";

            Excel.Application xlApp = null;
            Excel.Workbook xlWorkbook = null;

            Excel.Worksheet xlSheet = null;
            // Holds any failure from building the workbook, so it is rethrown only inside the try
            // below, whose finally closes Excel.
            ExceptionDispatchInfo buildError = null;

            try
            {
                xlApp = new Excel.ApplicationClass();
                xlWorkbook = xlApp.Workbooks.Add(Missing.Value);

                try
                {
                    // With no arguments, Worksheets.Add inserts the new sheet before the active
                    // one and makes it active, so sheets added later end up further left in the
                    // tab order.
                    xlSheet = xlWorkbook.Worksheets.Add() as Excel.Worksheet;
                    if (xlSheet != null)
                    {
                        xlSheet.Name = "Mobilized Shear Stress";
                        AddMobilizedStressSheet(xlSheet, motion, resultsProvider);
                    }
                }
                finally
                {
                    // Each sheet is released in its own finally, even when filling it throws, so
                    // no sheet reference is carried into the next step.
                    if (xlSheet != null)
                    {
                        Marshal.ReleaseComObject(xlSheet);
                        xlSheet = null;
                    }
                }

                // Progress counts whole sheets out of 100 using integer division. With two output
                // layers there are 5 sheets, giving 20 here, then 40, then 60 after the input
                // motion sheet.
                reportProgress?.Invoke(100 / (resultlayerList.Count + PreLayerSheetNum));

                try
                {
                    xlSheet = xlWorkbook.Worksheets.Add() as Excel.Worksheet;
                    if (xlSheet != null)
                    {
                        xlSheet.Name = "Profile";
                        AddProfileSheet(xlSheet, motion, resultsProvider);
                    }
                }
                finally
                {
                    if (xlSheet != null)
                    {
                        Marshal.ReleaseComObject(xlSheet);
                        xlSheet = null;
                    }
                }

                reportProgress?.Invoke(2 * 100 / (resultlayerList.Count + PreLayerSheetNum));

                try
                {
                    xlSheet = xlWorkbook.Worksheets.Add() as Excel.Worksheet;
                    if (xlSheet != null)
                    {
                        xlSheet.Name = "Input Motion";
                        AddMotionSheet(xlSheet, motion, resultsProvider);
                    }
                }
                finally
                {
                    if (xlSheet != null)
                    {
                        Marshal.ReleaseComObject(xlSheet);
                        xlSheet = null;
                    }
                }

                reportProgress?.Invoke(3 * 100 / (resultlayerList.Count + PreLayerSheetNum));


                // Reversed because each new sheet is placed before the previous one, so the layer
                // tabs end up in the list's own order, left of the fixed sheets.
                foreach (ISelectableLayer soilLayer in resultlayerList.Reverse())
                {
                    try
                    {
                        xlSheet = xlWorkbook.Worksheets.Add() as Excel.Worksheet;
                        if (xlSheet != null)
                        {
                            // Sheet names use the layer's 1-based index, for example "Layer 3".
                            xlSheet.Name = String.Format("{0} {1}", "Layer", soilLayer.Layer.Index1Based);
                            AddLayerSheet(xlSheet, soilLayer, motion, resultsProvider);
                        }
                    }
                    finally
                    {
                        if (xlSheet != null)
                        {
                            Marshal.ReleaseComObject(xlSheet);
                            xlSheet = null;
                        }
                    }

                    // Progress here is computed from the layer's own index. For example, index 2
                    // with two output layers gives (2 + 3) * 100 / 5 = 100.
                    reportProgress?.Invoke((soilLayer.Layer.Index1Based + PreLayerSheetNum) * 100 / (resultlayerList.Count + PreLayerSheetNum));
                }
            }
            catch (Exception e)
            {
                // Capturing keeps the original stack trace for the rethrow below.
                buildError = ExceptionDispatchInfo.Capture(e);
            }

            try
            {
                // Rethrown inside this try so that the finally still closes the workbook and quits
                // Excel before the exception leaves the method.
                buildError?.Throw();

                if (File.Exists(filePath))
                    File.Delete(filePath);

                if (xlWorkbook != null)
                {
                    // The workbook is saved only when all sheets were built.
                    xlWorkbook.SaveAs(filePath, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                        XlSaveAsAccessMode.xlNoChange, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                }

                return;
            }
            catch (Exception e)
            {
                // Rethrows unchanged; the finally below still runs first and shuts Excel down.
                throw;
            }
            finally
            {
                if (xlWorkbook != null)
                {
                    // Closed without saving, since any save has already happened above. The
                    // workbook is then released and the application quit, so no Excel instance is
                    // left open for this file.
                    xlWorkbook.Close(false, Missing.Value, Missing.Value);
                    Marshal.ReleaseComObject(xlWorkbook);
                    xlWorkbook = null;
                }
                if (xlApp != null)
                {
                    xlApp.Quit();
                    Marshal.ReleaseComObject(xlApp);
                    xlApp = null;
                }

                // Forces collection and pending finalizers so that interop wrappers not released
                // explicitly, such as the Workbooks and Worksheets collections, are freed and
                // Excel can exit.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Lays out time-history blocks that share one time column, then a blank column and a
        /// response spectrum block, then another blank column and Fourier blocks that share one
        /// frequency column. All headers sit on the first row.
        /// </summary>
        private void AddLayerSheet(Excel.Worksheet xlSheet, ISelectableLayer soilLayer, IMotion motion, IIndividualProfileResultsProvider results)
        {
            int row = DEFAULT_START_ROW;
            int col = DEFAULT_START_COLUMN;

            var accelData = results.GetAccelerationData(motion, soilLayer);
            // Only this first block writes the time argument. The following time-history blocks
            // add one value column each and are read against this time column.
            WriteChartDoubleData(xlSheet, accelData, units.addUnitString("Acceleration", units.acceleration),
                ref row, ref col, true, units.addUnitString("Time", units.TimeString));

            WriteChartDoubleData(xlSheet, results.GetShearStrainData(motion, soilLayer),
                "Shear Strain (%)", ref row, ref col);
            WriteChartDoubleData(xlSheet, results.GetShearStressRatioData(motion, soilLayer),
                "Shear Stress Ratio (Shear/Eff. Vert.)", ref row, ref col);

            // write raw shear stress instead of shear stress ratio
            var effectiveStress = (soilLayer.Layer as ISoilLayer)?.EffectiveVerticalStress ?? 1;
            // Converts the ratio to stress by multiplying it by the layer's effective vertical
            // stress; for example, a ratio of 0.2 with 100 pressure units gives 20. A layer that
            // is not an ISoilLayer uses a factor of 1, which leaves the ratio unchanged.
            var shearStress = results.GetShearStressRatioData(motion, soilLayer).Select(x => new ChartDoubleData(x.Argument, x.Value * effectiveStress)).ToList();
            WriteChartDoubleData(xlSheet, shearStress, units.addUnitString("Shear Stress", units.pressure), ref row, ref col);

            WriteChartDoubleData(xlSheet, results.GetAriasData(motion, soilLayer), units.addUnitString("Arias Intensity", units.velocity),
                ref row, ref col);

            // The buffer is one slot longer than the acceleration record, and indices 1 to Count
            // are passed in. The output below keeps only the first Count entries and pairs entry i
            // with the time of acceleration point i.
            var housnerData = new double[accelData.Count + 1];
            var housnerIndices = Enumerable.Range(1, accelData.Count).ToArray();
            DSHelper.Calculate_HousnerIntensity(accelData.Select(x => x.Value).ToArray(), accelData.Count, motion.timeStep, DSHelper.defaultDamping, units.Gravity, housnerIndices.Length, housnerIndices, housnerData, 1);

            var housnerOutput = Enumerable.Range(0, Math.Min(housnerData.Length, accelData.Count)).Select(index => new ChartDoubleData(accelData[index].Argument, housnerData[index])).ToList();

            WriteChartDoubleData(xlSheet, housnerOutput, units.addUnitString("Housner Intensity",
                units.velocity), ref row, ref col);

            // Excess pore pressure is written only when the project generates it and the motion is
            // not a complementary nonlinear total-stress motion.
            if (Proj.settings.generateExcessPWP && motion.Type != eMotionVMType.Complementary_Nonlinear_Total_stress)
                WriteChartDoubleData(xlSheet, results.GetPWPRatioData(motion, soilLayer), "Excess PWP",
                    ref row, ref col);

            // Leaves a blank column between the time-based blocks and the spectrum block.
            col++;

            WriteChartDoubleData(xlSheet, results.GetRSData(motion, soilLayer), units.addUnitString("5% Damped Spectral Acceleration",
                units.acceleration), ref row, ref col, true, units.addUnitString("Period", units.TimeString));

            col++;

            WriteChartDoubleData(xlSheet, results.GetFASData(motion, soilLayer), units.addUnitString("Fourier Amplitude", units.AmplitudeString),
                ref row, ref col, true, units.addUnitString("Frequency", units.frequency));

            WriteChartDoubleData(xlSheet, results.GetFASRatioData(motion, soilLayer), "Fourier Amplitude Ratio",
                ref row, ref col);
        }

        /// <summary>
        /// Puts the motion name on the first row. From the second row on, it writes the
        /// acceleration history, response spectrum and Fourier amplitudes as three argument and
        /// value blocks separated by blank columns.
        /// </summary>
        private void AddMotionSheet(Excel.Worksheet xlSheet, IMotion motion, IIndividualProfileResultsProvider results)
        {
            int row = DEFAULT_START_ROW;
            int col = DEFAULT_START_COLUMN;

            xlSheet.Cells[row, col] = "Motion:";
            xlSheet.Cells[row, col + 1] = motion.Name;
            row++;

            var dataGen = new SeismicChartDoubleDataGenerator(motion.seismicData, "Time",
                "Acceleration");
            var data = dataGen.GetData();
            WriteChartDoubleData(xlSheet, data, units.addUnitString("Acceleration", units.acceleration),
                ref row, ref col, true, units.addUnitString("Time", units.TimeString));
            col++;

            // For a complementary nonlinear total-stress motion, the spectrum and Fourier data
            // come from its source motion instead of from the motion itself.
            var rsValues = (motion.Type == eMotionVMType.Complementary_Nonlinear_Total_stress ? motion.SourceMotion.spectralAccelerationPeriodData : motion.spectralAccelerationPeriodData)
                .Select(t => new ChartDoubleData(t.Item1, t.Item2)).ToList();
            WriteChartDoubleData(xlSheet, rsValues, units.addUnitString("5% Damped Spectral Acceleration",
                units.acceleration), ref row, ref col, true, units.addUnitString("Period", units.TimeString));
            col++;
            var fasValues = (motion.Type == eMotionVMType.Complementary_Nonlinear_Total_stress ? motion.SourceMotion.fourierAmplitudeFrequencyData : motion.fourierAmplitudeFrequencyData)
                .Select(t => new ChartDoubleData(t.Item1, t.Item2)).ToList();
            WriteChartDoubleData(xlSheet, fasValues, units.addUnitString("Fourier Amplitude", units.AmplitudeString),
                ref row, ref col, true, units.addUnitString("Frequency", units.frequency));
        }

        /// <summary>
        /// Writes depth profiles, each an argument and value pair followed by a blank column, so
        /// every block spans three columns. That matches the titles placed every third column on
        /// the first row; the blocks' own headers go on the second row.
        /// </summary>
        private void AddProfileSheet(Excel.Worksheet xlSheet, IMotion motion, IIndividualProfileResultsProvider results)
        {
            int row = DEFAULT_START_ROW;
            int col = DEFAULT_START_COLUMN;

            var titles = new List<string>
            {
                "Effective Stress",
                units.addUnitString("PGA", units.acceleration),
                "Maximum Displacement",
                "Maximum Strain",
                "Maximum Stress Ratio"
            };

            for (int i = 0; i < titles.Count; i++)
            {
                // For example, titles land in columns 1, 4, 7, 10 and 13, above the depth column
                // of each block.
                xlSheet.Cells[row, col + (3 * i)] = titles[i];
            }
            // Block headers and data start one row below the titles.
            row++;

            WriteChartDoubleData(xlSheet, results.GetEfectiveStressData(motion),
                units.addUnitString("Effective Vertical Stress", units.pressure), ref row, ref col, true, units.addUnitString("Depth", units.length));
            col++;

            WriteChartDoubleData(xlSheet, results.GetPGAData(motion), units.addUnitString("PGA", units.acceleration),
                ref row, ref col, true, units.addUnitString("Depth", units.length));
            col++;

            WriteChartDoubleData(xlSheet, results.GetPGDData(motion), units.addUnitString("Displacement", units.length),
                ref row, ref col, true, units.addUnitString("Depth", units.length));
            col++;

            WriteChartDoubleData(xlSheet, results.GetMaxStrainData(motion), "Shear Strain (%)",
                ref row, ref col, true, units.addUnitString("Depth", units.length));
            col++;

            WriteChartDoubleData(xlSheet, results.GetMaxStressData(motion), "Shear Stress Ratio (Shear/Eff. Vert.)",
                ref row, ref col, true, units.addUnitString("Depth", units.length));
            col++;

            // Uses the same pore pressure condition as the layer sheets. When it holds, a sixth
            // block is added with no title above it.
            if (Proj.settings.generateExcessPWP && motion.Type != eMotionVMType.Complementary_Nonlinear_Total_stress)
                WriteChartDoubleData(xlSheet, results.GetMaxPWPRatioData(motion), "Max. PWP Ratio",
                    ref row, ref col, true, units.addUnitString("Depth", units.length));
        }

        /// <summary>
        /// Strength values come from the mobilized-stress data and friction values from the
        /// mobilized friction angle data, keeping the first entry of each run of equal arguments.
        /// </summary>
        private void AddMobilizedStressSheet(Excel.Worksheet xlSheet, IMotion motion, IIndividualProfileResultsProvider results)
        {
            int row = DEFAULT_START_ROW;
            int col = DEFAULT_START_COLUMN;

            // write strength results
            var data = results.GetMobilizedStressData(motion);

            // Group the data by Argument (layer) and take the first value of each group
            var ShearStrength = new List<ChartDoubleData>(data.Count);

            // Keeps only the first entry of each run of equal arguments, so an argument that
            // reappears after a different one starts a new row. The written argument is the
            // entry's 1-based position i + 1; for example, arguments [a, a, b] give rows 1 and 3,
            // with values rounded to one decimal.
            for (int i = 0; i < data.Count; i++)
            {
                // Check if it's the first occurrence of Argument or if it's different from the previous one
                if (i <= 0 || data[i].Argument != data[i - 1].Argument)
                {
                    ChartDoubleData result = new ChartDoubleData((i + 1), Math.Round(data[i].Value, 1));
                    ShearStrength.Add(result);
                }
            }
            // Writes the position and strength pair; the friction block below adds only a value
            // column beside it.
            WriteChartDoubleData(xlSheet, ShearStrength, units.addUnitString("Shear Strength",
                                    units.pressure), ref row, ref col, true, "Layer");

            // write mobilized friction angle results
            var MobilizedStress = results.GetMobilizedFrictionAngleData(motion);

            // Create a new list to store the results
            var MobilizedFriction = new List<ChartDoubleData>(MobilizedStress.Count);

            // Loops over data.Count, which matches MobilizedStress because both are read from the
            // same mobilized-stress points.
            for (int i = 0; i < data.Count; i++)
            {
                // Check if it's the first occurrence of Argument or if it's different from the previous one
                if (i <= 0 || MobilizedStress[i].Argument != MobilizedStress[i - 1].Argument)
                {
                    // Uses the same position and rounding rule as the strength loop, so friction
                    // rows line up with strength rows when both lists break runs at the same
                    // points.
                    ChartDoubleData result = new ChartDoubleData((i + 1), Math.Round(MobilizedStress[i].Value, 1));
                    MobilizedFriction.Add(result);
                }
            }

            //Write mobilized friction results
            WriteChartDoubleData(xlSheet, MobilizedFriction, units.addUnitString("Mobilized friction angle",
                                     units.angle), ref row, ref col);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Writes the headers on the current row and the values below them in one range assignment.
        /// It then resets row to its start and moves col past the written columns, so successive
        /// calls place blocks side by side. For example, row 1 and col 1 with an argument put
        /// headers in columns 1 and 2, data in rows 2 to Count + 1, and leave row 1 and col 3.
        /// </summary>
        private void WriteChartDoubleData(Excel.Worksheet xlSheet, IList<ChartDoubleData> data, string columnHeader, ref int row, ref int col,
            bool writeArgument = false, string argumentColumnHeader = "")
        {
            if (writeArgument)
                xlSheet.Cells[row, col] = argumentColumnHeader;
            xlSheet.Cells[row, col + (writeArgument ? 1 : 0)] = columnHeader;

            int startRow = row;
            row++;

            int count = data.Count;
            // Filled in memory and written with a single Value assignment instead of one interop
            // call per cell.
            var values = new object[count, 2];
            for (int i = 0; i < count; i++)
            {
                values[i, 0] = writeArgument ? data[i].Argument : data[i].Value;
                // Without an argument the range is one column wide, so only the first array column
                // reaches the sheet and the 0.0 filler is dropped.
                values[i, 1] = writeArgument ? data[i].Value : 0.0;
            }

            int endRow = row + count - 1;
            Excel.Range range = null;
            try
            {
                range = xlSheet.Range[xlSheet.Cells[row, col], xlSheet.Cells[endRow, col + (writeArgument ? 1 : 0)]];
                range.Value = values;
            }
            finally
            {
                if (range != null)
                {
                    Marshal.ReleaseComObject(range);
                    range = null;
                }
            }

            // Reset so that the next block's header shares this block's header row.
            row = startRow;
            col += writeArgument ? 2 : 1;
        }

        #endregion
    }
}
