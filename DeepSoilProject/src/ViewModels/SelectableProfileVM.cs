/*
 * Two wrappers give a profile or a motion an IsSelected flag with change notification. The wrapped
 * object's name, and for a motion its color, are passed through unchanged.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilProject.Calculators;
using System.Drawing;

namespace DeepSoilProject.ViewModels
{
    // Wrapper class
    public class SelectableProfileVM : ObservableObject
    {
        private bool isSelected;

        public SelectableProfileVM(IProfile profile)
        {
            Profile = profile;
        }

        public bool IsSelected
        {
            get { return isSelected; }
            // The setter raises PropertyChanged on every assignment, even when the value does not
            // change.
            set
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Read from the wrapped profile on each access; no change notification is raised for it.
        /// </summary>
        public string Name => Profile.Name;

        public IProfile Profile { get; }
    }

    // Wrapper class
    public class SelectableMotionVM : ObservableObject
    {
        private bool isSelected;

        public SelectableMotionVM(IMotion motion)
        {
            Motion = motion;
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public string Name => Motion.Name;
        public Color Color => Motion.Color;
        public IMotion Motion { get; }
    }
}
