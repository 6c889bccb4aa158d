/*
 * Runs the project page of the RSLog import wizard, where the user picks one project from a list
 * filled either from the web with a login token or from a JSON export file. Both loaders clear the
 * list first; on failure they show a notification, leave the list empty and return false. On
 * success they fill the list and raise notifications for the label and the navigation flags. Next
 * is allowed only when a selected project has at least one test hole, and moving forward calls the
 * OnLoadTestHoles callback. Changing the filter flag raises OnApplyFilter so that subscribers can
 * filter the list.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using Dallatix.ImportRSLog;
using LORRAVIA.CommonCode;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Login = Dallatix.ImportRSLog.ImportRSLog.Login;


namespace DeepSoilProject.ViewModels
{
    public partial class ImportRSLogProjectSelectionVM : ObservableObject, IWizardPageBase, ISupportWizardNextCommand
    {
       
        public string Description => "Select a project to import";
        public string Header => "Projects";
        public bool CanBack => true;
        public bool CanCancel => true;
        public bool CanFinish => false;

        /// <summary>
        /// A null selection makes the comparison false, and so does a project with 0 test holes;
        /// for example, a project reporting 3 test holes enables Next.
        /// </summary>
        public bool CanNext => ProjectList.Any() && SelectedProject?.TotalTestholes>0;
        public bool ShowBack => true;
        public bool ShowCancel => true;
        public bool ShowFinish => false;
        public bool ShowNext => true;

        public bool CanGoForward => CanNext;

        public object GoToPage { get; set; } = null;

        public ObservableCollection<RSLogProject> ProjectList { get; private set; } = new ObservableCollection<RSLogProject>();
        /// <summary>
        /// Called with no return value when the wizard moves forward, so this page never cancels
        /// the move itself.
        /// </summary>
        public  Action OnLoadTestHoles;

        /// <summary>
        /// Starts true; the property below raises OnApplyFilter only when the value actually
        /// changes.
        /// </summary>
        public bool _showOnlyProjectsWithTestHoles =true;

        public ImportRSLogProjectSelectionVM()
        {
        }
        /// <summary>
        /// Notifies on every set, even with the same value, so the label and both navigation flags
        /// always refresh after a selection.
        /// </summary>
        public RSLogProject SelectedProject
        {
            get => _selectedProject;
            set
            {
                _selectedProject = value;
                OnPropertyChanged(nameof(SelectedProject));
                OnPropertyChanged(nameof(NumberOfTestHolesLabel));
                OnPropertyChanged(nameof(CanNext));
                OnPropertyChanged(nameof(CanGoForward));
            }
        }
        private RSLogProject _selectedProject;

    

        public string NumberOfTestHolesLabel
        {
            get
            {
                // With projects listed but none selected, the null-conditional yields null and the
                // text ends right after "Number of test holes defined: ".
                if(ProjectList.Any())
                    return "Number of test holes defined: " + SelectedProject?.TotalTestholes.ToString();
                else
                    return  "No projects listed.";
            }
            
        } 

        public bool ShowOnlyProjectsWithTestHoles
        {
            get => _showOnlyProjectsWithTestHoles;
            set {
                if (_showOnlyProjectsWithTestHoles != value)
                {
                    _showOnlyProjectsWithTestHoles = value;
                    OnPropertyChanged(nameof(ShowOnlyProjectsWithTestHoles));
                    // This class does not filter ProjectList itself; the filtering is left to the
                    // event's subscribers.
                    OnApplyFilter?.Invoke();
                }
            }
        }
        
        public event Action OnApplyFilter;

        public void OnGoForward(CancelEventArgs e)
        {
            OnLoadTestHoles?.Invoke();
            return;

        }
        
        public bool UpdateProjectListFromWeb(string rsLogServer, Login login)
        {

            // Cleared first, so any failure below leaves an empty list, which makes CanNext false.
            ProjectList.Clear();

            // A missing login is reported before any request is sent.
            if (login == null)
            {
                RSLogUiNotify.Error("RSLog", "Null login response");
                return false;
            }


            // obtain the project list using the token
            IList<RSLogProject> proj;
            try
            {
                proj = Task.Run(async () =>{
                    // Blocks on the project-list request, authorised with the token type and
                    // access token taken from the login.
                    return await DeepSoilRSLog.RequestAndParseProjectListResponse(rsLogServer, login.TokenType, login.AccessToken);
                    }).Result; 
            }
            catch (Exception ex)
            {
                RSLogUiNotify.Error("RSLog", "Could not obtain project list. " + ex.Message);
                return false;
            }

            // A null or empty list is treated as a failure with its own message, which is separate
            // from request errors.
            if (proj is null || proj.Any() is false)
            {
                RSLogUiNotify.Error("RSLog", "No projects defined.");
                return false;
            }

            // Items are added one at a time, and each Add raises a collection-change notification.
            foreach (var p in proj)
                ProjectList.Add(p);

            // These computed properties read ProjectList, which does not notify them, so they are
            // refreshed explicitly.
            OnPropertyChanged(nameof(NumberOfTestHolesLabel));
            OnPropertyChanged(nameof(CanNext));
            OnPropertyChanged(nameof(CanGoForward));
            return true;

        }

        public bool UpdateProjectListFromFile(string filename)
        {
            ProjectList.Clear();

            JArray projectJsonArray;
            try
            {
                // Reading and parsing errors are both reported with the exception message under
                // the "Import error" caption.
                projectJsonArray = DeepSoilRSLog.ReadJSONParseTokenArray(filename);
            }
            catch (Exception ex)
            {
                RSLogUiNotify.Error("Import error", ex.Message);
                return false;
            }
          
            List<RSLogProject> projects = new List<RSLogProject>(); 

            try  // parse the projects
            {
                // Each array item has its project section extracted and parsed; null parse results
                // are skipped, and one exception aborts the whole file so that nothing is added.
                foreach(JToken item in projectJsonArray)
                {
                    // Extract the project information section from each JSON item
                    var projectJson = DeepSoilRSLog.GetProjectSection(item);

                    // Parse the project information from the extracted JSON section
                    var project = DeepSoilRSLog.ParseProjectFromProjectToken(projectJson);

                    // Add parsed project to the projects list
                    

                    if (project != null)
                        projects.Add(project);
                }
            }
            catch (Exception ex)
            {
                
                RSLogUiNotify.Error("RSLog", "Could not obtain project list. " + ex.Message);
                return false;
            }

            // A file in which every item parsed to null counts as having no projects.
            if (projects is null || projects.Any() is false)
            {
                RSLogUiNotify.Error("RSLog", "No projects defined.");
                return false;
            }

            foreach (var p in projects)
                ProjectList.Add(p);

            // Same refresh as after the web load, for the same reason.
            OnPropertyChanged(nameof(NumberOfTestHolesLabel));
            OnPropertyChanged(nameof(CanNext));
            OnPropertyChanged(nameof(CanGoForward));

            return true;
        }

    }
}
