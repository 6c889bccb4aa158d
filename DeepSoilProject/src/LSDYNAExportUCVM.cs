/*
 * Backs a dialog that turns the project's soil layers, bedrock and chosen input motions into a
 * solver keyword text file describing a one-element-wide column of stacked solid elements. The
 * constructor builds the grid columns and one editable parameter row per soil layer, then picks
 * the first motion folder for each direction, which fills the motion file lists. The write command
 * validates those rows, asks for a save path and calls GenerateModelContent under the invariant
 * culture. That method appends keyword blocks in a fixed order: nodes, node and part sets,
 * elements, per-layer materials, initial stress curves, base boundary, optional dampers, motions
 * and control cards. The export type given at construction chooses between the MAT79 material
 * block and the ISoil user-defined block, which also decides the extra columns and validation.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using EngineeringUnits;
using LORRAVIA.CommonCode;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DeepSoilProject
{
    public partial class LSDYNAExportUCVM : DialogViewModelBase, IResizableDialogViewModel
    {
        /// <summary>
        /// Supplies gravity and the pressure unit; gravity turns unit weight into density (unit
        /// weight / gravity) throughout, and also scales the body load and the motion curves.
        /// </summary>
        private readonly IProvideUnits unitProvider;
        /// <summary>
        /// Bedrock data for the base: ElasticHalfSpace chooses dampers plus nodal loads over a
        /// prescribed base motion, and its shear wave velocity and unit weight set the damper
        /// coefficient.
        /// </summary>
        private readonly IBedrockLayer bedrockLayer;
        /// <summary>
        /// Gives the folder list offered for each direction and the loaded motions that GetMotion
        /// matches by full file path.
        /// </summary>
        private readonly IMotionProvider motionProvider;
        /// <summary>
        /// Index 0 is the top layer and the last entry rests on the base at z = 0; node, part and
        /// curve numbering all follow this order, and row i of TableData belongs to layer i.
        /// </summary>
        private readonly IList<ISoilLayer> soilLayers;
        public IList<GridColumnVM> Columns { get; set; }

        #region Data Binding
        /// <summary>
        /// Together with ApplyYDirection this decides the base boundary flags, how many damper
        /// orientations and elements are written, and which motions are exported; with both off, no
        /// motion or control cards are written.
        /// </summary>
        [ObservableProperty]
        private bool applyXDirection;
        [ObservableProperty]
        private bool applyYDirection;
        /// <summary>
        /// Holds file names only, without the folder; the full path is rebuilt from XMotionFolder
        /// at export. It is refilled by UpdateXList whenever XMotionFolder changes.
        /// </summary>
        public ObservableCollection<string> XMotionList { get; set; } = new ObservableCollection<string>();
        [ObservableProperty]
        private string xMotionFolder = string.Empty;
        public ObservableCollection<string> YMotionList { get; set; } = new ObservableCollection<string>();
        [ObservableProperty]
        private string yMotionFolder = string.Empty;

        /// <summary>
        /// Choices offered in the grid's definition column; they decide whether a row's
        /// DefinitionRatio is read as a bulk modulus or as a Poisson's ratio.
        /// </summary>
        public IList<Enum> BulkModulusDefinitions { get; set; } = [
            eBulkModulusDefinition.BulkModulus,
            eBulkModulusDefinition.Poisson
        ];

        /// <summary>
        /// One row per soil layer, in the same order as soilLayers; export and validation read it
        /// by layer index, so both lists must keep the same length.
        /// </summary>
        public ObservableCollection<LSDYNAInputLayer> TableData { get; set; } = [];
        #endregion

        #region Primitives

        static public string BULK_MODULUS = "Bulk modulus";
        static public string POISSON_RATIO = "Poisson's ratio";
        static public string K0 = "K₀";
        static public string DEFINITION = "Bulk modulus definition";
        static public string a0 = "a₀ (PD, 0; PI, 1)";
        static public string a1 = "a₁ (PD: 0; PI: 0)";
        static public string a2 = "a₂ (PD, 1; PI, 0)";
        static public string b = "b (PD, 0.5; PI, 0)";
        /// <summary>
        /// The {0} placeholder is filled with the pressure unit's text when CreateAllColumns builds
        /// the column.
        /// </summary>
        static public string P0 = "P₀ ({0})(-1)";
        static public string NDSR = "ηₙₛᵣ (Sand, 0.51; Clay, 0; Test)";
        static public string A0 = "A₀ (Sand: 0.04; Clay: 0.01; Test:)";
        private static string DYNA_FILTER_STR = "LS-DYNA Keyword File (.k)|*.k";
        /// <summary>
        /// Formatted with the file name as {0} and the full path as {1}, so only the path appears
        /// in the message.
        /// </summary>
        private static string SAVE_TEXT = "File was succesfully created at:\n{1}";
        private static string ERROR_SAVE_TEXT = "Failed to generate model. Details:";
        private static string INVALID_MOTION_TEXT = "The selected {0} is invalid. Please choose another one.";
        /// <summary>
        /// Filled with the field name, the 1-based layer number and one of the reason phrases
        /// below, e.g. Poisson's ratio, layer 2, "is greater than or equal to 0.5".
        /// </summary>
        private static string VALIDATE_INPUT = "The provided value of {0} for layer {1} {2}. Please input another value.";
        private static string LESS_THAN_ZERO = "is lesser than 0";
        private static string GREATER_THAN_HALF = "is greater than or equal to 0.5";
        private static string GREATER_THAN_ONE = "is greater than 1";
        private static string POSSION_GREATER = "results In a Poisson's ratio greater than 0.5";
        private static string POSSION_LESSER = "results in a Poisson's Ratio lesser than 0";

        //Fixed Values
        private double[] STRAINS = new double[] { 0.000001, 0.000002, 0.000004, 0.000007, 0.000014, 0.000027, 0.00005, 0.0001, 0.0002, 0.0004, 0.0007, 0.0014, 0.0027, 0.0052
                        , 0.01, 0.016, 0.022, 0.028, 0.034, 0.04, 0.046, 0.052, 0.058, 0.064, 0.07, 0.076, 0.082, 0.088, 0.094, 0.1 };

        /// <summary>
        /// Fixed at construction; through ExportMAT79 and ExportISoil it chooses the grid columns,
        /// the default rows, the material block and the extra modulus check in validation.
        /// </summary>
        private eDYNAExportType exportType;
        /// <summary>
        /// Each horizon of the column has four corner nodes, so horizon h (0 at the base) uses ids
        /// 4h+1 to 4h+4.
        /// </summary>
        const int NODE_ROWS = 4;
        const int LAYER_NODE_ROWS = 8;
        /// <summary>
        /// Id of the first node of horizon 1, the first horizon above the base; the set-node loop
        /// starts numbering here.
        /// </summary>
        const int INITIAL_NODE_VAL = 5;
        /// <summary>
        /// Used as a plain 0.01 factor in several places: the offset around layer interfaces in the
        /// horizontal stress curve, DMin to the damping value, and StrainPercent to strain.
        /// </summary>
        const double THICKNESS_FACTOR = 0.01;
        /// <summary>
        /// Curve ids for the motion curves, kept apart from curves 1 to 3 and from the per-layer
        /// material curves numbered 100 plus the layer position.
        /// </summary>
        const int MOTIONX_DOF = 1, MOTIONX_LCID = 1001;
        const int MOTIONY_DOF = 2, MOTIONY_LCID = 1002;
        
        #endregion

        #region Computed Properties
        public override string DefaultTitle => "Export to LS-DYNA";
        public bool isResizable => false;
        public double DialogWidth => 1100;
        public double DialogHeight => 500;
        public bool ExportMAT79 => exportType == eDYNAExportType.MAT79;
        public bool ExportISoil => exportType == eDYNAExportType.ISoil;

        #endregion

        /// <summary>
        /// Rows get fixed defaults per export type; the ISoil row carries the extra parameters
        /// shown in the ISoil-only columns.
        /// </summary>
        public LSDYNAExportUCVM(IList<ISoilLayer> soilLayers, IMotionProvider motionProvider, DeepSoilProject.ViewModels.IProvideUnits unitProvider
            , IBedrockLayer bedrockLayer, eDYNAExportType exportType)
        {
            this.soilLayers = soilLayers;
            this.motionProvider = motionProvider;
            this.unitProvider = unitProvider;
            this.bedrockLayer = bedrockLayer;
            this.exportType = exportType;

            Columns = [];
            CreateAllColumns();

            // Setting the folder properties raises the generated change hooks, which scan the
            // folder and fill the motion lists; with no folders, both lists stay empty.
            if (MotionFolders.Any())
            {
                XMotionFolder = MotionFolders.First();
                YMotionFolder = MotionFolders.First();
            }

            // One row per layer in the same order, since export and validation index TableData and
            // soilLayers with one shared index.
            foreach (ISoilLayer layer in soilLayers)
            {
                if (ExportMAT79)        // MAT79
                {
                    TableData.Add(new LSDYNAInputLayer(layer.Name, eBulkModulusDefinition.Poisson, 0.31, 0.46));
                }
                else // I-Soil
                {
                    TableData.Add(new LSDYNAInputLayer(layer.Name, eBulkModulusDefinition.Poisson, 0.31, 0.46, 0, 0, 1, 0.5, -1, 0.51, 0.4));
                }
            }
        }

        #region X/YMotion
        public IList<string> MotionFolders => motionProvider.optionDirectoryProvider.motionDirectoryList;

        public int SelectedXIndex { get; set; }
        public int SelectedYIndex { get; set; }

        //DS-809 ignore filed based and 3 column accel files as an option
        private Regex _motionHeaderPattern = new Regex(@"^\s*\d+\s+\d+\.\d+\s*$", RegexOptions.Compiled);
        /// <summary>
        /// Keeps only the .txt files in the folder whose first line is one integer followed by a
        /// number with a decimal point, e.g. "4000 0.005" passes, while "4000 5" and an empty file
        /// do not. An empty folder path returns before clearing, so the previous list stays.
        /// </summary>
        private void UpdateXList()
        {
            if (string.IsNullOrEmpty(XMotionFolder)) return;

            XMotionList.Clear();
            var files = Directory.GetFiles(XMotionFolder, "*.txt");
            foreach (var file in files)
            {
                // Only the first line is read, because ReadLines is lazy and FirstOrDefault stops
                // after one line.
                var firstLine = File.ReadLines(file).FirstOrDefault();
                if (firstLine != null && _motionHeaderPattern.IsMatch(firstLine))
                {
                    XMotionList.Add(Path.GetFileName(file));
                }
            }

            // The selection resets because the previous index may point past the new list or at a
            // different file.
            SelectedXIndex = 0;
        }

        /// <summary>
        /// Same scan as UpdateXList, applied to the Y folder and list.
        /// </summary>
        private void UpdateYList()
        {
            if (string.IsNullOrEmpty(YMotionFolder)) return;

            YMotionList.Clear();

            var files = Directory.GetFiles(YMotionFolder, "*.txt");
            foreach (var file in files)
            {
                var firstLine = File.ReadLines(file).FirstOrDefault();
                if (firstLine != null && _motionHeaderPattern.IsMatch(firstLine))
                {
                    YMotionList.Add(Path.GetFileName(file));
                }
            }

            //Set the index to 0 since the list has changed.
            SelectedYIndex = 0;
        }

        /// <summary>
        /// Hooks generated for the observable folder fields; they run after the value has changed.
        /// </summary>
        partial void OnXMotionFolderChanged(string value) => UpdateXList();
        partial void OnYMotionFolderChanged(string value) => UpdateYList();
        #endregion



        #region UCVM Data Grid
        /// <summary>
        /// Adds a column unless one with the same field name already exists, so a second call with
        /// that field name keeps the first header and type.
        /// </summary>
        public static void AddColumn(IList<GridColumnVM> Columns, string fieldName, string header, FieldTypes type, string displayformat = "")
        {
            if (!Columns.Any(x => x.FieldName == fieldName))
            {
                GridColumnVM column = new GridColumnVM(fieldName, header);
                column.FieldType = type;
                column.DisplayFormat = displayformat;
                Columns.Add(column);
            }
        }

        /// <summary>
        /// Header texts come from the static labels above; the layer name and the three shared
        /// columns appear for both export types.
        /// </summary>
        public void CreateAllColumns()
        {
            AddColumn(Columns, "Name", "Layer", FieldTypes.String, "");
            AddColumn(Columns, "BulkModulusDefinition", DEFINITION, FieldTypes.Enum, "");
            // Last() is the column just added only because no BulkModulusDefinition column exists
            // yet, which holds for the fresh list the constructor passes.
            Columns.Last().EnumValues = BulkModulusDefinitions;
            AddColumn(Columns, "DefinitionRatio", BULK_MODULUS + " or " + POISSON_RATIO, FieldTypes.Double, "");
            AddColumn(Columns, "K0", K0, FieldTypes.Double, "");

            // The ISoil parameters appear only for that export type; the MAT79 block writes
            // constants for its own p0, b and a0 to a2 fields instead.
            if (ExportISoil)
            {
                AddColumn(Columns, "a0", a0, FieldTypes.Double, "");
                AddColumn(Columns, "a1", a1, FieldTypes.Double, "");
                AddColumn(Columns, "a2", a2, FieldTypes.Double, "");
                AddColumn(Columns, "b", b, FieldTypes.Double, "");
                AddColumn(Columns, "P0", string.Format(P0, unitProvider.pressure.Unit), FieldTypes.Double, "");
                AddColumn(Columns, "Ndsr", NDSR, FieldTypes.Double, "");
                AddColumn(Columns, "A0", A0, FieldTypes.Double, "");
            }
        }
        #endregion

        #region ICommands
        /// <summary>
        /// Runs validation first and stops after its message if a row fails; then asks for a path,
        /// generates every line and writes them joined with CRLF. Any exception from generation or
        /// writing, such as an invalid motion or a material curve error, is reported in one message
        /// box with the exception text.
        /// </summary>
        [RelayCommand]
        private void WriteShearBeamModel()
        {
            // The dialog launcher is obtained through a request message; it shows every message
            // from this command.
            IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;

            // Validation runs under the user's culture, before the invariant culture is set.
            if (!ValidateInputs(dialogLauncher)) return;

            string defaultFilename = "ouput.k";

            try
            {
                if (dialogLauncher.ShowSaveFileDialog(defaultFilename, DYNA_FILTER_STR, out var filePath))
                {
                    if (File.Exists(filePath)) File.Delete(filePath);
                    // The keyword file takes a decimal point, whatever the user's culture.
                    var culture = System.Globalization.CultureInfo.CurrentCulture;
                    System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                    string contents;
                    // Restoring the culture in finally keeps a generation error from leaving the
                    // thread on the invariant culture.
                    try { contents = string.Join("\r\n", GenerateModelContent(dialogLauncher)); }
                    finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
                    File.WriteAllText(filePath, contents);
                    string file = Path.GetFileName(filePath);
                    // The success notice uses the same message box call as the errors, with an
                    // empty title.
                    dialogLauncher.ShowErrorMessageBox(string.Empty, string.Format(SAVE_TEXT, file, filePath));
                }
            }
            catch (Exception e)
            {
                dialogLauncher.ShowErrorMessageBox(string.Empty, ERROR_SAVE_TEXT + "\n" + e.Message);
            }
        }

        /// <summary>
        /// Closes the dialog without writing anything.
        /// </summary>
        [RelayCommand]
        private void Cancel()
        {
            this.Close();
        }

        #endregion

        #region Model Generation
        /// <summary>
        /// Builds the keyword file line by line. Node, set, part and curve ids are derived from the
        /// layer count, so each block relies on the numbering of earlier ones: nodes 1 to
        /// 4(Count+1), node sets 1 (base) to Count+2, and parts 1 to Count, plus Count+1 for the
        /// damper. At least one layer is needed, since several steps read the last layer directly.
        /// </summary>
        private IList<string> GenerateModelContent(IDialogLauncher dialogLauncher)
        {
            List<string> dynaModel = new List<string>();
            DeepSoilPreferences prefs = WeakReferenceMessenger.Default.Send<
                PreferencesRequestMessage<DeepSoilPreferences>>().Response;

            // The header string holds embedded newlines, so it becomes three lines of the file;
            // the date uses the culture active at that moment, which is the invariant one when
            // called from the write command.
            dynaModel.Add("$# LS-DYNA Keyword file created by " + prefs.AppName + " (" + prefs.AppVersion + ")\n$# Created at " + DateTime.Now.ToString() + "\n*KEYWORD");

            //*Node Definitions
            dynaModel.Add("*NODE");
            dynaModel.Add("$#   nid               x               y               z      tc      rc");
            double totalThickness = 0;

            // Loops Count+1 times, once per horizon. Example with thicknesses 2 (top) and 3
            // (bottom): nodes 1-4 get z = 0, nodes 5-8 z = 3, and nodes 9-12 z = 5. The corners
            // are (0,0), (1,0), (1,1) and (0,1), so the column is 1 by 1.
            for (int i = 0; i <= soilLayers.Count; i++)
            {
                dynaModel.Add((i * NODE_ROWS + 1).ToString().PadLeft(8) + "               0               0" + totalThickness.ToString("E").PadLeft(16) + "       0       0");
                dynaModel.Add((i * NODE_ROWS + 2).ToString().PadLeft(8) + "               1               0" + totalThickness.ToString("E").PadLeft(16) + "       0       0");
                dynaModel.Add((i * NODE_ROWS + 3).ToString().PadLeft(8) + "               1               1" + totalThickness.ToString("E").PadLeft(16) + "       0       0");
                dynaModel.Add((i * NODE_ROWS + 4).ToString().PadLeft(8) + "               0               1" + totalThickness.ToString("E").PadLeft(16) + "       0       0");

                // The guard skips the addition on the last pass, which would otherwise index
                // soilLayers at -1.
                if (i < soilLayers.Count) totalThickness += soilLayers[soilLayers.Count - 1 - i].Thickness;
            }

            //*SetNode Definitions
            totalThickness = soilLayers.Last().Thickness;

            // totalThickness restarts at the height of horizon 1, and rowCounter at that horizon's
            // first node.
            var rowCounter = INITIAL_NODE_VAL;

            // One node set per horizon above the base, with set id i+1 and titled with its height,
            // e.g. "Z3" and "Z5" in the two-layer example. rowCounter ends at 4*Count+1, the first
            // node of the top horizon, and the element loop relies on that value.
            for (int i = 1; i <= soilLayers.Count; i++)
            {
                dynaModel.Add("*SET_NODE_LIST_TITLE");
                dynaModel.Add("Z" + totalThickness.ToString());
                dynaModel.Add("$#     sid       da1       da2       da3       da4    solver");
                dynaModel.Add((i + 1).ToString().PadLeft(10) + "     0.000     0.000     0.000     0.000MECH");
                dynaModel.Add("$#    nid1      nid2      nid3      nid4      nid5      nid6      nid7      nid8");
                dynaModel.Add($"{rowCounter.ToString().PadLeft(10)}{(rowCounter + 1).ToString().PadLeft(10)}{(rowCounter + 2).ToString().PadLeft(10)}{(rowCounter + 3).ToString().PadLeft(10)}         0         0         0         0");

                if (i < soilLayers.Count)
                {
                    rowCounter += NODE_ROWS;
                    totalThickness += soilLayers[soilLayers.Count - 1 - i].Thickness;
                }
            }

            dynaModel.Add("*SET_NODE_LIST_TITLE");
            dynaModel.Add("OutputLocations");
            dynaModel.Add("$#     sid       da1       da2       da3       da4    solver");
            // The output set id Count+2 follows the horizon sets 2 to Count+1;
            // DATABASE_HISTORY_NODE_SET at the end refers to it.
            dynaModel.Add((soilLayers.Count + 2).ToString().PadLeft(10) + "     0.000     0.000     0.000     0.000MECH");

            // Lists the first node of every horizon, 1, 5, 9, and so on up to (Count)*4+1, eight
            // ids per card, with zeros padding the card. There are Count+1 horizons.
            var numSetRows = (int)Math.Ceiling((soilLayers.Count + 1) / 8.0);
            // Example with Count = 8: nine horizons need two cards, "1 5 9 ... 29" and then "33"
            // followed by seven zero fields.
            int index = 1;

            for (int i = 1; i <= numSetRows; i++)
            {
                string fullString = string.Empty;

                for (int j = index; j <= index + 7; j++)
                {
                    if (j <= soilLayers.Count + 1)
                        fullString += ((j - 1) * 4 + 1).ToString().PadLeft(10);
                    else
                        fullString += "         0";
                }

                index += 8;

                dynaModel.Add(fullString);
            }


            //*Create material and part definitions for each soil layer
            dynaModel.Add("*SECTION_SOLID");
            dynaModel.Add("$#   secid    elform       aet");
            dynaModel.Add("         1         1         0");

            //We will use one soil layer per element, so therefore i is layer number and pid
            dynaModel.Add("*ELEMENT_SOLID");
            dynaModel.Add("$#   eid     pid      n1      n2      n3      n4      n5      n6      n7      n8");
            // Walks rowCounter down from 4*Count+1 in steps of four, so element i (part i, layer
            // i-1) spans horizons Count-i and Count-i+1. Example with two layers: element 1 uses
            // nodes 5 to 12, the top layer, and element 2 uses nodes 1 to 8, the layer on the
            // base.
            for (int i = 1; i <= soilLayers.Count; i++)
            {
                rowCounter -= 4;
                dynaModel.Add($@"{i.ToString().PadLeft(8)}{i.ToString().PadLeft(8)}{rowCounter.ToString().PadLeft(8)}{(rowCounter + 1).ToString().PadLeft(8)}{(rowCounter + 2).ToString().PadLeft(8)}{(rowCounter + 3).ToString().PadLeft(8)}{(rowCounter + 4).ToString().PadLeft(8)}{(rowCounter + 5).ToString().PadLeft(8)}{(rowCounter + 6).ToString().PadLeft(8)}{(rowCounter + 7).ToString().PadLeft(8)}");
            }

            //Define the material and part for each soil layer
            for (int i = 1; i <= soilLayers.Count; i++)
            {
                // The part, set and material ids all equal i, matching the pid written for element
                // i above.
                dynaModel.AddRange(GenerateSoilLayerOutput(i));
            }

            //*CONSTRAINED_NODE_SET
            dynaModel.Add("*CONSTRAINED_NODE_SET");
            dynaModel.Add("$#    nsid       dof        tf");
            // The dof value 7 and the 1.0000E+20 run together because each fills its own 10-column
            // field. There is one card per horizon set, ids 2 to Count+1, so every horizon above
            // the base is covered.
            dynaModel.Add("         2         71.0000E+20");

            for (int i = 3; i <= soilLayers.Count + 1; i++)
            {
                dynaModel.Add(i.ToString().PadLeft(10) + "         71.0000E+20");
            }

            //*SET_PART_LIST_TITLE
            dynaModel.Add("*SET_PART_LIST_TITLE");
            dynaModel.Add("AllSoil");
            dynaModel.Add("$#     sid       da1       da2       da3       da4    solver");
            // Part set id Count+1 lists parts 1 to Count and is the set INITIAL_STRESS_DEPTH_SET
            // uses; part set ids 1 to Count are the single-part sets written per layer.
            dynaModel.Add((soilLayers.Count + 1).ToString().PadLeft(10) + "     0.000     0.000     0.000     0.000MECH");
            dynaModel.Add("$#    pid1      pid2      pid3      pid4      pid5      pid6      pid7      pid8");
            // Uses the same eight-per-card layout as the output set, e.g. 10 layers give two
            // cards, "1 ... 8" and "9 10" plus six zeros.
            numSetRows = (int)Math.Ceiling(soilLayers.Count / 8.0);
            index = 1;

            for (int i = 1; i <= numSetRows; i++)
            {
                string fullString = string.Empty;
                for (int j = index; j <= index + 7; j++)
                {
                    if (j <= soilLayers.Count)
                        fullString += j.ToString().PadLeft(10);
                    else
                        fullString += "         0";
                }

                index += 8;

                dynaModel.Add(fullString);
            }

            //*Load_Body_Z
            dynaModel.Add("*LOAD_BODY_Z");
            dynaModel.Add("$#    lcid        sf    lciddr        xc        yc        zc       cid");
            // Body load in z through curve 1, scaled by gravity; curve 1 below stays at 1.0 from
            // time 0 to 1.0E+20, so gravity acts at full value throughout.
            dynaModel.Add("         1" + unitProvider.Gravity.ToString("0.0##").PadLeft(10) + "         0     0.000     0.000     0.000         0");

            //*Define_Curve
            dynaModel.Add("*DEFINE_CURVE_TITLE");
            dynaModel.Add("Gravity");
            dynaModel.Add("$#    lcid      sidr       sfa       sfo      offa      offo    dattyp");
            dynaModel.Add("         1         0  1.000000  1.000000     0.000     0.000         0");
            dynaModel.Add("$#                a1                  o1");
            dynaModel.Add("               0.000            1.000000");
            dynaModel.Add("          1.0000E+20            1.000000");

            //*Initial_Stress_Depth_Set
            dynaModel.Add("*INITIAL_STRESS_DEPTH_SET");
            // Applies to part set Count+1, all soil parts, with curve 2 for vertical and curve 3
            // for horizontal stress, both defined next.
            dynaModel.Add((soilLayers.Count + 1).ToString().PadLeft(10) + "       0.0       0.0       0.0         2         3         0");
            dynaModel.Add("*DEFINE_CURVE_TITLE");
            dynaModel.Add("VerticalStress");
            dynaModel.Add("$#    lcid      sidr       sfa       sfo      offa      offo    dattyp");
            dynaModel.Add("         2         0  1.000000  1.000000     0.000     0.000         0");
            dynaModel.Add("$#                a1                  o1");
            // Curve points are height above the base against stress, with compression negative.
            // The first point, at height 0, takes the effective stress at the bottom of the last
            // layer, the one on the base.
            dynaModel.Add("               0.000" + VerticalStressProfile(soilLayers.Count - 1));
            totalThickness = soilLayers[soilLayers.Count - 1].Thickness;

            //Build profile
            for (int i = 1; i < soilLayers.Count; i++)
            {
                // Each pass writes the height of a layer interface and the stress at the bottom of
                // the layer above it; e.g. with 2 over 3, the point at height 3 takes the stress
                // at the bottom of the top layer.
                dynaModel.Add(totalThickness.ToString("0.0############E+000").PadLeft(20) + VerticalStressProfile(soilLayers.Count - i - 1));
                totalThickness += soilLayers[soilLayers.Count - i - 1].Thickness;
            }

            // The top surface ends the curve with zero stress.
            dynaModel.Add(totalThickness.ToString("0.0##E+000").PadLeft(20) + "               0.000");
            dynaModel.Add("*DEFINE_CURVE_TITLE");
            dynaModel.Add("HorizontalStress");
            dynaModel.Add("$#    lcid      sidr       sfa       sfo      offa      offo    dattyp");
            dynaModel.Add("         3         0  1.000000  1.000000     0.000     0.000         0");
            dynaModel.Add("$#                a1                  o1");
            // Horizontal stress is vertical stress times a layer's K0; the base point uses the
            // last layer's own K0.
            dynaModel.Add("               0.000" + HorizontalStressProfile(soilLayers.Count - 1, soilLayers.Count - 1));
            totalThickness = soilLayers[soilLayers.Count - 1].Thickness;

            //Build profile
            for (int i = 1; i < soilLayers.Count; i++)
            {
                // Each interface gets two points, just below and just above it, offset by 1% of
                // the adjoining layer's thickness, so K0 changes over a short ramp. Example: an
                // interface at height 10 with 10 below and 5 above gives points at 9.9 and 10.05,
                // both with the interface stress, times the lower and the upper layer's K0.
                var first = totalThickness - THICKNESS_FACTOR * soilLayers[soilLayers.Count - i].Thickness;
                var second = totalThickness + THICKNESS_FACTOR * soilLayers[soilLayers.Count - i - 1].Thickness;
                dynaModel.Add(first.ToString("0.0############E+000").PadLeft(20) + HorizontalStressProfile(soilLayers.Count - i - 1, soilLayers.Count - i));
                dynaModel.Add(second.ToString("0.0############E+000").PadLeft(20) + HorizontalStressProfile(soilLayers.Count - i - 1, soilLayers.Count - i - 1));
                totalThickness += soilLayers[soilLayers.Count - i - 1].Thickness;
            }

            dynaModel.Add(totalThickness.ToString("0.0##E+000").PadLeft(20) + "               0.000");

            //*Setup for Base Fixity
            dynaModel.Add("*SET_NODE_LIST_TITLE");
            dynaModel.Add("Base");
            dynaModel.Add("$#     sid       da1       da2       da3       da4    solver");
            // Node set 1 is the base horizon, nodes 1 to 4; the base boundary, the prescribed
            // motion and the damper elements all use these nodes.
            dynaModel.Add("         1     0.000     0.000     0.000     0.000MECH");
            dynaModel.Add("$#    nid1      nid2      nid3      nid4      nid5      nid6      nid7      nid8");
            dynaModel.Add("         1         2         3         4         0         0         0         0");

            // The damper part and material share id Count+1, the next id after the soil parts.
            int dampingPartId = soilLayers.Count + 1;
            // The damper end nodes take ids 4(Count+1)+1 to 4(Count+1)+4, just past the last soil
            // node.
            int dampingNodeStart = (soilLayers.Count + 1) *4;

            // Damper coefficient: a quarter of shear wave velocity times density (unit weight /
            // gravity). Example: Vs 760 and density 2.0 give 380. GenerateMotionOutput uses the
            // same value to scale the nodal loads.
            var damperX = 0.25 * bedrockLayer.ShearWaveVelocity * (bedrockLayer.UnitWeight / unitProvider.Gravity);

            if (bedrockLayer.ElasticHalfSpace)
            {
                dynaModel.Add("*SECTION_DISCRETE");
                dynaModel.Add("$#   secid       dro        kd        v0        cl        fd");
                dynaModel.Add("         2         0       0.0       0.0       0.0       0.0");
                dynaModel.Add("       0.0       0.0");
                dynaModel.Add("*PART");
                dynaModel.Add("$#                                                                         title");
                dynaModel.Add("Damper");
                dynaModel.Add("$#     pid     secid       mid     eosid      hgid      grav    adpopt      tmid");
                dynaModel.Add(dampingPartId.ToString().PadLeft(10) + "         2" + dampingPartId.ToString().PadLeft(10) + "         0         0         0         0         0");
                dynaModel.Add("*MAT_DAMPER_VISCOUS");
                dynaModel.Add("$#     mid        dc");
                // Written in the 0.0####E+0 format, e.g. 380 becomes "3.8E+2".
                dynaModel.Add(dampingPartId.ToString().PadLeft(10) + (damperX).ToString("0.0####E+0").PadLeft(10));

                //Build damping nodes
                dynaModel.Add("*NODE");
                dynaModel.Add("$#   nid               x               y               z      tc      rc");
                // The damper end nodes sit at z = -1, below the base, at the four corner positions
                // of the base.
                double nodeThickness = -1;
                dynaModel.Add((dampingNodeStart + 1).ToString().PadLeft(8) + "               0               0" + nodeThickness.ToString().PadLeft(16) + "       7       7");
                dynaModel.Add((dampingNodeStart + 2).ToString().PadLeft(8) + "               1               0" + nodeThickness.ToString().PadLeft(16) + "       7       7");
                dynaModel.Add((dampingNodeStart + 3).ToString().PadLeft(8) + "               1               1" + nodeThickness.ToString().PadLeft(16) + "       7       7");
                dynaModel.Add((dampingNodeStart + 4).ToString().PadLeft(8) + "               0               1" + nodeThickness.ToString().PadLeft(16) + "       7       7");
            }

            dynaModel.Add("*BOUNDARY_SPC_SET_ID");
            dynaModel.Add("$#      id                                                               heading");
            dynaModel.Add("         1BaseFixity");
            dynaModel.Add("$#    nsid       cid      dofx      dofy      dofz     dofrx     dofry     dofrz");
            // Base fixity: each written card holds z; a horizontal direction stays free only when
            // its motion is applied, so X alone also sets the y flag, and Y alone also sets the x
            // flag.
            if (ApplyXDirection && ApplyYDirection)
            {
                dynaModel.Add("         1         0         0         0         1         0         0         0");
            }
            else if (ApplyXDirection)
            {
                dynaModel.Add("         1         0         0         1         1         0         0         0");
            }
            else if (ApplyYDirection)
            {
                dynaModel.Add("         1         0         1         0         1         0         0         0");
            }

            // Dampers join base node i (1 to 4) to damper node 4(Count+1)+i. With both directions
            // each corner gets two elements, on orientation 1 (x) and 2 (y), with ids Count+1 to
            // Count+8. With one direction each corner gets one element on orientation 1, with ids
            // Count+1, Count+3, Count+5 and Count+7.
            if (bedrockLayer.ElasticHalfSpace)
            {
                if (ApplyXDirection && ApplyYDirection)
                {
                    dynaModel.Add("*DEFINE_SD_ORIENTATION");
                    dynaModel.Add("$#     vid       iop        xt        yt        zt      nid1      nid2");
                    dynaModel.Add("         1         0       1.0       0.0       0.0         0         0");
                    dynaModel.Add("*DEFINE_SD_ORIENTATION");
                    dynaModel.Add("$#     vid       iop        xt        yt        zt      nid1      nid2");
                    dynaModel.Add("         2         0       0.0       1.0       0.0         0         0");
                    dynaModel.Add("*ELEMENT_DISCRETE");
                    dynaModel.Add("$#   eid     pid      n1      n2     vid               s      pf          offset");
                    for (int i = 1; i < 5; i++)
                    {
                        int dampingElementStart = dampingPartId + ((i - 1) * 2);
                        int dampingElementEnd = dampingElementStart + 1;
                        int nodeID = dampingNodeStart + i;
                        dynaModel.Add($"{dampingElementStart.ToString().PadLeft(8)}{dampingPartId.ToString().PadLeft(8)}{i.ToString().PadLeft(8)}{nodeID.ToString().PadLeft(8)}       1             1.0       0             0.0");
                        dynaModel.Add($"{dampingElementEnd.ToString().PadLeft(8)}{dampingPartId.ToString().PadLeft(8)}{i.ToString().PadLeft(8)}{nodeID.ToString().PadLeft(8)}       2             1.0       0             0.0");
                    }
                }
                else if (ApplyXDirection)
                {
                    dynaModel.Add("*DEFINE_SD_ORIENTATION");
                    dynaModel.Add("$#     vid       iop        xt        yt        zt      nid1      nid2");
                    dynaModel.Add("         1         0       1.0       0.0       0.0         0         0");
                    dynaModel.Add("*ELEMENT_DISCRETE");
                    dynaModel.Add("$#   eid     pid      n1      n2     vid               s      pf          offset");
                    for (int i = 1; i < 5; i++)
                    {
                        int dampingElementStart = dampingPartId + ((i - 1) * 2);
                        int nodeID = dampingNodeStart + i;
                        dynaModel.Add($"{dampingElementStart.ToString().PadLeft(8)}{dampingPartId.ToString().PadLeft(8)}{i.ToString().PadLeft(8)}{nodeID.ToString().PadLeft(8)}       1             1.0       0             0.0");
                    }
                }
                else if (ApplyYDirection)
                {
                    dynaModel.Add("*DEFINE_SD_ORIENTATION");
                    dynaModel.Add("$#     vid       iop        xt        yt        zt      nid1      nid2");
                    dynaModel.Add("         1         0       0.0       1.0       0.0         0         0");
                    dynaModel.Add("*ELEMENT_DISCRETE");
                    dynaModel.Add("$#   eid     pid      n1      n2     vid               s      pf          offset");
                    for (int i = 1; i < 5; i++)
                    {
                        int dampingElementStart = dampingPartId + ((i - 1) * 2);
                        int nodeID = dampingNodeStart + i;
                        dynaModel.Add($"{dampingElementStart.ToString().PadLeft(8)}{dampingPartId.ToString().PadLeft(8)}{i.ToString().PadLeft(8)}{nodeID.ToString().PadLeft(8)}       1             1.0       0             0.0");
                    }
                }
            }

            // timeStep and endTime start at -1, meaning unset; each GenerateMotionOutput call
            // keeps the smaller time step and the longer duration, and the control cards use the
            // result.
            if (ApplyXDirection || ApplyYDirection)
            {
                double timeStep = -1;
                double endTime = -1;

                if (ApplyXDirection)
                {
                    // An empty motion list or an index past its end throws here, and a file name
                    // not found among the loaded motions yields null; both end in the write
                    // command's error message.
                    var xMotion = GetMotion(Path.Combine(XMotionFolder, XMotionList[SelectedXIndex]));

                    if (xMotion != null)
                    {
                        dynaModel.AddRange(GenerateMotionOutput(xMotion, XMotionList[SelectedXIndex], "X", MOTIONX_DOF, MOTIONX_LCID, ref timeStep, ref endTime));
                    }
                    else
                    {
                        // An invalid motion fails the export, which the caller reports without
                        // writing the file.
                        throw new Exception(string.Format(INVALID_MOTION_TEXT, "X-Motion"));
                    }
                }
                if (ApplyYDirection)
                {
                    var yMotion = GetMotion(Path.Combine(YMotionFolder, YMotionList[SelectedYIndex]));

                    if (yMotion != null)
                    {
                        dynaModel.AddRange(GenerateMotionOutput(yMotion, YMotionList[SelectedYIndex], "Y", MOTIONY_DOF, MOTIONY_LCID, ref timeStep, ref endTime));
                    }
                    else
                    {
                        throw new Exception(string.Format(INVALID_MOTION_TEXT, "Y-Motion"));
                    }
                }

                // Control and output cards are written only when some motion is applied.
                dynaModel.AddRange(GenerateMotionAdditionalInfo(soilLayers.Count, timeStep, endTime));
            }

            // Terminate the model
            dynaModel.Add("*END");

            return dynaModel;
        }

        /// <summary>
        /// Writes the part, the single-part set, the frequency-range damping and the material for
        /// the layer at 1-based position layerPosition, reading soilLayers and TableData at
        /// layerPosition-1. The part, set and material ids, and the MAT79 curve id 100+position,
        /// all come from the position.
        /// </summary>
        private IList<string> GenerateSoilLayerOutput(int layerPosition)
        {
            List<string> layer = new List<string>();
            layer.Add("*PART");
            layer.Add("$# title");
            layer.Add("Layer" + layerPosition.ToString());
            layer.Add("$#     pid     secid       mid     eosid      hgid      grav    adpopt      tmid");
            layer.Add(layerPosition.ToString().PadLeft(10) + "         1" + layerPosition.ToString().PadLeft(10) + "         0         0         0         0         0");
            layer.Add("*SET_PART_LIST_TITLE");
            layer.Add("Layer" + layerPosition.ToString());
            layer.Add("$#     sid       da1       da2       da3       da4    solver");
            layer.Add(layerPosition.ToString().PadLeft(10) + "     0.000     0.000     0.000     0.000MECH");
            layer.Add("$#    pid1      pid2      pid3      pid4      pid5      pid6      pid7      pid8");
            layer.Add(layerPosition.ToString().PadLeft(10) + "         0         0         0         0         0         0         0");
            layer.Add("*DAMPING_FREQUENCY_RANGE");
            layer.Add("$#   cdamp      flow     fhigh      psid");
            // DMin times 0.01, e.g. DMin 2 is written as "2.0E-2", with the frequency range fixed
            // at 0.1 to 30 and the layer's own part set.
            var fmax = THICKNESS_FACTOR * soilLayers[layerPosition - 1].DMin;
            layer.Add(fmax.ToString("0.0###E+0").PadLeft(10) + "  0.100000 30.000000" + layerPosition.ToString().PadLeft(10));

            if (ExportMAT79)
            {
                layer.Add("*MAT_HYSTERETIC_SOIL_TITLE");
                layer.Add("Layer" + layerPosition.ToString());
                layer.Add("$#     mid        ro        k0        p0         b        a0        a1        a2");
                // The fields after the bulk modulus are constants for this material: p0 -1, b 0,
                // a0 1, a1 0 and a2 0, per the header.
                layer.Add(layerPosition.ToString().PadLeft(10) + Density(layerPosition - 1) + BulkModulus(layerPosition - 1) + " -1.000000     0.000  1.000000     0.000     0.000");
                layer.Add("$#      df        rp      lcid      sflc");
                // The reference pressure is the mean effective stress at the layer's middle; the
                // curve id points to the DEFINE_CURVE_TITLE written just below.
                layer.Add("     0.000" + ConfiningStress(layerPosition - 1) + (100 + layerPosition).ToString().PadLeft(10) + "  1.000000");
                layer.Add("$#    gam1      gam2      gam3      gam4      gam5");
                layer.Add("     0.000     0.000     0.000     0.000     0.000");
                layer.Add("$#    tau1      tau2      tau3      tau4      tau5");
                layer.Add("     0.000     0.000     0.000     0.000     0.000");
                layer.Add("*DEFINE_CURVE_TITLE");
                layer.Add($"Layer{layerPosition}");
                layer.Add("$#    lcid      sidr       sfa       sfo      offa      offo    dattyp");
                layer.Add((100 + layerPosition).ToString().PadLeft(10) + "         0  0.866000  0.866000     0.000     0.000         0");
                layer.Add("$#                a1                  o1");

                // Writes ten points, or fewer for a short GQ_H curve, each as a 20-column strain
                // field and a 20-column strength field.
                foreach (var pair in BuildMaterialCurve(layerPosition - 1))
                {
                    layer.Add(pair.Item1 + pair.Item2);
                }
            }
            else
            {
                // Count tracks the field position on the current 8-field card; it starts at 5
                // because b, P1, P2 and P3 already fill fields 1 to 4 of that card.
                int Count = 5;
                string[] s = Stresspoints(layerPosition - 1, STRAINS);
                layer.Add("*MAT_USER_DEFINED_MATERIAL_MODELS");
                // These are free-format comma-separated cards; the integer fields are written as
                // constants.
                layer.Add($"{layerPosition},{DensityforIsoil(layerPosition - 1)},43,48,300,0,4,5");
                layer.Add("1,0,0,0,0,28");
                // The 30 matches the number of STRAINS and stress points that follow; the shear
                // modulus field is entry 0 of ShearModulusforIsoil, the secant modulus at the
                // smallest strain.
                layer.Add($"{ConfiningStressforIsoil(layerPosition - 1)},{TableData[layerPosition - 1].P0},30,{BulkModulusforIsoil(layerPosition - 1)},{ShearModulusforIsoil(layerPosition - 1)[0].ToString("0.0##E+000").PadLeft(10)},{TableData[layerPosition - 1].a0},{TableData[layerPosition - 1].a1},{TableData[layerPosition - 1].a2}");
                string finalstring = string.Empty;
                finalstring += $"{TableData[layerPosition - 1].b.ToString("0.########")},{soilLayers[layerPosition - 1].P1.ToString("0.###")},{soilLayers[layerPosition - 1].P2.ToString("0.###")},{soilLayers[layerPosition - 1].P3.ToString("0.###")},";
                // 4 leading values, 30 stresses and 30 strains make 64 fields, exactly eight full
                // cards, so the last value ends in a newline, which the TrimEnd below removes.
                for (int i = 0; i <= s.Length - 1; i++)
                {
                    finalstring += s[i];
                    finalstring += Count == 8 ? "\n" : ",";
                    Count = Count == 8 ? 1 : Count + 1;
                }

                // Strains use the default ToString under the culture active at generation, e.g.
                // "1E-06" for the first entry.
                for (int i = 0; i <= STRAINS.Length - 1; i++)
                {
                    finalstring += STRAINS[i].ToString();
                    finalstring += Count == 8 ? "\n" : ",";
                    Count = Count == 8 ? 1 : Count + 1;
                }

                finalstring = finalstring.TrimEnd(new[] { '\r', '\n' });

                layer.Add(finalstring);
                layer.Add($"{TableData[layerPosition - 1].Ndsr},1,{TableData[layerPosition - 1].A0},0");
            }
            return layer;
        }

        /// <summary>
        /// Writes the load or prescribed motion and its curve for one direction, and widens the
        /// shared timestep and endtime so the smallest step and the longest duration win. Example:
        /// X at 0.01 s with 2000 samples (20 s), then Y at 0.005 s with 3000 samples (15 s), leaves
        /// 0.005 and 20.
        /// </summary>
        private IList<string> GenerateMotionOutput(IMotion motion, string motionLabel, string directionLabel, int dof, int lcid, ref double timestep, ref double endtime)
        {
            List<string> motionList = new List<string>();

            if (timestep < 0 || motion.timeStep < timestep)
            {
                timestep = motion.timeStep;
            }

            // Duration is time step times sample count, so it reaches one step past the last
            // sample's time.
            var duration = motion.timeStep * motion.accelerationData.Count;
            if (endtime < 0 || duration > endtime)
            {
                endtime = duration;
            }

            // With an elastic half-space, the motion enters as nodal loads on base nodes 1 to 4,
            // scaled by the damper coefficient and driven by a velocity curve; otherwise the base
            // node set gets a prescribed motion driven by the acceleration curve.
            if (bedrockLayer.ElasticHalfSpace)
            {
                var dpamperX = 0.25 * bedrockLayer.ShearWaveVelocity * (bedrockLayer.UnitWeight / unitProvider.Gravity);
                motionList.Add("*LOAD_NODE_POINT");
                motionList.Add("$#     nid       dof      lcid        sf       cid        m1        m2        m3");

                // The dof written here comes from directionLabel, 1 for X and 2 for Y, not from
                // the dof argument.
                for (int i = 1; i < 5; i++)
                {
                    if (directionLabel == "X")
                    {
                        int dof2 = 1;
                        motionList.Add($"{i.ToString().PadLeft(10)}{dof2.ToString().PadLeft(10)}{lcid.ToString().PadLeft(10)}{dpamperX.ToString("0.0####E+0").PadLeft(10)}         0         0         0         0");
                    }
                    if (directionLabel == "Y")
                    {
                        int dof2 = 2;
                        motionList.Add($"{i.ToString().PadLeft(10)}{dof2.ToString().PadLeft(10)}{lcid.ToString().PadLeft(10)}{dpamperX.ToString("0.0####E+0").PadLeft(10)}         0         0         0         0");
                    }
                }

                motionList.Add("*DEFINE_CURVE_TITLE");
                motionList.Add("Motion" + directionLabel + " - " + motionLabel);
                motionList.Add("$#    lcid      sidr       sfa       sfo      offa      offo    dattyp");
                // The lcid follows six spaces, which fills ten columns for four-digit ids such as
                // 1001 and 1002.
                motionList.Add($"      {lcid}         0  1.000000{"1".PadLeft(10)}     0.000     0.000         0");
                motionList.Add("$#                a1                  o1");

                //Integrate acceleration to get velocity on a timestep n*motion.timestep
                var time = 0.0;
                var timestep2 = motion.timeStep;
                var velocity = 0.0;
                var accelprev = motion.accelerationData.Count > 0 ? motion.accelerationData[0] * unitProvider.Gravity : 0;
                // Trapezoid integration of acceleration times gravity. Example: samples 0.1 and
                // 0.2 with gravity 9.81 and step 0.01 give 0.5*(0.981+1.962)*0.01 = 0.014715 at t
                // = 0.01; the point at t = 0 is 0.
                for (int i = 0; i < motion.accelerationData.Count; i++)
                {
                    var time2 = i * timestep2;
                    var accel2 = motion.accelerationData[i] * unitProvider.Gravity;

                    if (i == 0)
                    {
                        motionList.Add(time2.ToString("E").PadLeft(20) + velocity.ToString("E").PadLeft(20));
                    }
                    else
                    {
                        velocity += 0.5 * (accelprev + accel2) * timestep2;
                        motionList.Add(time2.ToString("E").PadLeft(20) + velocity.ToString("E").PadLeft(20));
                    }
                    accelprev = accel2;
                }
            }
            else
            {
                // Node set 1, the base, follows the curve in the given dof until the death time
                // 1.0E28.
                motionList.Add("*BOUNDARY_PRESCRIBED_MOTION_SET");
                motionList.Add("$#    nsid       dof       vad      lcid        sf       vid     death     birth");
                var termination = "01.00000E28";
                motionList.Add($"         1         {dof}         1      {lcid}  1.000000         {termination}       0.0");
                motionList.Add("*DEFINE_CURVE_TITLE");
                motionList.Add("Motion" + directionLabel + " - " + motionLabel);
                motionList.Add("$#    lcid      sidr       sfa       sfo      offa      offo    dattyp");
                // The acceleration samples are written unscaled; the curve's ordinate scale factor
                // is gravity, so the solver multiplies them.
                motionList.Add($"      {lcid}         0  1.000000{unitProvider.Gravity.ToString().PadLeft(10)}     0.000     0.000         0");
                motionList.Add("$#                a1                  o1");

                for (int i = 0; i < motion.accelerationData.Count; i++)
                {
                    motionList.Add((i * motion.timeStep).ToString("E").PadLeft(20) + (motion.accelerationData[i]).ToString("E").PadLeft(20));
                }
            }

            return motionList;
        }

        /// <summary>
        /// Fixed control cards plus computed fields: the termination time is endtime, and the
        /// output interval of NODOUT, D3PLOT and D3THDT is timestep. The history node set is
        /// Count+2, the OutputLocations set.
        /// </summary>
        private IList<string> GenerateMotionAdditionalInfo(int layerCount, double timestep, double endtime)
        {
            return new List<string> {
                            /*-------------------------
            *CONTROL_HOURGLASS keyword inputs
            ------------------------*/
                "*CONTROL_HOURGLASS",
                "$#     ihq        qh",
                "         5  0.100000",
            /*-------------------------
            *CONTROL_TERMINATION keyword inputs
            ------------------------*/
                "*CONTROL_TERMINATION",
                "$#  endtim    endcyc     dtmin    endeng    endmas",
                endtime.ToString("0.0####E+0").PadLeft(10) + "         0     0.000     0.000     0.000",
            /*-------------------------
            *CONTROL_TIMESTEP keyword inputs
            ------------------------*/
                "*CONTROL_TIMESTEP",
                "$#  dtinit    tssfac      isdo    tslimt     dt2ms      lctm     erode     ms1st",
                "     0.000  0.900000         0     0.000     0.000         0         0         0",
                "$#  dt2msf   dt2mslc     imscl    unused    unused     rmscl",
                "     0.000         0         0                         0.000",
            /*-------------------------
            *DB_NODOUT keyword inputs
            ------------------------*/
                "*DATABASE_NODOUT",
                "$#      dt    binary      lcur     ioopt   option1   option2",
                timestep.ToString("0.0####E+0").PadLeft(10) + "         1         0         1     0.000         0",
            /*-------------------------
            *DATABASE_BINARY_D3PLOT keyword inputs
            ------------------------*/
                "*DATABASE_BINARY_D3PLOT",
                "$#      dt      lcdt      beam     npltc    psetid",
                timestep.ToString("0.0####E+0").PadLeft(10) + "         0         0         0         0",
                "$#   ioopt",
                "         0",
            /*-------------------------
             *DATABASE_BINARY_D3THDT keyword inputs
             ------------------------*/
                "*DATABASE_BINARY_D3THDT",
                  "$#      dt      lcdt      beam     npltc    psetid",
                timestep.ToString("0.0####E+0").PadLeft(10) + "         0         0         0         0",
            /*-------------------------
             *DATABASE_EXTENT_BINARY keyword inputs
             ------------------------*/
                   "*DATABASE_EXTENT_BINARY",
                    "$#   neiph     neips    maxint    strflg    sigflg    epsflg    rltflg    engflg",
                    "         0         0         3         1         1         2         1         2",
                    "$#  cmpflg    ieverp    beamip     dcomp      shge     stssz    n3thdt   ialemat",
                    "         0         0         0         1         1         1         2         1",
                    "$# nintsld   pkp_sen      sclp     hydro     msscl     therm    intout    nodout",
                    "         1         0  1.000000         0         0         0STRESS    STRESS",
                 /*-------------------------
                 *DATABASE_EXTENT_BINARY keyword inputs
                 ------------------------*/
                    "$#    dtdt    resplt",
                    "         0         0",
                 /*-------------------------
                 *DATABASE_HISTORY_NODE_SET keyword inputs
                 ------------------------*/
                    "*DATABASE_HISTORY_NODE_SET",
                    "$#     id1       id2       id3       id4       id5       id6       id7       id8",
                    (layerCount + 2).ToString().PadLeft(10) + "         0         0         0         0         0         0         0"

            };
        }


        #endregion

        #region Etc

        /// <summary>
        /// Checks each TableData row in order and stops at the first failure, showing one message
        /// with the field name and 1-based layer number and returning false. For ISoil it then
        /// requires each layer's modulus list to fall strictly and stay positive.
        /// </summary>
        private bool ValidateInputs(IDialogLauncher dialogLaucher)
        {
            for (int i = 0; i < this.TableData.Count; i++)
            {
                if (this.TableData[i].BulkModulusDefinition == eBulkModulusDefinition.BulkModulus)
                {
                    if (this.TableData[i].DefinitionRatio < 0)
                    {
                        dialogLaucher.ShowErrorMessageBox(string.Empty, string.Format(VALIDATE_INPUT, BULK_MODULUS, i + 1, LESS_THAN_ZERO));
                        return false;
                    }

                    var shearmodulus = SoilLayerHelpers.CalculateShearModulus(soilLayers[i].ShearWaveVelocity, soilLayers[i].UnitWeight, unitProvider.Gravity);
                    // Poisson's ratio from bulk and shear modulus, (3K - 2G) / (2(3K + G)).
                    // Example: K 200 and G 100 give 400 / 1400, about 0.29, which passes; any K
                    // below 2G/3 gives a negative ratio and fails.
                    var VMRatio = (3 * this.TableData[i].DefinitionRatio - 2 * shearmodulus) / (2 * (3 * this.TableData[i].DefinitionRatio + shearmodulus));

                    if (VMRatio > 0.5)
                    {
                        dialogLaucher.ShowErrorMessageBox(string.Empty, string.Format(VALIDATE_INPUT, BULK_MODULUS, i + 1, POSSION_GREATER));
                        return false;
                    }
                    else if (VMRatio < 0)
                    {
                        dialogLaucher.ShowErrorMessageBox(string.Empty, string.Format(VALIDATE_INPUT, BULK_MODULUS, i + 1, POSSION_LESSER));
                        return false;
                    }
                }
                else
                {
                    // A ratio of 0.5 would make the bulk modulus infinite.
                    if (this.TableData[i].DefinitionRatio >= 0.5)
                    {
                        dialogLaucher.ShowErrorMessageBox(string.Empty, string.Format(VALIDATE_INPUT, POISSON_RATIO, i + 1, GREATER_THAN_HALF));
                        return false;
                    }

                    if (this.TableData[i].DefinitionRatio < 0)
                    {
                        dialogLaucher.ShowErrorMessageBox(string.Empty, string.Format(VALIDATE_INPUT, POISSON_RATIO, i + 1, LESS_THAN_ZERO));
                        return false;
                    }
                }

                // K0 must lie between 0 and 1 inclusive for either definition.
                if (this.TableData[i].K0 > 1)
                {
                    dialogLaucher.ShowErrorMessageBox(string.Empty, string.Format(VALIDATE_INPUT, K0, i + 1, GREATER_THAN_ONE));
                    return false;
                }

                if (this.TableData[i].K0 < 0)
                {
                    dialogLaucher.ShowErrorMessageBox(string.Empty, string.Format(VALIDATE_INPUT, K0, i + 1, LESS_THAN_ZERO));
                    return false;
                }
            }

            // Runs only after every row has passed, and only for ISoil; the message lists the
            // failing strain index and the two moduli compared.
            for (int j = 0; j < soilLayers.Count; j++)
            {
                if (ExportISoil)
                {
                    //check if G[i] is >= G[i+1]
                    var check = checkGtan(j);
                    if (!check.Item1)
                    {
                        dialogLaucher.ShowErrorMessageBox(string.Empty, $"Layer: {j + 1}    Strain i: {check.Item2}    G[i] {ShearModulusforIsoil(j)[check.Item2]}     G[i+1] {ShearModulusforIsoil(j)[check.Item2 + 1]}" + "\n" + "I-soil/LS-DYNA file generation failed!");
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the stress at each given strain as text, in an array sized for the 30 entries of
        /// STRAINS, the only array passed in. The small-strain modulus Go is density times Vs², and
        /// the reference strain is shear strength over Go.
        /// </summary>
        string[] Stresspoints(int layerIndex, double[] strains)
        {
            var result = new string[30];
            var layer = soilLayers[layerIndex];
            var Dmin = layer.DMin;
            var gammaratio = (layer.UnitWeight / unitProvider.Gravity);
            var vs = Math.Pow(layer.ShearWaveVelocity, 2);
            var Go = (gammaratio) * vs;
            // Example: unit weight 19, gravity 9.81 and Vs 200 give Go of about 77470; a shear
            // strength of 50 then gives a reference strain of about 6.45e-4.
            var RefStrain = layer.ShearStrength / Go;

            for (int i = 0; i < strains.Length; i++)
            {
                var normstrain = strains[i] / RefStrain;
                var dterm = layer.Theta2 * layer.Theta4 * Math.Pow(normstrain, layer.Theta5);
                var ddterm = Math.Pow(layer.Theta3, layer.Theta5) + Math.Pow(normstrain, layer.Theta5);
                // The value named DampingRatio is Theta1 plus a term that tends to Theta2*Theta4
                // at large normalized strain when Theta5 is positive; it is capped at 1 just
                // below.
                var DampingRatio = layer.Theta1 + dterm / ddterm;

                if (DampingRatio > 1.0)
                {
                    DampingRatio = 1;
                }

                var term3 = Math.Sqrt(Math.Pow((1 + strains[i] / RefStrain), 2) - 4 * DampingRatio * ((strains[i] / RefStrain)));
                // With that value θ and normalized strain x, stress is strength/(2θ) · (1 + x -
                // √((1+x)² - 4θx)). Example: θ = 1 and x = 0.5 give strength · 0.5 · (1.5 - 0.5),
                // half the strength; at small x it tends to Go times strain.
                var g = layer.ShearStrength * (1 / (2 * DampingRatio)) * (1 + strains[i] / RefStrain - term3);
                // The value keeps as many digits as fit its 10-column field: fixed point with up
                // to 8 decimals, or E notation below 0.001, where that keeps more. It is parsed
                // back by the modulus code, so rounding can still make nearby tangent moduli equal
                // and so fail checkGtan.
                result[i] = g < 0.001 ? g.ToString("0.00000E+0") : g.ToString("F" + Math.Clamp(8 - (int)Math.Floor(Math.Log10(g)), 0, 8));
            }

            return result;
        }

        /// <summary>
        /// Compares each consecutive pair of the 30 moduli and returns false with the lower index
        /// at the first pair that does not fall strictly or whose later value is not positive;
        /// otherwise it returns true with 0.
        /// </summary>
        private Tuple<bool, int> checkGtan(int layerIndex)
        {
            for (int i = 0; i <= 28; i++)
            {
                var G2 = ShearModulusforIsoil(layerIndex)[i + 1];
                var G1 = ShearModulusforIsoil(layerIndex)[i];
                if (G1 <= G2 || G2 <= 0)
                {
                    return new Tuple<bool, int>(false, i);
                }
            }
            return new Tuple<bool, int>(true, 0);
        }

        /// <summary>
        /// Matches the full path against the provider's loaded motions; returns null when none has
        /// that exact FileName.
        /// </summary>
        private IMotion GetMotion(string filePath)
        {
            return motionProvider.motionList.FirstOrDefault(x => x.FileName == filePath);
        }
        #endregion

        #region models per UCVMs

        /// <summary>
        /// Density is unit weight over gravity, e.g. 19 / 9.81 is written as "1.937E+000".
        /// </summary>
        string Density(int layerIndex)
             => (soilLayers[layerIndex].UnitWeight / unitProvider.Gravity).ToString("0.###E+000").PadLeft(10);

        private string DensityforIsoil(int layerIndex)
            => (soilLayers[layerIndex].UnitWeight / unitProvider.Gravity).ToString("0.###");

        /// <summary>
        /// Uses the entered value directly, or converts Poisson's ratio with K = 2G(1+ν)/(3(1-2ν)),
        /// taking G from the layer's Vs and unit weight. Example: G 100 and ν 0.25 give 250/1.5 =
        /// 166.7, written as "1.667E+002". Validation keeps ν below 0.5, where the divisor would be
        /// zero.
        /// </summary>
        private string BulkModulus(int layerIndex)
        {
            if (this.TableData[layerIndex].BulkModulusDefinition == eBulkModulusDefinition.BulkModulus)
            {
                return this.TableData[layerIndex].DefinitionRatio.ToString("0.0##E+000").PadLeft(10);
            }
            else
            {
                var shearModulus = SoilLayerHelpers.CalculateShearModulus(soilLayers[layerIndex].ShearWaveVelocity, soilLayers[layerIndex].UnitWeight, unitProvider.Gravity);
                return (2 * shearModulus * (1 + this.TableData[layerIndex].DefinitionRatio) / (3 * (1 - 2 * this.TableData[layerIndex].DefinitionRatio)))
                    .ToString("0.0##E+000").PadLeft(10);
            }
        }

        /// <summary>
        /// Same conversion as BulkModulus, but G is the secant modulus at the first strain, that is
        /// stress over strain parsed back from Stresspoints.
        /// </summary>
        private string BulkModulusforIsoil(int layerIndex)
        {
            double[] Gamma = STRAINS;
            string[] stress = Stresspoints(layerIndex, Gamma);
            if (this.TableData[layerIndex].BulkModulusDefinition == eBulkModulusDefinition.BulkModulus)
            {
                return this.TableData[layerIndex].DefinitionRatio.ToString("0.0##E+000").PadLeft(10);
            }
            else
            {
                var G0 = double.Parse(stress[0]) / Gamma[0];
                return (2 * G0 * (1 + this.TableData[layerIndex].DefinitionRatio) / (3 * (1 - 2 * this.TableData[layerIndex].DefinitionRatio)))
                    .ToString("0.0##E+000").PadLeft(10);
            }
        }

        private string ShearModulus(int layerIndex)
            => SoilLayerHelpers.CalculateShearModulus(soilLayers[layerIndex].ShearWaveVelocity, soilLayers[layerIndex].UnitWeight, unitProvider.Gravity).ToString("0.0##E+000").PadLeft(10);

        /// <summary>
        /// Index 0 is the secant modulus at the first strain; each later entry is the slope between
        /// consecutive points. Example: stresses 0.05 and 0.09 at strains 1e-6 and 2e-6 give 50000,
        /// then 40000. ToString and Parse share the current culture, so the text round-trips during
        /// both validation and export.
        /// </summary>
        private double[] ShearModulusforIsoil(int layerIndex)
        {
            double[] Gamma = STRAINS;
            string[] stress = Stresspoints(layerIndex, Gamma);
            var shearModulus = new double[30];
            shearModulus[0] = double.Parse(stress[0]) / Gamma[0];
            for (int i = 1; i <= 29; i++)
            {
                var prev = double.Parse(stress[i]);
                var prevstress = double.Parse(stress[i - 1]);
                shearModulus[i] = (prev - prevstress) / (Gamma[i] - Gamma[i - 1]);
            }
            return shearModulus;
        }

        /// <summary>
        /// Mean effective stress at the layer's middle, (σv + 2·K0·σv)/3. Example: σv 100 and K0
        /// 0.5 give 200/3, about 66.7.
        /// </summary>
        private string ConfiningStress(int layerIndex)
        {
            var effStress = SoilLayerHelpers.CalculateEffectiveStress(soilLayers, layerIndex, eEffectiveStressLocation.Middle, unitProvider);
            var confStress = (effStress + 2 * (effStress * TableData[layerIndex].K0)) / 3;

            return confStress.ToString("0.0##E+000").PadLeft(10);
        }

        /// <summary>
        /// Same value as ConfiningStress, written plainly with up to five decimals for the
        /// comma-separated card.
        /// </summary>
        private string ConfiningStressforIsoil(int layerIndex)
        {
            var effStress = SoilLayerHelpers.CalculateEffectiveStress(soilLayers, layerIndex, eEffectiveStressLocation.Middle, unitProvider);
            var confStress = (effStress + 2 * (effStress * TableData[layerIndex].K0)) / 3;

            return confStress.ToString("0.#####");
        }

        /// <summary>
        /// Negated so that compression is negative in the stress curves; measured at the bottom of
        /// the layer.
        /// </summary>
        string VerticalStressProfile(int layerIndex)
            => ((-SoilLayerHelpers.CalculateEffectiveStress(soilLayers, layerIndex, eEffectiveStressLocation.Bottom, unitProvider)))
                .ToString("0.0############E+000").PadLeft(20);

        /// <summary>
        /// Takes depth from one layer and K0 from another, so an interface point can carry the
        /// stress of the layer above with either neighbour's K0.
        /// </summary>
        private string HorizontalStressProfile(int depthLayerIndex, int k0LayerIndex) =>
           ((-SoilLayerHelpers.CalculateEffectiveStress(soilLayers, depthLayerIndex, eEffectiveStressLocation.Bottom, unitProvider)) * this.TableData[k0LayerIndex].K0)
                .ToString("0.0############E+000").PadLeft(20);

        /// <summary>
        /// Builds the material curve's strain-strength pairs from the generated points; a non-empty
        /// error text throws, which the write command reports. StrainPercent is scaled by 0.01,
        /// e.g. 0.1 becomes "1.000000E-003".
        /// </summary>
        private List<Tuple<string, string>> BuildMaterialCurve(int layerIndex)
        {
            List<SoilLayerHelpers.SoilDynamicPoint> modulusCurve = SoilLayerHelpers.GenerateAllPoints(soilLayers, layerIndex, unitProvider, out string error);
            if (!string.IsNullOrWhiteSpace(error)) throw new Exception(error);
            if (modulusCurve == null) return new List<Tuple<string, string>>();
            // For models other than GQ_H, ten fixed indices between 0 and 12 are taken, so the
            // point list needs at least 13 entries; for GQ_H, up to the first ten points are
            // taken.
            if (soilLayers[layerIndex].soilModel != DeepSoilFile.eSoilModel.GQ_H)
            {
                var pairs = new List<Tuple<string, string>>();
                pairs.Add(Tuple.Create((THICKNESS_FACTOR * modulusCurve[0].StrainPercent).ToString("E").PadLeft(20), modulusCurve[0].Strength.ToString("E").PadLeft(20)));
                pairs.Add(Tuple.Create((THICKNESS_FACTOR * modulusCurve[2].StrainPercent).ToString("E").PadLeft(20), modulusCurve[2].Strength.ToString("E").PadLeft(20)));
                pairs.Add(Tuple.Create((THICKNESS_FACTOR * modulusCurve[3].StrainPercent).ToString("E").PadLeft(20), modulusCurve[3].Strength.ToString("E").PadLeft(20)));
                pairs.Add(Tuple.Create((THICKNESS_FACTOR * modulusCurve[4].StrainPercent).ToString("E").PadLeft(20), modulusCurve[4].Strength.ToString("E").PadLeft(20)));
                pairs.Add(Tuple.Create((THICKNESS_FACTOR * modulusCurve[5].StrainPercent).ToString("E").PadLeft(20), modulusCurve[5].Strength.ToString("E").PadLeft(20)));
                pairs.Add(Tuple.Create((THICKNESS_FACTOR * modulusCurve[6].StrainPercent).ToString("E").PadLeft(20), modulusCurve[6].Strength.ToString("E").PadLeft(20)));
                pairs.Add(Tuple.Create((THICKNESS_FACTOR * modulusCurve[7].StrainPercent).ToString("E").PadLeft(20), modulusCurve[7].Strength.ToString("E").PadLeft(20)));
                pairs.Add(Tuple.Create((THICKNESS_FACTOR * modulusCurve[9].StrainPercent).ToString("E").PadLeft(20), modulusCurve[9].Strength.ToString("E").PadLeft(20)));
                pairs.Add(Tuple.Create((THICKNESS_FACTOR * modulusCurve[10].StrainPercent).ToString("E").PadLeft(20), modulusCurve[10].Strength.ToString("E").PadLeft(20)));
                pairs.Add(Tuple.Create((THICKNESS_FACTOR * modulusCurve[12].StrainPercent).ToString("E").PadLeft(20), modulusCurve[12].Strength.ToString("E").PadLeft(20)));
                return pairs;
            }
            else
            {
                var pairs = new List<Tuple<string, string>>();
                int due_quantity = Math.Min(modulusCurve.Count - 1, 9);
                for (int i = 0; i <= due_quantity; i++)
                {
                    pairs.Add(Tuple.Create((THICKNESS_FACTOR * modulusCurve[i].StrainPercent).ToString("E").PadLeft(20), modulusCurve[i].Strength.ToString("E").PadLeft(20)));
                }
                return pairs;
            }

        }

        #endregion
    }
}
