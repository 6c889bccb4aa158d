/*
 * The single linear soil model choice, shown as "Linear".
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum eLinearModel
    {
        [Description("Linear")]
        Linear
    }
}
