/*
 * Holds the bindable settings of one constant line: whether it shows, its optional value, its
 * label text and label visibility, colour and line style. The toolkit's source generator turns
 * each field into a change-notifying property.
 */
using System.Drawing;
using CommunityToolkit.Mvvm.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public partial class ConstantLineVM : ObservableObject
    {
        [ObservableProperty]
        private bool isVisible = true;

        [ObservableProperty]
        public double? value;
        [ObservableProperty]
        public string label = string.Empty;
        [ObservableProperty]
        public bool labelVisible;
        [ObservableProperty]
        public Color color = Color.Gray;
        [ObservableProperty]
        public LineStyle lineStyle = LineStyle.Solid;
    }
}
