/*
 * Named view states, each a shared static instance whose Name matches its field name.
 */
namespace DeepSoilProject.ViewModels;

/// <summary>
/// No Equals override, so two states are equal only when they are the same instance.
/// </summary>
public class ViewState
{
    public string Name { get; }

    public ViewState(string name)
    {
        Name = name;
    }

    public static ViewState ProjectSettings = new(nameof(ProjectSettings));
    public static ViewState Profile = new(nameof(Profile));
    public static ViewState MeanProfile = new("MeanProfile");
    public static ViewState RealizedProfiles = new("RealizedProfiles");
    public static ViewState Properties = new(nameof(Properties));
    public static ViewState Motions = new(nameof(Motions));
    public static ViewState Compute = new(nameof(Compute));
    public static ViewState DampingDefinition = new(nameof(DampingDefinition));
    public static ViewState Results = new(nameof(Results));
    public static ViewState None = new(nameof(None));
}
