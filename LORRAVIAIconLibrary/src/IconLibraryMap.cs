/*
 * Defines a fixed set of named icon entries, each pairing a lookup name with a file name stem. The
 * entries are exposed as static read-only properties and also gathered into one shared list that
 * lookups search by name. The static constructor builds every entry, creates the list and then
 * calls Initialize, which fills the list from the properties. FromString searches that list
 * case-insensitively, and CreateNew relies on FromString before appending extra entries at run
 * time. A later call to Initialize rebuilds the list from the built-in properties alone, so
 * entries added through CreateNew are dropped.
 */
namespace LORRAVIA.IconLibrary
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Each instance cannot change after construction, because Name and FileName are get-only and
    /// set once in the constructor. A shared entry such as EditUndo therefore cannot be altered by
    /// any code that holds it. The class does not override Equals, so entries compare by reference,
    /// and FromString("EditUndo") == EditUndo is true because both are the same object.
    /// </summary>
    public class IconLibraryMap
    {
        /// <summary>
        /// This is the registry that FromString searches and CreateNew extends. It stays null until
        /// the static constructor reaches its own assignment, which comes after all built-in
        /// entries exist. Being protected, it is also reachable from derived types. List hands out
        /// this same object, not a copy.
        /// </summary>
        protected static List<IconLibraryMap> AllTypes;

        //Constructor
        public IconLibraryMap(string name, string fileName)
        {
            // No check is made on either argument here, so null or empty strings are stored as
            // given; AppIcon, for example, gets an empty file name.
            Name = name;
            FileName = fileName;
        }

        //Static constructor to call Initialize at runtime
        static IconLibraryMap()
        {
            // AppIcon gets an empty file name and is left out of the array in Initialize. As a
            // result, it is reachable only through this property, and FromString("AppIcon")
            // returns null.
            AppIcon = new IconLibraryMap("AppIcon", string.Empty);
            // The first argument repeats the property name and becomes the lookup key. The second
            // is stored as written and never normalised in this class, so the separators and
            // spelling in each string are exactly what callers read back from FileName.
            BatchCompute = new IconLibraryMap("BatchCompute", "batch-compute");
            Borehole = new IconLibraryMap("Borehole", "borehole");
            BoreholeManager = new IconLibraryMap("BoreholeManager", "borehole-manager");
            ChartCopy = new IconLibraryMap("ChartCopy", "chart_copy");
            ChartProperties = new IconLibraryMap("ChartProperties", "chart_properties");
            ContourOptionsGroundwaterShow = new IconLibraryMap("ContourOptionsGroundwaterShow", "contour-options-groundwater-show");
            ContourOptionsGroundwater = new IconLibraryMap("ContourOptionsGroundwater", "contour-options-groundwater");
            ContourOptions = new IconLibraryMap("ContourOptions", "contour-options");
            ContourToggle = new IconLibraryMap("ContourToggle", "contour-toggle");
            ContourPlaneXy = new IconLibraryMap("ContourPlaneXy", "contourPlane_xy");
            ContourPlaneXz = new IconLibraryMap("ContourPlaneXz", "contourPlane_xz");
            ContourPlaneYz = new IconLibraryMap("ContourPlaneYz", "contourPlane_yz");
            Copy1D = new IconLibraryMap("Copy1D", "copy-1d");
            Copy2D = new IconLibraryMap("Copy2D", "copy-2d");
            DarkMode = new IconLibraryMap("DarkMode", "dark-mode");
            DesignStandard = new IconLibraryMap("DesignStandard", "design-standard");
            DisplayOptions = new IconLibraryMap("DisplayOptions", "display-options");
            DisplayDecimals = new IconLibraryMap("DisplayDecimals", "display_decimals");
            DisplayFilter = new IconLibraryMap("DisplayFilter", "display_filter");
            DisplayViewport = new IconLibraryMap("DisplayViewport", "display_viewport");
            EditAdd = new IconLibraryMap("EditAdd", "edit_add");
            EditArrowDown = new IconLibraryMap("EditArrowDown", "edit_arrowdown");
            EditArrowLeft = new IconLibraryMap("EditArrowLeft", "edit_arrowleft");
            EditArrowRight = new IconLibraryMap("EditArrowRight", "edit_arrowright");
            EditArrowUp = new IconLibraryMap("EditArrowUp", "edit_arrowup");
            EditCancel = new IconLibraryMap("EditCancel", "edit_cancel");
            EditCheck = new IconLibraryMap("EditCheck", "edit_check");
            EditDelete = new IconLibraryMap("EditDelete", "edit_delete");
            EditHide = new IconLibraryMap("EditHide", "edit_hide");
            EditHome = new IconLibraryMap("EditHome", "edit_home");
            EditMagnifyingGlass = new IconLibraryMap("EditMagnifyingGlass", "edit_magnifying-glass");
            EditNextLast = new IconLibraryMap("EditNextLast", "edit_next-last");
            EditNext = new IconLibraryMap("EditNext", "edit_next");
            EditPan = new IconLibraryMap("EditPan", "edit_pan");
            EditPencil = new IconLibraryMap("EditPencil", "edit_pencil");
            EditPreviousFirst = new IconLibraryMap("EditPreviousFirst", "edit_previous-first");
            EditPrevious = new IconLibraryMap("EditPrevious", "edit_previous");
            EditRedo = new IconLibraryMap("EditRedo", "edit_redo");
            EditRefresh = new IconLibraryMap("EditRefresh", "edit_refresh");
            EditRestore = new IconLibraryMap("EditRestore", "edit_restore");
            EditRotate = new IconLibraryMap("EditRotate", "edit_rotate");
            EditSelection = new IconLibraryMap("EditSelection", "edit_selection");
            EditShow = new IconLibraryMap("EditShow", "edit_show");
            EditUndo = new IconLibraryMap("EditUndo", "edit_undo");
            EditViewportMaximized = new IconLibraryMap("EditViewportMaximized", "edit_viewport-maximized");
            EditZoomToFit = new IconLibraryMap("EditZoomToFit", "edit_zoom-to-fit");
            Eye = new IconLibraryMap("Eye", "eye");
            FileClose = new IconLibraryMap("FileClose", "file_close");
            FileCopy = new IconLibraryMap("FileCopy", "file_copy");
            FileCoverPage = new IconLibraryMap("FileCoverPage", "file_cover-page");
            FileExplorer = new IconLibraryMap("FileExplorer", "file_explorer");
            FileExportReport = new IconLibraryMap("FileExportReport", "file_export-report");
            FileExport = new IconLibraryMap("FileExport", "file_export");
            FileImport = new IconLibraryMap("FileImport", "file_import");
            FileNew = new IconLibraryMap("FileNew", "file_new");
            FileOpen = new IconLibraryMap("FileOpen", "file_openq");
            FilePageDouble = new IconLibraryMap("FilePageDouble", "file_page-double");
            FilePageMultiple = new IconLibraryMap("FilePageMultiple", "file_page-multiple");
            FilePageSingle = new IconLibraryMap("FilePageSingle", "file_page-single");
            FilePaste = new IconLibraryMap("FilePaste", "file_paste");
            FilePdf = new IconLibraryMap("FilePdf", "file_pdf");
            FileProjectSettings = new IconLibraryMap("FileProjectSettings", "file_project-settings");
            FileProjectSummary = new IconLibraryMap("FileProjectSummary", "file_project-summary");
            FileReportGenerator = new IconLibraryMap("FileReportGenerator", "file_report-generator");
            FileSaveAs = new IconLibraryMap("FileSaveAs", "file_save-as");
            FileSave = new IconLibraryMap("FileSave", "file_save");
            FileWatermark = new IconLibraryMap("FileWatermark", "file_watermark");
            FilterOptions = new IconLibraryMap("FilterOptions", "filter_options");
            GraphChartShow = new IconLibraryMap("GraphChartShow", "graph_chart-show");
            GraphChart = new IconLibraryMap("GraphChart", "graph_chart");
            GraphCumulative = new IconLibraryMap("GraphCumulative", "graph_cumulative");
            GraphRegression = new IconLibraryMap("GraphRegression", "graph_regression");
            GraphScatter = new IconLibraryMap("GraphScatter", "graph_scatter");
            GroupAssign = new IconLibraryMap("GroupAssign", "group-assign");
            Information = new IconLibraryMap("Information", "information");
            InfoHelp = new IconLibraryMap("InfoHelp", "info_help");
            Joints = new IconLibraryMap("Joints", "joints");
            JointsProperties = new IconLibraryMap("JointsProperties", "joints_properties");
            JointProperties = new IconLibraryMap("JointProperties", "joint_properties");
            LoadSingleAdd = new IconLibraryMap("LoadSingleAdd", "load-single_add");
            LoadSingleDefine = new IconLibraryMap("LoadSingleDefine", "load-single_define");
            LoadSingleDelete = new IconLibraryMap("LoadSingleDelete", "load-single_delete");
            LoadAdd = new IconLibraryMap("LoadAdd", "load_add");
            LoadDelete = new IconLibraryMap("LoadDelete", "load_delete");
            LoadElevation = new IconLibraryMap("LoadElevation", "load_elevation");
            LoadLine = new IconLibraryMap("LoadLine", "load_line");
            LoadModify = new IconLibraryMap("LoadModify", "load_modify");
            LoadUniform = new IconLibraryMap("LoadUniform", "load_uniform");
            LoadUniformAdd = new IconLibraryMap("LoadUniformAdd", "load_uniform_add");
            MaterialsDefine = new IconLibraryMap("MaterialsDefine", "materials_define");
            Notification = new IconLibraryMap("Notification", "notification");
            Print = new IconLibraryMap("Print", "print");
            PrintHeaderFooter = new IconLibraryMap("PrintHeaderFooter", "print_header-footer");
            PrintPageBreak = new IconLibraryMap("PrintPageBreak", "print_page-break");
            PrintPageSetup = new IconLibraryMap("PrintPageSetup", "print_page-setup");
            PrintScale = new IconLibraryMap("PrintScale", "print_scale");
            // Like every other entry here, these two are ordinary instances. They differ from the
            // rest only in the strings passed in.
            DallatixLogo = new IconLibraryMap("DallatixLogo", "dallatix-logo");
            DallatixLogoWithText = new IconLibraryMap("DallatixLogoWithText", "dallatix-logo-with-text");
            Seismic = new IconLibraryMap("Seismic", "seismic");
            SelectCenterOnMap = new IconLibraryMap("SelectCenterOnMap", "select-center-on-map");
            SelectionAny = new IconLibraryMap("SelectionAny", "selection_any");
            SelectionCancel = new IconLibraryMap("SelectionCancel", "selection_cancel");
            SelectionDisable = new IconLibraryMap("SelectionDisable", "selection_disable");
            SelectionEdge = new IconLibraryMap("SelectionEdge", "selection_edge");
            SelectionEntity = new IconLibraryMap("SelectionEntity", "selection_entity");
            SelectionFace = new IconLibraryMap("SelectionFace", "selection_face");
            SelectionFilter = new IconLibraryMap("SelectionFilter", "selection_filter");
            SelectionPresetBase = new IconLibraryMap("SelectionPresetBase", "selection_presetbase");
            SelectionVertex = new IconLibraryMap("SelectionVertex", "selection_vertex");
            SelectLasso = new IconLibraryMap("SelectLasso", "select_lasso");
            SelectRectangle = new IconLibraryMap("SelectRectangle", "select_rectangle");
            SelectSpecial = new IconLibraryMap("SelectSpecial", "select_special");
            SensitivityPlot = new IconLibraryMap("SensitivityPlot", "sensitivity_plot");
            ShapeMetriXLogo = new IconLibraryMap("ShapeMetriXLogo", "shapemetrix-logo");
            Stereonet = new IconLibraryMap("Stereonet", "stereonet");
            Support = new IconLibraryMap("Support", "support");
            SupportAdd = new IconLibraryMap("SupportAdd", "support_add");
            SupportDefine = new IconLibraryMap("SupportDefine", "support_define");
            SupportDelete = new IconLibraryMap("SupportDelete", "support_delete");
            SupportForceDiagram = new IconLibraryMap("SupportForceDiagram", "support_force_diagram");
            SupportMove = new IconLibraryMap("SupportMove", "support_move");
            SupportPatternAdd = new IconLibraryMap("SupportPatternAdd", "support_pattern_add");
            SupportPatternDelete = new IconLibraryMap("SupportPatternDelete", "support_pattern_delete");
            SupportPatternModify = new IconLibraryMap("SupportPatternModify", "support_pattern_modify");
            TechnicalSupport = new IconLibraryMap("TechnicalSupport", "technical_support");
            ToolAppend = new IconLibraryMap("ToolAppend", "tool_append");
            ToolArc = new IconLibraryMap("ToolArc", "tool_arc");
            ToolCircle = new IconLibraryMap("ToolCircle", "tool_circle");
            ToolCollapseAll = new IconLibraryMap("ToolCollapseAll", "tool_collapse-all");
            ToolCommentAdd = new IconLibraryMap("ToolCommentAdd", "tool_comment-add");
            ToolCompute = new IconLibraryMap("ToolCompute", "tool_compute");
            ToolCut = new IconLibraryMap("ToolCut", "tool_cut");
            ToolDrawAngle = new IconLibraryMap("ToolDrawAngle", "tool_draw-angle");
            ToolDrawArrow = new IconLibraryMap("ToolDrawArrow", "tool_draw-arrow");
            ToolDrawCircle = new IconLibraryMap("ToolDrawCircle", "tool_draw-circle");
            ToolDrawLabel = new IconLibraryMap("ToolDrawLabel", "tool_draw-label");
            ToolExpandAll = new IconLibraryMap("ToolExpandAll", "tool_expand-all");
            ToolFilter = new IconLibraryMap("ToolFilter", "tool_filter");
            ToolGear = new IconLibraryMap("ToolGear", "tool_gear");
            ToolImageAdd = new IconLibraryMap("ToolImageAdd", "tool_image-add");
            ToolImage = new IconLibraryMap("ToolImage", "tool_image");
            ToolMeasure = new IconLibraryMap("ToolMeasure", "tool_measure");
            ToolNavigation = new IconLibraryMap("ToolNavigation", "tool_navigation");
            ToolPolygon = new IconLibraryMap("ToolPolygon", "tool_polygon");
            ToolPolyline = new IconLibraryMap("ToolPolyline", "tool_polyline");
            ToolRectangle = new IconLibraryMap("ToolRectangle", "tool_rectangle");
            ToolRepair = new IconLibraryMap("ToolRepair", "tool_repair");
            ToolRowBase = new IconLibraryMap("ToolRowBase", "tool_row-base");
            ToolRowInsertAfter = new IconLibraryMap("ToolRowInsertAfter", "tool_row-insert-after");
            ToolRowInsertBefore = new IconLibraryMap("ToolRowInsertBefore", "tool_row-insert-before");
            ToolRowInsert = new IconLibraryMap("ToolRowInsert", "tool_row-insert");
            ToolRowRemove = new IconLibraryMap("ToolRowRemove", "tool_row-remove");
            ToolSectionAddMultiple = new IconLibraryMap("ToolSectionAddMultiple", "tool_section-add-multiple");
            ToolSectionAddSingle = new IconLibraryMap("ToolSectionAddSingle", "tool_section-add-single");
            ToolSectionVisibility = new IconLibraryMap("ToolSectionVisibility", "tool_section-visibility");
            ToolTableEdit = new IconLibraryMap("ToolTableEdit", "tool_table-edit");
            ToolTable = new IconLibraryMap("ToolTable", "tool_table");
            ToolZoomCopy = new IconLibraryMap("ToolZoomCopy", "tool_zoom copy");
            ToolZoomMouse = new IconLibraryMap("ToolZoomMouse", "tool_zoom-mouse");
            ToolZoomWindow = new IconLibraryMap("ToolZoomWindow", "tool_zoom-window");
            ToolZoom = new IconLibraryMap("ToolZoom", "tool_zoom");
            Update = new IconLibraryMap("Update", "update");
            UpdateAuto = new IconLibraryMap("UpdateAuto", "update_auto");
            UpdateDallatix = new IconLibraryMap("UpdateDallatix", "update_dallatix");
            ViewThemes = new IconLibraryMap("ViewThemes", "view_themes");
            WindowCascade = new IconLibraryMap("WindowCascade", "window_cascade");
            WindowHorizontally = new IconLibraryMap("WindowHorizontally", "window_horizontally");
            WindowNew = new IconLibraryMap("WindowNew", "window_new");
            WindowResetAll = new IconLibraryMap("WindowResetAll", "window_reset-all");
            // WindowResetAll and WindowResetAllAlt have different names and file stems that differ
            // only in separators. They are two separate entries, and each is found only by its own
            // name.
            WindowResetAllAlt = new IconLibraryMap("WindowResetAllAlt", "window_reset_all");
            WindowVertically = new IconLibraryMap("WindowVertically", "window_vertically");


            // The list must be created after the properties are set and before Initialize runs. If
            // this line moved below the Initialize call, Clear would throw a
            // NullReferenceException inside the static constructor, making the whole type unusable
            // (TypeInitializationException). If Initialize moved above the property assignments,
            // the list would be filled with nulls.
            AllTypes = new List<IconLibraryMap>();

            // Calling Initialize here means the list is already populated by the time any caller
            // reaches FromString, CreateNew or List. The runtime finishes the static constructor
            // before any of those can execute.
            Initialize();
        } 

        /// <summary>
        /// The lookup key that FromString compares with ordinal, case-insensitive rules. For
        /// example, "editundo" and "EDITUNDO" both match the entry named "EditUndo".
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// For every built-in entry except AppIcon, this is a file stem with no folder or
        /// extension; AppIcon's is empty.
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// Registers a new entry only when no listed entry already has the same name ignoring case.
        /// It returns the new entry, or null if the name is taken; the existing entry is never
        /// returned. For example, CreateNew("toolzoom", "x") returns null because ToolZoom is
        /// listed. CreateNew("MyIcon", "my-icon") returns a new entry, after which
        /// CreateNew("MYICON", "y") returns null. Each call does one linear pass over the list
        /// through FromString.
        /// </summary>
        public static IconLibraryMap CreateNew(string name, string fileName)
        {
            // Check if a type with same name exists, if not then add a new one
            if (FromString(name) == null)
            {
                // Only the name is checked for uniqueness, so the new entry's file name may repeat
                // one already in use by another entry.
                var newType = new IconLibraryMap(name, fileName);
                // Once added, FromString and List see this entry immediately. It stays registered
                // until Initialize runs again, which clears the list and refills it with the
                // built-in entries only.
                AllTypes.Add(newType);
                return newType;
            }
            // Null is the only sign of a duplicate name. A caller that wants the entry already
            // holding that name can get it from FromString.
            return null;
        }

        /// <summary>
        /// These are get-only static auto-properties, so they can be assigned only inside the
        /// static constructor and never replaced afterwards. Each holds a single instance shared by
        /// all code in the process, and Initialize reads these same objects when it builds the
        /// list.
        /// </summary>
        public static IconLibraryMap AppIcon { get; }
        public static IconLibraryMap BatchCompute { get; }
        public static IconLibraryMap Borehole { get; }
        public static IconLibraryMap BoreholeManager { get; }
        public static IconLibraryMap ChartCopy { get; }
        public static IconLibraryMap ChartProperties { get; }
        public static IconLibraryMap ContourOptionsGroundwaterShow { get; }
        public static IconLibraryMap ContourOptionsGroundwater { get; }
        public static IconLibraryMap ContourOptions { get; }
        public static IconLibraryMap ContourToggle { get; }
        public static IconLibraryMap ContourPlaneXy { get; }
        public static IconLibraryMap ContourPlaneXz { get; }
        public static IconLibraryMap ContourPlaneYz { get; }
        public static IconLibraryMap Copy1D { get; }
        public static IconLibraryMap Copy2D { get; }
        public static IconLibraryMap DarkMode { get; }
        public static IconLibraryMap DesignStandard { get; }
        public static IconLibraryMap DisplayOptions { get; }
        public static IconLibraryMap DisplayDecimals { get; }
        public static IconLibraryMap DisplayFilter { get; }
        public static IconLibraryMap DisplayViewport { get; }
        public static IconLibraryMap EditAdd { get; }
        public static IconLibraryMap EditArrowDown { get; }
        public static IconLibraryMap EditArrowLeft { get; }
        public static IconLibraryMap EditArrowRight { get; }
        public static IconLibraryMap EditArrowUp { get; }
        public static IconLibraryMap EditCancel { get; }
        public static IconLibraryMap EditCheck { get; }
        public static IconLibraryMap EditDelete { get; }
        public static IconLibraryMap EditHide { get; }
        public static IconLibraryMap EditHome { get; }
        public static IconLibraryMap EditMagnifyingGlass { get; }
        public static IconLibraryMap EditNextLast { get; }
        public static IconLibraryMap EditNext { get; }
        public static IconLibraryMap EditPan { get; }
        public static IconLibraryMap EditPencil { get; }
        public static IconLibraryMap EditPreviousFirst { get; }
        public static IconLibraryMap EditPrevious { get; }
        public static IconLibraryMap EditRedo { get; }
        public static IconLibraryMap EditRefresh { get; }
        public static IconLibraryMap EditRestore { get; }
        public static IconLibraryMap EditRotate { get; }
        public static IconLibraryMap EditSelection { get; }
        public static IconLibraryMap EditShow { get; }
        public static IconLibraryMap EditUndo { get; }
        public static IconLibraryMap EditViewportMaximized { get; }
        public static IconLibraryMap EditZoomToFit { get; }
        public static IconLibraryMap Eye { get; }
        public static IconLibraryMap FileClose { get; }
        public static IconLibraryMap FileCopy { get; }
        public static IconLibraryMap FileCoverPage { get; }
        public static IconLibraryMap FileExplorer { get; }
        public static IconLibraryMap FileExportReport { get; }
        public static IconLibraryMap FileExport { get; }
        public static IconLibraryMap FileImport { get; }
        public static IconLibraryMap FileNew { get; }
        public static IconLibraryMap FileOpen { get; }
        public static IconLibraryMap FilePageDouble { get; }
        public static IconLibraryMap FilePageMultiple { get; }
        public static IconLibraryMap FilePageSingle { get; }
        public static IconLibraryMap FilePaste { get; }
        public static IconLibraryMap FilePdf { get; }
        public static IconLibraryMap FileProjectSettings { get; }
        public static IconLibraryMap FileProjectSummary { get; }
        public static IconLibraryMap FileReportGenerator { get; }
        public static IconLibraryMap FileSaveAs { get; }
        public static IconLibraryMap FileSave { get; }
        public static IconLibraryMap FileWatermark { get; }
        public static IconLibraryMap FilterOptions { get; }
        public static IconLibraryMap GraphChartShow { get; }
        public static IconLibraryMap GraphChart { get; }
        public static IconLibraryMap GraphCumulative { get; }
        public static IconLibraryMap GraphRegression { get; }
        public static IconLibraryMap GraphScatter { get; }
        public static IconLibraryMap GroupAssign { get; }
        public static IconLibraryMap Information { get; }
        public static IconLibraryMap InfoHelp { get; }
        public static IconLibraryMap Joints { get; }
        public static IconLibraryMap JointsProperties { get; }
        public static IconLibraryMap JointProperties { get; }
        public static IconLibraryMap LoadSingleAdd { get; }
        public static IconLibraryMap LoadSingleDefine { get; }
        public static IconLibraryMap LoadSingleDelete { get; }
        public static IconLibraryMap LoadAdd { get; }
        public static IconLibraryMap LoadDelete { get; }
        public static IconLibraryMap LoadElevation { get; }
        public static IconLibraryMap LoadLine { get; }
        public static IconLibraryMap LoadModify { get; }
        public static IconLibraryMap LoadUniform { get; }
        public static IconLibraryMap LoadUniformAdd { get; }
        public static IconLibraryMap MaterialsDefine { get; }
        public static IconLibraryMap Notification { get; }
        public static IconLibraryMap Print { get; }
        public static IconLibraryMap PrintHeaderFooter { get; }
        public static IconLibraryMap PrintPageBreak { get; }
        public static IconLibraryMap PrintPageSetup { get; }
        public static IconLibraryMap PrintScale { get; }
        public static IconLibraryMap DallatixLogo { get; }
        public static IconLibraryMap DallatixLogoWithText { get; }
        public static IconLibraryMap Seismic { get; }
        public static IconLibraryMap SelectCenterOnMap { get; }
        public static IconLibraryMap SelectionAny { get; }
        public static IconLibraryMap SelectionCancel { get; }
        public static IconLibraryMap SelectionDisable { get; }
        public static IconLibraryMap SelectionEdge { get; }
        public static IconLibraryMap SelectionEntity { get; }
        public static IconLibraryMap SelectionFace { get; }
        public static IconLibraryMap SelectionFilter { get; }
        public static IconLibraryMap SelectionPresetBase { get; }
        public static IconLibraryMap SelectionVertex { get; }
        public static IconLibraryMap SelectLasso { get; }
        public static IconLibraryMap SelectRectangle { get; }
        public static IconLibraryMap SelectSpecial { get; }
        public static IconLibraryMap SensitivityPlot { get; }
        public static IconLibraryMap ShapeMetriXLogo { get; }
        public static IconLibraryMap Stereonet { get; }
        public static IconLibraryMap Support { get; }
        public static IconLibraryMap SupportAdd { get; }
        public static IconLibraryMap SupportDefine { get; }
        public static IconLibraryMap SupportDelete { get; }
        public static IconLibraryMap SupportForceDiagram { get; }
        public static IconLibraryMap SupportMove { get; }
        public static IconLibraryMap SupportPatternAdd { get; }
        public static IconLibraryMap SupportPatternDelete { get; }
        public static IconLibraryMap SupportPatternModify { get; }
        public static IconLibraryMap TechnicalSupport { get; }
        public static IconLibraryMap ToolAppend { get; }
        public static IconLibraryMap ToolArc { get; }
        public static IconLibraryMap ToolCircle { get; }
        public static IconLibraryMap ToolCollapseAll { get; }
        public static IconLibraryMap ToolCommentAdd { get; }
        public static IconLibraryMap ToolCompute { get; }
        public static IconLibraryMap ToolCut { get; }
        public static IconLibraryMap ToolDrawAngle { get; }
        public static IconLibraryMap ToolDrawArrow { get; }
        public static IconLibraryMap ToolDrawCircle { get; }
        public static IconLibraryMap ToolDrawLabel { get; }
        public static IconLibraryMap ToolExpandAll { get; }
        public static IconLibraryMap ToolFilter { get; }
        public static IconLibraryMap ToolGear { get; }
        public static IconLibraryMap ToolImageAdd { get; }
        public static IconLibraryMap ToolImage { get; }
        public static IconLibraryMap ToolMeasure { get; }
        public static IconLibraryMap ToolNavigation { get; }
        public static IconLibraryMap ToolPolygon { get; }
        public static IconLibraryMap ToolPolyline { get; }
        public static IconLibraryMap ToolRectangle { get; }
        public static IconLibraryMap ToolRepair { get; }
        public static IconLibraryMap ToolRowBase { get; }
        public static IconLibraryMap ToolRowInsertAfter { get; }
        public static IconLibraryMap ToolRowInsertBefore { get; }
        public static IconLibraryMap ToolRowInsert { get; }
        public static IconLibraryMap ToolRowRemove { get; }
        public static IconLibraryMap ToolSectionAddMultiple { get; }
        public static IconLibraryMap ToolSectionAddSingle { get; }
        public static IconLibraryMap ToolSectionVisibility { get; }
        public static IconLibraryMap ToolTableEdit { get; }
        public static IconLibraryMap ToolTable { get; }
        public static IconLibraryMap ToolZoomCopy { get; }
        public static IconLibraryMap ToolZoomMouse { get; }
        public static IconLibraryMap ToolZoomWindow { get; }
        public static IconLibraryMap ToolZoom { get; }
        public static IconLibraryMap Update { get; }
        public static IconLibraryMap UpdateAuto { get; }
        public static IconLibraryMap UpdateDallatix { get; }
        public static IconLibraryMap ViewThemes { get; }
        public static IconLibraryMap WindowCascade { get; }
        public static IconLibraryMap WindowHorizontally { get; }
        public static IconLibraryMap WindowNew { get; }
        public static IconLibraryMap WindowResetAll { get; }
        public static IconLibraryMap WindowResetAllAlt { get; }
        /// <summary>
        /// This is the last of the built-in properties. Every property from BatchCompute to here
        /// also appears in the array Initialize adds, in the same relative order as declared.
        /// </summary>
        public static IconLibraryMap WindowVertically { get; }

        /// <summary>
        /// Public and repeatable. Each call clears the list and refills it from the static
        /// properties in a fixed order, and List yields entries in that order. Any entries added
        /// through CreateNew are discarded, so a caller that re-initialises must register them
        /// again.
        /// </summary>
        public static void Initialize()
        {
            // Clearing first keeps repeated calls from piling up copies. Without it, a second call
            // would hold every built-in entry twice. FromString would still return the first
            // match, but List would yield each entry twice.
            AllTypes.Clear();

            // The array order sets the order of List and decides which entry FromString returns
            // first. No two built-in names in this array match each other ignoring case, so each
            // name finds exactly one entry. AddRange copies only the references, so the list holds
            // the same objects as the properties.
            AllTypes.AddRange(new[]
            {
                BatchCompute, Borehole, BoreholeManager, ChartCopy, ChartProperties, ContourOptionsGroundwaterShow, ContourOptionsGroundwater, ContourOptions, ContourToggle, ContourPlaneXy,
                ContourPlaneXz, ContourPlaneYz, Copy1D, Copy2D, DarkMode, DesignStandard, DisplayOptions, DisplayDecimals, DisplayFilter, DisplayViewport, EditAdd,
                EditArrowDown, EditArrowLeft, EditArrowRight, EditArrowUp, EditCancel, EditCheck, EditDelete, EditHide, EditHome, EditMagnifyingGlass, EditNextLast, EditNext,
                EditPan, EditPencil, EditPreviousFirst, EditPrevious, EditRedo, EditRefresh, EditRestore, EditRotate, EditSelection, EditShow, EditUndo, EditViewportMaximized,
                EditZoomToFit, Eye, FileClose, FileCopy, FileCoverPage, FileExplorer, FileExportReport, FileExport, FileImport, FileNew, FileOpen, FilePageDouble, FilePageMultiple,
                FilePageSingle, FilePaste, FilePdf, FileProjectSettings, FileProjectSummary, FileReportGenerator, FileSaveAs, FileSave, FileWatermark, FilterOptions,
                GraphChartShow, GraphChart, GraphCumulative, GraphRegression, GraphScatter, GroupAssign, Information, InfoHelp, Joints, JointsProperties,
                JointProperties, LoadSingleAdd, LoadSingleDefine, LoadSingleDelete, LoadAdd, LoadDelete, LoadElevation, LoadLine, LoadModify, LoadUniform,
                LoadUniformAdd, MaterialsDefine, Notification, Print, PrintHeaderFooter, PrintPageBreak, PrintPageSetup, PrintScale, DallatixLogo, DallatixLogoWithText,
                Seismic, SelectCenterOnMap, SelectionAny, SelectionCancel, SelectionDisable, SelectionEdge, SelectionEntity, SelectionFace, SelectionFilter, SelectionPresetBase,
                SelectionVertex, SelectLasso, SelectRectangle, SelectSpecial, SensitivityPlot, ShapeMetriXLogo, Stereonet, Support, SupportAdd, SupportDefine,
                SupportDelete, SupportForceDiagram, SupportMove, SupportPatternAdd, SupportPatternDelete, SupportPatternModify, TechnicalSupport, ToolAppend, ToolArc, ToolCircle,
                ToolCollapseAll, ToolCommentAdd, ToolCompute, ToolCut, ToolDrawAngle, ToolDrawArrow, ToolDrawCircle, ToolDrawLabel, ToolExpandAll, ToolFilter, ToolGear,
                ToolImageAdd, ToolImage, ToolMeasure, ToolNavigation, ToolPolygon, ToolPolyline, ToolRectangle, ToolRepair, ToolRowBase, ToolRowInsertAfter,
                ToolRowInsertBefore, ToolRowInsert, ToolRowRemove, ToolSectionAddMultiple, ToolSectionAddSingle, ToolSectionVisibility, ToolTableEdit, ToolTable, ToolZoomCopy, ToolZoomMouse,
                ToolZoomWindow, ToolZoom, Update, UpdateAuto, UpdateDallatix, ViewThemes, WindowCascade, WindowHorizontally, WindowNew, WindowResetAll,
                WindowResetAllAlt, WindowVertically
            });
        }

        /// <summary>
        /// Returns the live list itself, typed as a sequence, not a snapshot. Later changes made by
        /// CreateNew or Initialize show up in it. If CreateNew or Initialize changes the list while
        /// a caller is still enumerating it, the enumerator throws InvalidOperationException,
        /// because that is how List&lt;T&gt; reacts to modification during enumeration.
        /// </summary>
        public static IEnumerable<IconLibraryMap> List()
        {
            return AllTypes;
        }

        /// <summary>
        /// Scans the list from the start and returns the first entry whose Name equals iconName
        /// under ordinal, case-insensitive rules, or null when none does. Only the whole name
        /// counts, so "ToolZoom" yields ToolZoom and not ToolZoomCopy, while "Tool Zoom" yields
        /// null. Only Name is compared, never FileName, so "tool_zoom" also yields null. AppIcon is
        /// absent from the list, so asking for it gives null too.
        /// </summary>
        public static IconLibraryMap FromString(string iconName)
        {
            // The static string.Equals accepts null on either side without throwing. A null
            // iconName therefore finds nothing among the built-in entries, all of whose names are
            // non-null, and matches only an entry created through CreateNew with a null name.
            return List().FirstOrDefault(r => string.Equals(r.Name, iconName, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
