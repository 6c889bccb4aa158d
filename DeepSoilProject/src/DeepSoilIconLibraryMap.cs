/*
 * Static catalogue of icon entries, each an IconLibraryMap built once from a key and a second name
 * string. The key matches the property name, and commands elsewhere pick an icon with nameof on
 * the property, so renaming a property without renaming its key would break that match. List
 * enumerates the entries for code that needs all of them. Every property is get-only, so each
 * access returns the same instance.
 */
using LORRAVIA.IconLibrary;
using System.Collections.Generic;

namespace DeepSoilProject
{
    public static class DeepSoilIconLibraryMap
    {
        /// <summary>
        /// An ordinary entry keyed "Null", not a null reference, so List never yields null.
        /// </summary>
        public static IconLibraryMap Null { get; } = new IconLibraryMap("Null", "null");
        public static IconLibraryMap Profile { get; } = new IconLibraryMap("Profile", "profile");
        public static IconLibraryMap LayerProperties { get; } = new IconLibraryMap("LayerProperties", "layer properties");
        public static IconLibraryMap Motion { get; } = new IconLibraryMap("Motion", "motion");
        public static IconLibraryMap RSSeismicResults { get; } = new IconLibraryMap("RSSeismicResults", "results");
        public static IconLibraryMap SingleMotionView { get; } = new IconLibraryMap("SingleMotionView", "single_motion_view");
        public static IconLibraryMap Damping { get; } = new IconLibraryMap("Damping", "damping");
        public static IconLibraryMap AutoProfile { get; } = new IconLibraryMap("AutoProfile", "automatic_profile_generation");
        public static IconLibraryMap CloseProject { get; } = new IconLibraryMap("CloseProject", "close_project");
        /// <summary>
        /// Key and second string differ in form here; each entry keeps whatever pair it was given,
        /// and only the key has to match the property name.
        /// </summary>
        public static IconLibraryMap RSProjectSettings { get; } = new IconLibraryMap("RSProjectSettings", "file_project-settings");
        public static IconLibraryMap ManualProfile { get; } = new IconLibraryMap("ManualProfile", "manual_profile");
        public static IconLibraryMap MeanProfile { get; } = new IconLibraryMap("MeanProfile", "mean_profile");
        public static IconLibraryMap Excel { get; } = new IconLibraryMap("Excel", "excel");
        public static IconLibraryMap ChartExcel { get; } = new IconLibraryMap("ChartExcel", "chart_excel");
        public static IconLibraryMap ResultsClear { get; } = new IconLibraryMap("ResultsClear", "results clear");
        public static IconLibraryMap ImportRSLog { get; } = new IconLibraryMap("ImportRSLog", "import rslog");
        public static IconLibraryMap CopyChartImage { get; } = new IconLibraryMap("CopyChartImage", "copy_chart_image");
        public static IconLibraryMap BaselineCorrection { get; } = new IconLibraryMap("BaselineCorrection", "motion_baseline_correction");
        public static IconLibraryMap EstimateKappa { get; } = new IconLibraryMap("EstimateKappa", "motion_estimate_kappa");
        public static IconLibraryMap TimestepReduction { get; } = new IconLibraryMap("TimestepReduction", "timestep_reduction");
        public static IconLibraryMap GroundMotionScaling { get; } = new IconLibraryMap("GroundMotionScaling", "ground_motion_scaling");
        public static IconLibraryMap GroundMotionAPI { get; } = new IconLibraryMap("GroundMotionAPI", "ground_motion_API");
        public static IconLibraryMap RSInsight { get; } = new IconLibraryMap("RSInsight", "RSInsight");
        public static IconLibraryMap ProSap { get; } = new IconLibraryMap("ProSap", "pro_sap");
        public static IconLibraryMap SelectAll { get; } = new IconLibraryMap("SelectAll", "select_all");
        public static IconLibraryMap SelectNone { get; } = new IconLibraryMap("SelectNone", "select_none");
        /// <summary>
        /// This entry and the three below it are the icons picked by nameof in
        /// ScriptingCommands.CreateCommands.
        /// </summary>
        public static IconLibraryMap ManageScriptingServer { get; } = new IconLibraryMap("ManageScriptingServer", "manage_scripting_server");
        public static IconLibraryMap ManagePythonEnvironment { get; } = new IconLibraryMap("ManagePythonEnvironment", "manage_python_environment");
        /// <summary>
        /// The property spells "Rocscript" with a lowercase s, while the command key uses
        /// "RocScript"; the icon is found by the property's nameof, so the spellings need not
        /// agree.
        /// </summary>
        public static IconLibraryMap LaunchRocscriptEditor { get; } = new IconLibraryMap("LaunchRocscriptEditor", "launch_rocscript_editor");
        public static IconLibraryMap ScriptingReferenceManual { get; } = new IconLibraryMap("ScriptingReferenceManual", "scripting_reference_manual");

        /// <summary>
        /// Lazily yields all 30 entries once each, in an order that differs slightly from the
        /// declarations; a new property must also be added here or List will not return it.
        /// </summary>
        public static IEnumerable<IconLibraryMap> List()
        {
            yield return Null;
            yield return Profile;
            yield return LayerProperties;
            yield return Motion;
            yield return RSSeismicResults;
            yield return AutoProfile;
            yield return SingleMotionView;
            yield return Damping;
            yield return CloseProject;
            yield return ManualProfile;
            yield return MeanProfile;
            yield return RSProjectSettings;
            yield return Excel;
            yield return ChartExcel;
            yield return ResultsClear;
            yield return ImportRSLog;
            yield return CopyChartImage;
            yield return BaselineCorrection;
            yield return EstimateKappa;
            yield return TimestepReduction;
            yield return GroundMotionScaling;
            yield return GroundMotionAPI;
            yield return RSInsight;
            yield return ProSap;
            yield return SelectAll;
            yield return SelectNone;
            yield return ManageScriptingServer;
            yield return ManagePythonEnvironment;
            yield return LaunchRocscriptEditor;
            yield return ScriptingReferenceManual;
        }
    }
}
