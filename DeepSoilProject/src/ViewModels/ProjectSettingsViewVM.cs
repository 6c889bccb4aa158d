using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using DeepSoilFile;
using LORRAVIA.CommonCode;
using CommunityToolkit.Mvvm.Messaging;

namespace DeepSoilProject.ViewModels
{
    public class ProjectSettingsViewVM : ViewVM
    {
        IProjectSettings projectSettings;
        IProvideUnits units;
        byte[] backup;

        public ProjectSettingsViewVM(IProjectSettings projectSettings, IProvideUnits units)
        {
            this.projectSettings = projectSettings;
            this.units = units;
            context = new ProjectSettingsDialogVM(projectSettings, units);
        }

        public ProjectSettingsDialogVM context { get; }

        public override ViewState viewType => ViewState.ProjectSettings;

        /// <summary>
        /// Changes the soil model of the soil layers to given.
        /// </summary>
        /// <param name="soilModel">The soil model.</param>
        /// <param name="profileList">The profile list.</param>
        public static void SetAllSoilLayerModels(eSoilModel soilModel, IList<IProfile> profileList)
        {
            // Every layer of every profile gets the model, and the bedrock layer is not touched.
            foreach(var profile in profileList)
            foreach (var layer in profile.soilLayers)
            {
                layer.soilModel = soilModel;
            }
        }

        /// <summary>
        /// Returns the enum's Description attribute text, or the member name when the attribute is
        /// missing.
        /// </summary>
        public static string GetDescription(Enum value)
        {
            var member = value.GetType().GetMember(value.ToString()).FirstOrDefault();
            return member?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }

        #region Change Tracking

        /// <summary>
        /// Saves the initial state. (Captures any desired exit scenario switch states)
        /// </summary>
        public override void SaveInitialState()
        {
            backup = projectSettings.GetByteCopy();
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the current view has had any changes in material to be saved.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [a change has occured in the view]; otherwise, <c>false</c>.
        /// </value>
        public override bool hasChangeOccured
        {
            get
            {
                var currentState = projectSettings.GetByteCopy();
                // If either snapshot is null, the settings are treated as changed.
                if ((currentState != null && backup != null) && SerializeHelper.AreBytesEqual(backup, currentState))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// When overridden in a derived class, whatever any editor has updated can be saved.
        /// </summary>
        public override bool ValidateAndSave()
        {
            // Nothing is applied and true is still returned when there is no active Project.
            var proj = WeakReferenceMessenger.Default.Send<ActiveDocumentViewRequestMessage>().Response?.Project as Project;
            if (proj != null)
            {
                // If multiple profiles are not allowed, keep first one only.
                if (!context.multipleProfiles && proj.profileList.Count > 1)
                {
                    // Only the first profile is kept. The trimmed list is sent so that
                    // ProfilesViewVM rebuilds, and the cast assumes the list holds only ProfileVM
                    // items.
                    IProfile firstProfile = proj.profileList[0];
                    proj.profileList.Clear();
                    proj.profileList.Add(firstProfile);
                    WeakReferenceMessenger.Default.Send(new ProfilesChangedMessage(proj.profileList.Cast<ProfileVM>().Select(x => x.model).ToList(), this));
                }

                // On first save before profiles were viewed, the default model is applied to all
                // layers, including the mean profile, without asking.
                if (!proj.persistentProjectData.bProfilesViewed)
                {
                    SetAllSoilLayerModels(projectSettings.defaultSoilModel, proj.profileList.Concat(new[] { proj.meanProfile }).ToList());
                    proj.persistentProjectData.bProfilesViewed = true;
                }
                else if (context.isFEM)
                {
                    // In FEM mode the default model is always forced onto every layer.
                    SetAllSoilLayerModels(projectSettings.defaultSoilModel, proj.profileList.Concat(new[] { proj.meanProfile }).ToList());
                }
                else if (context.oldSoilModel != context.newSoilModel)
                {
                    // Otherwise the user is asked only when the default model changed, and
                    // declining leaves the layers as they are.
                    var result = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response.ShowOkCancelErrorMessageBox("Default soil model", 
                        $"Default soil model has been changed from {GetDescription(context.oldSoilModel)} to {GetDescription(context.newSoilModel)}. Do you want to apply this change to all layers?");
                    if (result)
                    {
                        SetAllSoilLayerModels(projectSettings.defaultSoilModel, proj.profileList.Concat(new[] { proj.meanProfile }).ToList());
                        context.oldSoilModel = context.newSoilModel;
                    }
                }

                // Set only backup data, view initialization is already done by the widget
                context.oldSoilModel = context.newSoilModel;

                // Checked last so that listeners get the message only for a real settings change,
                // after the layer updates are done.
                if (hasChangeOccured)
                {
                    WeakReferenceMessenger.Default.Send(new ProjectSettingsChangedMessage());
                }
            }
            return true;
        }

        #endregion Change Tracking
    }
}
