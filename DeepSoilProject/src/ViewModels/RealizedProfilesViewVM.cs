using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoil;
using DeepSoilFile;
using DeepSoilProject.Helpers;
using LORRAVIA.CommonCode;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// View Model for Realized profiles view. Extends <see cref="ProfilesViewVM"/>
    /// </summary>
    public partial class RealizedProfilesViewVM : ProfilesViewVM
    {
        /// <summary>
        /// Text of the generate button
        /// </summary>
        [ObservableProperty()]
        string generateButtonText = string.Empty;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RealizedProfilesViewVM(IList<IProfile> soilProfiles, IProvideUnits units, IProjectSettings projectSettings, ISoilLayerCreator soilLayerCreator, IProfile meanProfile, DefaultFactory defaultFactory)
            : base(soilProfiles, units, projectSettings, soilLayerCreator, defaultFactory)
        {
            // The mean profile is the source used for generation; when it is null, the button only
            // resets.
            this.meanProfile = meanProfile;
            var settings = projectSettings.profileGenerationSettings;
            profileSettingsVM = new AutoProfileGenerationUCVM(settings, units);
            // The button text starts from the stored generation state so it matches settings
            // loaded from the project.
            GenerateButtonText = GetGenerateButtonText(this.HasBeenGenerated);
        }

        /// <summary>
        /// Formats a list of error messages into a single message
        /// </summary>
        public static string FormatErrorMessage(IList<string> errors, int maxErrorsToShow = 5, string prefix = "")
        {
            // With no errors only the prefix comes back, which may be empty.
            if (errors == null || errors.Count == 0)
                return prefix;

            var errorsToShow = errors.Take(maxErrorsToShow).ToList();
            string message = prefix;
            if (!string.IsNullOrEmpty(prefix))
                message += "\n";
            message += string.Join("\n", errorsToShow);

            // With 8 errors and the default limit of 5, the text lists 5 and ends with "... and 3
            // more error(s).".
            if (errors.Count > maxErrorsToShow)
                message += $"\n... and {errors.Count - maxErrorsToShow} more error(s).";

            return message;

        }
        /// <summary>
        /// Gets the <see cref="AutoProfileGenerationUCVM"/>
        /// </summary>
        public AutoProfileGenerationUCVM profileSettingsVM { get; set; }

        /// <summary>
        /// Gets the multiple profiles flag based on whether the option is enabled in settings and whether profiles have been generated
        /// </summary>
        public override bool MultipleProfiles => projectSettings.multipleProfiles && HasBeenGenerated;

        /// <summary>
        /// Gets or sets whether the profiles have been generated, updating the generate button text
        /// </summary>
        public bool HasBeenGenerated
        {
            // The generation state lives in the settings view model, so this property only
            // forwards it.
            get => profileSettingsVM.HasBeenGenerated;

            set
            {
                profileSettingsVM.HasBeenGenerated = value;
                this.GenerateButtonText = GetGenerateButtonText(this.HasBeenGenerated);
                OnPropertyChanged(nameof(HasBeenGenerated));
                // MultipleProfiles depends on this flag, so it is notified as well.
                OnPropertyChanged(nameof(MultipleProfiles));
            }
        }


        /// <summary>
        /// Overrides the base method
        /// </summary>
        public override void SaveInitialState()
        {
            // Nothing to do
        }

        /// <summary>
        /// Overrides the base method
        /// </summary>
        public override bool ValidateAndSave()
        {
            // Only writes layer edits back into the models; nothing is validated, so this always
            // reports success.
            GetProfileModels();

            return true;
        }

        public IProfile meanProfile { get; }

        /// <summary>
        /// Override to return the view type
        /// </summary>
        public override ViewState viewType => ViewState.RealizedProfiles;

        /// <summary>
        /// Used by external classes to update the text for the Generate button
        /// </summary>
        public static string GetGenerateButtonText(bool hasBeenGenerated)
        {
            if (hasBeenGenerated == false)
            {
                return "Generate profiles";
            }
            else
            {
                return "Reset generated profiles";
            }
        }

        /// <summary>
        /// Replaces the profiles with a new randomized set generated by <see cref="GenerateProfiles"/>
        /// </summary>
        [RelayCommand]
        void GenerateOrResetProfiles()
        {
            // The reset branch also runs when no mean profile exists, even if nothing has been
            // generated yet.
            if (this.HasBeenGenerated == false && meanProfile != null)
            {
                GenerateProfiles();
            }
            else
            {
                // Resetting only clears the flag and notifies; the current profiles stay in the
                // list.
                HasBeenGenerated = false;
                WeakReferenceMessenger.Default.Send(new AutomaticProfileGeneratorMessage(HasBeenGenerated));
            }
        }

        /// <summary>
        /// Generate randomized realized profiles and add them to <see cref="soilProfiles"/>
        /// </summary>
        public void GenerateProfiles()
        {
            // First validate the mean profile
            if (!MeanProfileViewVM.CheckMeanProfile(meanProfile, projectSettings, out var errorMessages))
            {
                string errorList = FormatErrorMessage(errorMessages, 5, "Mean profile is not set up correctly. Please check the following errors:");
                WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowErrorMessageBox("Error", errorList);
            }
            else
            {
                var actionHandler = WeakReferenceMessenger.Default.Send(new AutoProfileGenerationActionHandlerRequestMessage()).Response;
                if (actionHandler != null)
                {
                    // This is a temporary random number generator that is not tied to a seed, only to initialize the finished RNG.
                    RandomNumberGenerator temporaryRNG = new RandomNumberGenerator(int.MaxValue);
                    // Runs once generation completes; the list is replaced and the flag and
                    // messages are set only when at least one profile results.
                    Action<IList<IProfile>> assignAction = generatedProfiles =>
                    {
                        soilProfiles.Clear();
                        foreach (var profile in generatedProfiles)
                            soilProfiles.Add(profile);
                        IList<Profile> realizedProfiles = GetProfileModels();

                        if (realizedProfiles.Any())
                        {
                            HasBeenGenerated = true;
                            // Listeners get the new profiles before the generation flag message,
                            // and this view skips its own profiles message.
                            WeakReferenceMessenger.Default.Send(new ProfilesChangedMessage(realizedProfiles, this));
                            WeakReferenceMessenger.Default.Send(new AutomaticProfileGeneratorMessage(HasBeenGenerated));
                            RebuildProfiles(realizedProfiles);
                        }
                    };
#pragma warning disable CA1416 // Not available for Mac or Linux.
                    AutoProfileGenerationFunctions.CreateProfilesWithProgress(defaultFactory, profileSettingsVM, meanProfile, temporaryRNG, units, actionHandler, assignAction);
#pragma warning restore CA1416
                }
            }
        }
    }
}
