/*
 * Named data filter: Name raises change notifications, while FilterString is a plain property and
 * raises none.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace LORRAVIA.CommonCode
{
    public partial class DataFilterVM : ObservableObject, IDataFilter
    {
        [ObservableProperty]
        private string name = string.Empty;
        public string FilterString { get; set; } = string.Empty;

        public DataFilterVM()
        {
        }
    }
}
