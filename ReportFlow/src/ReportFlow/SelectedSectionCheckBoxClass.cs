using System.ComponentModel;
using DevExpress.XtraReports.UI;

namespace ReportFlow
{
    /// <summary>
    /// One entry of the previewer's section list: a section report, its name and whether it is shown. Sections start
    /// shown. Two entries are equal when name and shown state are equal.
    /// </summary>
    public class SelectedSectionCheckBoxClass : INotifyPropertyChanged
    {
        private bool _is_checked = true;

        public XtraReport report;

        /// <param name="previewer">The previewer whose section list holds the entry.</param>
        public SelectedSectionCheckBoxClass(XtraReport xr, ReportFlow_3 previewer)
        {
            report = xr;
            Name = xr.Name;
        }

        public string Name { get; }

        public bool IsChecked
        {
            get { return _is_checked; }
            set { if (_is_checked != value) { _is_checked = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked")); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public SelectedSectionCheckBoxClass Clone()
        {
            return new SelectedSectionCheckBoxClass(report, null) { IsChecked = IsChecked };
        }

        public override bool Equals(object obj)
        {
            return obj is SelectedSectionCheckBoxClass other && other.Name == Name && other.IsChecked == IsChecked;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Name, IsChecked);
        }
    }
}
