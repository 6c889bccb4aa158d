/*
 * Tracks which workflow section a navigation menu shows, and which section buttons are visible or
 * enabled. Each boolean section property maps to one ViewState value and goes through the
 * viewState setter. Before leaving a section, that setter asks the current view to validate and
 * save, and it keeps the old section if the view refuses. SetViews supplies the IValidateView
 * list, and activeView looks up the entry that matches the current state. Button visibility is
 * recomputed whenever a project settings, workflow tab visibility or motion selection message
 * arrives, by querying project settings and the motion list through the messenger.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using LORRAVIA.CommonCode;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    public partial class HamburgerMenuVM : ObservableObject
    {
        #region Private Data Members
        /// <summary>
        /// Holds only the content view models that implement IValidateView. It stays null until
        /// SetViews runs, so activeView is null before then.
        /// </summary>
        private IList<IValidateView> views;
        /// <summary>
        /// Backing field for viewState, written only by the viewState setter once validation
        /// passes.
        /// </summary>
        private ViewState viewState_ = ViewState.None;
        #endregion

        #region Additional Observed Properties (MVVM)
        /// <summary>
        /// True only when the project's solution type is time domain; see UpdateButtonVisibility.
        /// </summary>
        [ObservableProperty()]
        private bool isDampingVisible = false;

        /// <summary>
        /// True only when damping is visible and at least one motion in the motion list is
        /// selected.
        /// </summary>
        [ObservableProperty()]
        private bool isDampingEnable = false;
        /// <summary>
        /// Mirrors the project's automaticProfileGeneration setting.
        /// </summary>
        [ObservableProperty()]
        private bool isRealizedProfilesVisible = false;

        /// <summary>
        /// Switches between the singular and plural label depending on the project's
        /// multipleProfiles setting.
        /// </summary>
        [ObservableProperty()]
        private string profileName = "Profile";
        #endregion

        #region Constructor
        public HamburgerMenuVM()
        {
            // Goes through the setter. With no views yet there is no active view, and a target of
            // None skips validation, so this just stores None and raises notifications.
            viewState = ViewState.None;

            // All three registrations re-run the same visibility refresh. Weak registration lets
            // this instance be collected without unregistering.
            WeakReferenceMessenger.Default.Register<ProjectSettingsChangedMessage>(this, (r, m) =>
            {
                UpdateButtonVisibility();
            });

            WeakReferenceMessenger.Default.Register<WorkFlowTabVisibilityUpdated>(this, (r, m) =>
            {
                UpdateButtonVisibility();
            });

            WeakReferenceMessenger.Default.Register<MotionListSelectedChangedMessage>(this, (r, m) =>
            {
                UpdateButtonVisibility();
            });
        }

        private void UpdateButtonVisibility()
        {
            try
            {
                // Both requests are sent first only to check that a recipient answered. Reading
                // Response on an unanswered request message throws, so the responses are read only
                // after both checks pass.
                ProjectSettingsRequestMessage message = WeakReferenceMessenger.Default.Send<ProjectSettingsRequestMessage>();
                MotionListRequestMessage motionListRequestMessage = WeakReferenceMessenger.Default.Send<MotionListRequestMessage>();

                if (message.HasReceivedResponse && motionListRequestMessage.HasReceivedResponse)
                {
                    // Sends both requests again and reads the fresh responses; the first pair of
                    // messages served only the HasReceivedResponse check.
                    IProjectSettings response = WeakReferenceMessenger.Default.Send<ProjectSettingsRequestMessage>().Response;
                    IList<IMotion> responseMotions = WeakReferenceMessenger.Default.Send<MotionListRequestMessage>().Response;

                    IsDampingVisible = response.solutionType == SolutionType.TimeDomain;
                    // Reset first so it stays false unless the loop finds a selected motion.
                    // Example: a time-domain project with no selected motions shows the damping
                    // button but leaves it disabled, while any other solution type hides it and
                    // never scans the motions.
                    IsDampingEnable = false;

                    ProfileName = response.multipleProfiles ? "Profiles" : "Profile";

                    if (IsDampingVisible)
                    {
                        foreach (var motion in responseMotions)
                        {
                            if (motion.isSelected)
                            {
                                IsDampingEnable = true;
                                // One selected motion is enough, so the scan stops at the first
                                // one.
                                break;
                            }
                        }
                    }

                    IsRealizedProfilesVisible = response.automaticProfileGeneration;
                }
                else
                {
                    // When either source gives no answer, the optional buttons are hidden;
                    // IsDampingEnable and ProfileName keep their previous values.
                    IsDampingVisible = false;
                    IsRealizedProfilesVisible = false;
                }
            }
            catch (Exception)
            {
                // Any exception thrown during the refresh hides the same two buttons instead of
                // propagating.
                IsDampingVisible = false;
                IsRealizedProfilesVisible = false;
            }
        }

        public void SetViews(IList<IDocumentViewModel> views)
        {
            // Keeps only view models whose ContentViewModel implements IValidateView, in their
            // original order, and drops the rest.
            this.views = views.Where(x => x.ContentViewModel is IValidateView).Select(x => x.ContentViewModel as IValidateView).ToList();
        }
        #endregion

        #region Observed Properties (MVVM)
        /// <summary>
        /// The only path for changing sections. Re-selecting the current section only re-raises
        /// notifications. Moving to any section other than None requires the active view's
        /// ValidateAndSave to succeed. On failure the view's error message is shown, the state is
        /// left unchanged, and notifications are raised so bound flags return to the actual state.
        /// </summary>
        public ViewState viewState
        {
            get
            {
                return viewState_;
            }
            protected set
            {
                if (activeView?.viewType == value)
                {
                    NotifyAllStates();
                    return;
                }

                if (value != ViewState.None)
                {
                    // A false result blocks the switch. With no active view the comparison is
                    // against null, which is not false, so the switch proceeds.
                    if (activeView?.ValidateAndSave() == false)
                    {
                        IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;

                        string message = activeView.GetErrorMessage();

                        if (!string.IsNullOrEmpty(message))
                        {
                            // An empty message skips the dialog, but the switch is still blocked.
                            dialogLauncher.ShowErrorMessageBox("Error", message);
                        }

                        NotifyAllStates();
                        return;
                    }
                }

                viewState_ = value;

                // activeView now resolves against the new state, so this records the starting
                // state of the view being entered, not the one just left.
                activeView?.SaveInitialState();

                NotifyAllStates();
            }
        }
        
        public IValidateView activeView
        {
            get
            {
                // views may be null before SetViews, and the ?. chain then yields null. If several
                // views share a viewType, the first one wins.
                if (viewState is null)
                {
                    return null;
                }
                return views?.FirstOrDefault(v => v?.viewType == viewState);
            }
        }

        public void NotifyAllStates()
        {
            // Also called when the state did not change, so toggles the user flipped are re-read
            // and return to the real state.
            OnPropertyChanged(nameof(isProjectSettings));
            OnPropertyChanged(nameof(isProfile));
            OnPropertyChanged(nameof(isProperties));
            OnPropertyChanged(nameof(isMeanProfile));
            OnPropertyChanged(nameof(isRealizedProfiles));
            OnPropertyChanged(nameof(isResults));
            OnPropertyChanged(nameof(isCompute));
            OnPropertyChanged(nameof(isMotions));
            OnPropertyChanged(nameof(isDampingDefinition));
            OnPropertyChanged(nameof(viewState));
        }

        public bool IsNoneState
        {
            get
            {
                return viewState == ViewState.None;
            }
            // Only true changes the state and false is ignored, so clearing a flag never changes
            // the section by itself. Every is* property below follows the same pattern.
            set
            {
                if (value)
                {
                    viewState = ViewState.None;
                }
            }
        }


        public bool isProjectSettings
        {
            get
            {
                return viewState == ViewState.ProjectSettings;
            }
            set
            {
                if (value)
                {
                    viewState = ViewState.ProjectSettings;
                }
            }
        }

        public bool isProfile
        {
            get
            {
                return viewState == ViewState.Profile;
            }
            set
            {
                if (value)
                {
                    viewState = ViewState.Profile;
                }
            }
        }

        public bool isProperties
        {
            get
            {
                return viewState == ViewState.Properties;
            }
            set
            {
                if (value)
                {
                    viewState = ViewState.Properties;
                }
            }
        }

        public bool isMeanProfile
        {
            get
            {
                return viewState == ViewState.MeanProfile;
            }
            set
            {
                if (value)
                {
                    viewState = ViewState.MeanProfile;
                }
            }
        }

        public bool isRealizedProfiles
        {
            get
            {
                return viewState == ViewState.RealizedProfiles;
            }
            set
            {
                if (value)
                {
                    viewState = ViewState.RealizedProfiles;
                }
            }
        }

        public bool isMotions
        {
            get
            {
                return viewState == ViewState.Motions;
            }
            set
            {
                if (value)
                {
                    viewState = ViewState.Motions;
                }
            }
        }

        public bool isDampingDefinition
        {
            get
            {
                return viewState == ViewState.DampingDefinition;
            }
            set
            {
                if (value)
                {
                    viewState = ViewState.DampingDefinition;              
                }
            }
        }

        public bool isCompute
        {
            get
            {
                return viewState == ViewState.Compute;
            }
            set
            {
                if (value)
                {
                    viewState = ViewState.Compute;
                }
            }
        }

        public bool isResults
        {
            get
            {
                return viewState == ViewState.Results;
            }
            set
            {
                if (value)
                {
                    viewState = ViewState.Results;
                }
            }
        }
        #endregion
    }
}
