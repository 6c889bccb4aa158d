/*
 * Document view model for a DeepSoil project, constructed from a project, a name and an icon key.
 * The constructor builds a display-options view model from the project's default data, static
 * strings name the document's views, and the title is always the document name.
 */
using CommunityToolkit.Mvvm.Collections;
using CommunityToolkit.Mvvm.ComponentModel;
using DevExpress.Mvvm.Native;
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using LORRAVIA.CommonCode;
using System;
using System.Timers;
using System.Windows;
using CommunityToolkit.Mvvm.Messaging;
using System.Net.Mime;
using EngineeringUnits;
using Newtonsoft.Json.Linq;
using CommunityToolkit.Mvvm.Input;
using System.ComponentModel.DataAnnotations;

namespace DeepSoilProject
{
    /// <summary>
    /// This is the document viewModel for deepsoil.
    /// </summary>
    public class DeepSoilDocumentViewModel : DocumentViewModel
    {
        public DeepSoilDocumentViewModel(Project project, string name, string iconKey)
        : base(project, name, iconKey)
        {
            // The display options start from the project's default data factory, so each new
            // document opens with the project-wide default display settings rather than empty
            // options.
            displayOptionsVM = new DocumentViewDisplayOptionsVM(project.DefaultDataFactory.GetDefault<DocumentViewDisplayOptions>());
        }

        /// <summary>
        /// These view names are public, mutable static strings shared by every document instance,
        /// so changing one affects all documents.
        /// </summary>
        public static String MOTION_VIEW_NAME = "Motions";
        public static String RESULT_VIEW_NAME = "Results";
        public static String PROFILES_VIEW_NAME = "Profile";
        public static String MEAN_PROFILE_VIEW_NAME = "Mean Profile";
        public static String PROPERTIES_VIEW_NAME = "Properties";
        public static String REALIZED_PROFILES_VIEWNAME = "Profile Generation";
        public static String COMPUTE_VIEW_NAME = "Compute Options";
        public static String PROJECTSETTINGS_VIEW_NAME = "Project Setup";
        public static String DAMPINGDEFINITION_VIEW_NAME = "Damping Formulation";
        private DocumentViewDisplayOptionsVM displayOptionsVM { get; set; }

        /// <summary>
        /// The title has no suffix or decoration and follows any later change to Name.
        /// </summary>
        public override String Title => this.Name; 
    }
}
