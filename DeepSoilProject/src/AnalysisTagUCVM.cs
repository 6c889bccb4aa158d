using CommonCode;
using LORRAVIA.CommonCode;
using DeepSoilProject.ViewModels;

namespace DeepSoilProject;

/// <summary>
/// Represents an item in the Analysis Tag list.
/// </summary>
public class AnalysisTagItem
{
    /// <summary>
    /// Gets or sets the text displayed for the item.
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this item is a separator (title).
    /// </summary>
    public bool IsSeparator { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this item is highlighted.
    /// </summary>
    public bool IsHighlighted { get; set; }

    /// <summary>
    /// Associated IconType for AnalysisTagType.
    /// </summary>
    public AnalysisTagType? TagType { get; set; }

    /// <summary>
    /// Associated IconType for PWPType.
    /// </summary>
    public PwpSuffix? PwpType { get; set; }

    /// <summary>
    /// Associated IconType for InputMotionType.
    /// </summary>
    public InputMotionSuffix? InputMotionType { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AnalysisTagItem"/> class.
    /// </summary>
    /// <param name="text">The text of the item.</param>
    /// <param name="isSeparator">Indicates if the item is a separator.</param>
    /// <param name="tagType">Associated IconType for AnalysisTagType.</param>
    /// <param name="pwpType">Associated IconType for PWPType.</param>
    /// <param name="inputMotionType">Associated IconType for InputMotionType.</param>
    public AnalysisTagItem(string text, bool isSeparator = false, AnalysisTagType? tagType = null, PwpSuffix? pwpType = null,
        InputMotionSuffix? inputMotionType = null)
    {
        // Exactly one of the three type fields is meant to be set per item; separators leave all
        // three null.
        this.Text = text;
        this.IsSeparator = isSeparator;
        this.IsHighlighted = false; // Default to not highlighted
        this.TagType = tagType;
        this.PwpType = pwpType;
        this.InputMotionType = inputMotionType;
    }
}

/// <summary>
/// View Model for the AnalysisTagUC in DeepSoil.
/// </summary>
public class AnalysisTagUCVM : DialogViewModelBase
{
    /// <summary>
    /// Gets the default title.
    /// </summary>
    public override string DefaultTitle => "Analysis Tag";

    /// <summary>
    /// These backing fields are raised by their public setters, which refresh highlighting only
    /// when the value actually changes.
    /// </summary>
    private AnalysisTagType? highlightedAnalysisTagType { get; set; }

    /// <summary>
    /// Gets or sets the currently highlighted AnalysisTagType.
    /// </summary>
    public AnalysisTagType? HighlightedAnalysisTagType
    {
        get => highlightedAnalysisTagType;
        set
        {
            // Setting the same value again skips the full pass over the list.
            if (highlightedAnalysisTagType != value)
            {
                highlightedAnalysisTagType = value;
                UpdateHighlighting();
            }
        }
    }

    private PwpSuffix? highlightedPwpSuffix { get; set; }

    /// <summary>
    /// Gets or sets the currently highlighted PWPType.
    /// </summary>
    public PwpSuffix? HighlightedPwpSuffix
    {
        get => highlightedPwpSuffix;
        set
        {
            if (highlightedPwpSuffix != value)
            {
                highlightedPwpSuffix = value;
                UpdateHighlighting();
            }
        }
    }

    private InputMotionSuffix? highlightedInputMotionSuffix { get; set; }

    /// <summary>
    /// Gets or sets the currently highlighted InputMotionType.
    /// </summary>
    public InputMotionSuffix? HighlightedInputMotionSuffix
    {
        get => highlightedInputMotionSuffix;
        set
        {
            if (highlightedInputMotionSuffix != value)
            {
                highlightedInputMotionSuffix = value;
                UpdateHighlighting();
            }
        }
    }

    /// <summary>
    /// Gets the list of Analysis Tag items.
    /// </summary>
    public List<AnalysisTagItem> AnalysisTags { get; private set; }

    /// <summary>
    /// Maps domain, linearity, soil model and hysteretic formulation to a single tag. Combinations
    /// not covered, such as a nonlinear frequency-domain run, fall through to RsFl0.
    /// </summary>
    public static AnalysisTagType GetActiveAnalysisTag(IProjectSettings settings)
    {
        if (settings.solutionType == SolutionType.FrequencyDomain)
        {
            if (settings.analysisMode == AnalysisMode.Linear)
            {
                return AnalysisTagType.RsFl0;
            }

            // Yee has no Masing/non-Masing split here, so it always maps to RsEl7.
            if (settings.analysisMode == AnalysisMode.EquivalentLinear)
            {
                return settings.defaultSoilModel switch
                {
                    DeepSoilFile.eSoilModel.Yee => AnalysisTagType.RsEl7,
                    DeepSoilFile.eSoilModel.MKZ => settings.hystereticFormulation == HystereticFormulation.Masing
                        ? AnalysisTagType.RsEl2
                        : AnalysisTagType.RsEl3,
                    DeepSoilFile.eSoilModel.GQ_H => settings.hystereticFormulation == HystereticFormulation.Masing
                        ? AnalysisTagType.RsEl4
                        : AnalysisTagType.RsEl5,
                    _ => settings.hystereticFormulation == HystereticFormulation.Masing
                        ? AnalysisTagType.RsEl0
                        : AnalysisTagType.RsEl1
                };
            }
        }
        else if (settings.solutionType == SolutionType.TimeDomain)
        {
            if (settings.analysisMode == AnalysisMode.Linear)
            {
                return AnalysisTagType.RsTl0;
            }

            // Time-domain equivalent-linear runs are not matched and reach the fallback.
            if (settings.analysisMode == AnalysisMode.Nonlinear)
            {
                return settings.defaultSoilModel switch
                {
                    DeepSoilFile.eSoilModel.MKZ => settings.hystereticFormulation == HystereticFormulation.Masing
                        ? AnalysisTagType.RsNl2
                        : AnalysisTagType.RsNl3,
                    DeepSoilFile.eSoilModel.GQ_H => settings.hystereticFormulation == HystereticFormulation.Masing
                        ? AnalysisTagType.RsNl4
                        : AnalysisTagType.RsNl5,
                    _ => settings.hystereticFormulation == HystereticFormulation.Masing
                        ? AnalysisTagType.RsTl0
                        : AnalysisTagType.RsNl1
                };
            }
        }

        // The caller cannot tell this fallback from a real linear frequency-domain result.
        return AnalysisTagType.RsFl0; // Fallback for unsupported configurations
    }

    public static PwpSuffix? GetActivePwpSuffix(IProjectSettings settings)
    {
        // Excess pore pressure is reported only for nonlinear runs. PWP0 means no dissipation;
        // PWP2 means dissipation with both profile ends impermeable; otherwise PWP1.
        if (settings.generateExcessPWP && settings.analysisMode == AnalysisMode.Nonlinear)
        {
            return !settings.enableDissipation
                ? PwpSuffix.PWP0
                : !settings.bottomProfilePermeable && !settings.topProfilePermeable
                    ? PwpSuffix.PWP2
                    : PwpSuffix.PWP1;
        }

        return null;
    }

    public static InputMotionSuffix? GetActiveInputMotionSuffix(IProjectSettings settings)
    {
        // A motion suffix is given only for the finite element solver, and only for the three
        // listed configurations.
        if (settings.solverType == SolverType.FiniteElementMethod)
        {
            if (settings.inputMotionConfiguration == InputMotionConfiguration.UniDirectional)
            {
                return InputMotionSuffix.M1;
            }

            if (settings.inputMotionConfiguration == InputMotionConfiguration.BiDirectional)
            {
                return InputMotionSuffix.M2;
            }

            if (settings.inputMotionConfiguration == InputMotionConfiguration.Triirectional)
            {
                return InputMotionSuffix.M3;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds a label like "RS-TL2". With an FEM motion suffix it becomes "RS-FEM-TL2 -2"; a PWP
    /// suffix then adds " -PWP1".
    /// </summary>
    public static string GetCombinedAnalysisTagString(IProjectSettings settings)
    {
        AnalysisTagType tag = GetActiveAnalysisTag(settings);
        PwpSuffix? pwpSuffix = GetActivePwpSuffix(settings);
        InputMotionSuffix? motionSuffix = GetActiveInputMotionSuffix(settings);

        // Convert the tag back to its string representation (e.g., "RS-FL0")
        var combined = tag.ToString().Replace("Rs", "RS-").Replace("l", "L");

        // Append the input motion suffix if applicable
        if (motionSuffix.HasValue)
        {
            // This replace must run after "Rs" has become "RS-", so it has a marker to match.
            combined = combined.Replace("RS-", "RS-FEM-");
            // Stripping "M" turns the suffix "M2" into "2".
            combined += " -" + motionSuffix.Value.ToString().Replace("M", string.Empty);
        }

        if (pwpSuffix.HasValue)
        {
            combined += " -" + pwpSuffix.Value.ToString(); // Appends " -PWP0", " -PWP1", or " -PWP2"
        }

        return combined;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AnalysisTagUCVM"/> class.
    /// </summary>
    public AnalysisTagUCVM(IProjectSettings settings)
    {
        // Define the Analysis Tags from settings
        AnalysisTags = PopulateSoilModels();

        // Determine the active tag and PWP type
        AnalysisTagType highlightedEnum = GetActiveAnalysisTag(settings);
        // These three highlights drive both the dialog and GetFullDescription, so they must stay
        // consistent with the combined string.
        PwpSuffix? highlightedPwp = GetActivePwpSuffix(settings);
        InputMotionSuffix? highlightedMotion = GetActiveInputMotionSuffix(settings);

        // Highlight the determined tag and PWP type
        HighlightItem(highlightedEnum, highlightedPwp, highlightedMotion);
    }

    /// <summary>
    /// Gets the full description corresponding to the selected AnalysisTagType and PWPType.
    /// </summary>
    public static string GetFullDescription(IProjectSettings settings)
    {
        AnalysisTagType activeAnalysisTag = GetActiveAnalysisTag(settings);
        PwpSuffix? activePwpSuffix = GetActivePwpSuffix(settings);
        InputMotionSuffix? activeMotionSuffix = GetActiveInputMotionSuffix(settings);

        // Separate from the constructor so callers can get the text without creating the dialog.
        var value = GetFullDescription(activeAnalysisTag, activePwpSuffix, activeMotionSuffix);

        return value;
    }

    /// <summary>
    /// Gets the full description corresponding to the selected AnalysisTagType and PWPType.
    /// </summary>
    public static string GetFullDescription(AnalysisTagType? itemToHighlightEnum, PwpSuffix? itemToHighlightPwp, InputMotionSuffix? itemToHighlightInputMotion)
    {
        // Initialize descriptions as nullable strings
        string? tagDescription = null;
        // A null suffix contributes nothing to the text.
        string? pwpDescription = null;
        string? motionDescription = null;

        if (itemToHighlightEnum.HasValue)
            tagDescription = itemToHighlightEnum.Value.GetDescription();

        if (itemToHighlightPwp.HasValue)
            pwpDescription = itemToHighlightPwp.Value.GetDescription();

        if (itemToHighlightInputMotion.HasValue)
            motionDescription = itemToHighlightInputMotion.Value.GetDescription();

        // Combine descriptions based on availability
        string value =string.Empty;
        
        // Check if all three descriptions are available
        if (tagDescription != null && pwpDescription != null && motionDescription != null)
            value = tagDescription + " " + motionDescription.TrimStart('-') +  " " + pwpDescription.TrimStart('-');
        else if (tagDescription != null && pwpDescription != null)
            value = tagDescription + " " + pwpDescription.TrimStart('-');
        else if (tagDescription != null && motionDescription != null)
            value = tagDescription + " " + motionDescription.TrimStart('-');
        // If only one description is available, use it as is

        else if (tagDescription != null)
            value = tagDescription;
        else if (pwpDescription != null)
            value = pwpDescription;
        else if (motionDescription != null)
            value = motionDescription;

        // If only the tag and the motion are present, both are joined. An empty string
        // results only when all three inputs are null.
        return value;
    }

    /// <summary>
    /// Highlights the specified Analysis Tag item and updates the tag and PWP type accordingly.
    /// </summary>
    /// <param name="itemToHighlightEnum">The AnalysisTagType to highlight.</param>
    /// <param name="itemToHighlightPwp">The PWPType to highlight.</param>
    /// <param name="itemToHighlightInputMotion">The InputMotionType to highlight.</param>
    private void HighlightItem(AnalysisTagType? itemToHighlightEnum, PwpSuffix? itemToHighlightPwp, InputMotionSuffix? itemToHighlightInputMotion)
    {
        // Each setter refreshes highlighting, so the list is walked up to three times.
        // AnalysisTags must be filled before this runs.
        HighlightedAnalysisTagType = itemToHighlightEnum;
        HighlightedPwpSuffix = itemToHighlightPwp;
        HighlightedInputMotionSuffix = itemToHighlightInputMotion;
    }

    /// <summary>
    /// Populates the list of soil models based on the provided settings.
    /// </summary>
    /// <returns>A list of <see cref="AnalysisTagItem"/> containing soil models.</returns>
    private List<AnalysisTagItem> PopulateSoilModels()
    {
        // Items follow enum declaration order. Dividers go around RsFl0, before and after RsTl0,
        // and before each suffix group.
        var items = new List<AnalysisTagItem>();
        // Add Analysis Tag Types with dividers between specified enum values
        foreach (AnalysisTagType enumType in Enum.GetValues(typeof(AnalysisTagType)))
        {
            // Adding this before RsTl0 and the one after RsFl0 assumes RsTl0 follows the
            // frequency-domain tags in the enum.
            if (enumType == AnalysisTagType.RsTl0)
            {
                // Add a divider before RsTl0
                items.Add(new AnalysisTagItem("", isSeparator: true)); // Divider
            }

            // Add the Analysis Tag Type item
            items.Add(new AnalysisTagItem(enumType.GetDescription(), isSeparator: false, tagType: enumType));

            if (enumType == AnalysisTagType.RsFl0 || enumType == AnalysisTagType.RsTl0)
            {
                // Add a divider after RsFl0 and RsTl0
                items.Add(new AnalysisTagItem("", isSeparator: true)); // Divider
            }
        }

        // Separators have null type fields, so highlighting never matches them.
        items.Add(new AnalysisTagItem("", isSeparator: true)); // Divider

        foreach (InputMotionSuffix enumType in Enum.GetValues(typeof(InputMotionSuffix)))
        {
            // Add the Input Motion item
            items.Add(new AnalysisTagItem(enumType.GetDescription(), isSeparator: false, inputMotionType: enumType));
        }

        items.Add(new AnalysisTagItem("", isSeparator: true)); // Divider

        // Add PWP Type Options
        foreach (PwpSuffix enumType in Enum.GetValues(typeof(PwpSuffix)))
        {
            items.Add(new AnalysisTagItem(enumType.GetDescription(), isSeparator: false, pwpType: enumType));
        }

        return items;
    }

    /// <summary>
    /// Updates the highlighting of all Analysis Tag items based on the highlighted tag and PWP type.
    /// </summary>
    private void UpdateHighlighting()
    {
        foreach (var item in AnalysisTags)
        {
            // An item is highlighted when its one set type matches the corresponding highlighted
            // value. Null highlights match nothing because of the HasValue checks.
            item.IsHighlighted = ((item.TagType.HasValue &&
                                   item.TagType == HighlightedAnalysisTagType) ||
                                  (item.PwpType.HasValue &&
                                   item.PwpType == HighlightedPwpSuffix)
                                  || (item.InputMotionType.HasValue &&
                                      item.InputMotionType == highlightedInputMotionSuffix));
        }
    }
}
