using System.Reflection;

namespace QuasaLia;

public interface IQuasaLiaSubDialogLauncher
{
    // This is just to allow the launching from any QuasaLiaGrid regardless of its context
    object parentWindow { get; }
    /// <summary>
    /// targetPoint is optional.
    /// </summary>
    void LaunchSubDialog(PropertyInfo targetProperty, IQuasaLia quasaLia, object targetPoint = null);
}
