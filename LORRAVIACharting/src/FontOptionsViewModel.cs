/*
 * Wraps one FontOptions object for editing: each property reads from and writes straight into it
 * and raises a change notification under its own name. Several wrappers may share one FontOptions,
 * as XYChartOptionsViewModel and AxisOptionsViewModel do for axis title fonts, and each notifies
 * only its own listeners.
 */
using System.ComponentModel;

namespace LORRAVIA.Charting
{
	public class FontOptionsViewModel : ViewModelBase, IFontOptions
    {
        private FontOptions model;

        public FontOptionsViewModel(FontOptions model)
        {
            // Not null-checked; with a null model every getter and setter throws.
            this.model = model;
        }

        [DisplayName("Italic")]
        public bool Italic { get => model.Italic; set { model.Italic = value; NotifyPropertyChanged("Italic"); } }

        [DisplayName("Bold")]
        public bool Bold { get => model.Bold; set { model.Bold = value; NotifyPropertyChanged("Bold"); } }

        [DisplayName("Underlined")]
        public bool Underlined { get => model.Underlined; set { model.Underlined = value; NotifyPropertyChanged("Underlined"); } }

        [DisplayName("Font size")]
        public double FontSize { get => model.FontSize; set { model.FontSize = value; NotifyPropertyChanged("FontSize"); } }

        [DisplayName("Font name")]
        public string FontName { get => model.FontName; set { model.FontName = value; NotifyPropertyChanged("FontName"); } }
    }
}
