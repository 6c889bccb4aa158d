/*
 * Tracks progress of one profile being processed layer by layer and exposes a format string whose
 * placeholder a view fills with the percentage. Setting Message or Progress also raises a change
 * for DisplayFormatString, so the displayed text refreshes from either update.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace DeepSoilProject.ViewModels;

public partial class AutoProfileStatusVM(string profileName, int totalLayers) : ObservableObject
{
    public string ProfileName { get; } = profileName;

    public int TotalLayers { get; } = totalLayers;

    /// <summary>
    /// Returns a composite format with {0:0} left for the progress value; the doubled braces in the
    /// interpolated string produce literal braces. Example: progress 50 and message "Layer 3" give
    /// "{0:0}% (Layer 3)", and a 45-character message is cut to 40 characters plus an ellipsis.
    /// </summary>
    public string DisplayFormatString
    {
        get
        {
            if (Progress == 0 && String.IsNullOrWhiteSpace(Message))
            {
                return "{0:0}%";
            }
            else
            {
                var maxDisplayStrLength = 40;
                var message = Message.Length > maxDisplayStrLength
                    ? Message.Substring(0, maxDisplayStrLength) + "…"
                    : Message;
                return $"{{0:0}}% ({message})";
            }
        }
    }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DisplayFormatString))]
    private string message = string.Empty;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DisplayFormatString))]
    private int progress = 0;

    /// <summary>
    /// Integer arithmetic truncates: 1 of 3 layers gives 100 / 3 = 33, and the layer count equal to
    /// TotalLayers gives 100.
    /// </summary>
    public void UpdateProgress(int layersNum)
    {
        Progress = layersNum * 100 / TotalLayers;
    }

    public void UpdateMessage(string message)
    {
        Message = message;
    }
}
