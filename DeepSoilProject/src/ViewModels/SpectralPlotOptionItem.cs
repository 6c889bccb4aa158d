/*
 * Represents one toggleable spectral plot option tied to a single motion, raising change
 * notifications when its selection changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public class SpectralPlotOptionItem : ObservableObject
    {
        private readonly SpectralPlotOptions _option;
        private bool _isSelected;

        public SpectralPlotOptions Option => _option;

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Rows compare this reference to decide whether a broadcast option list belongs to their
        /// motion.
        /// </summary>
        public IMotion _motion;

        public SpectralPlotOptionItem(SpectralPlotOptions option, IMotion motion, bool isSelected = false, bool isDropdownOpen = false)
        {
            _option = option;
            _isSelected = isSelected;
            _motion = motion;
        }
    }
}
