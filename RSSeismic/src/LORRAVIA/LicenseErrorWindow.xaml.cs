/*
 * Shows a license error message with optional panels for login errors and notes and an
 * active-users link, each appearing only when its setter is given content. The copy link joins the
 * stored message, key/error pairs and notes into one clipboard text, so the setters must run
 * before the user copies. Another link opens the stored per-key sessions in a modal window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;

namespace LORRAVIA
{
    /// <summary>
    /// Interaction logic for LicenseErrorWindow.xaml
    /// </summary>
    public partial class LicenseErrorWindow : Window
    {
        public LicenseErrorWindow(String windowTitle, String mainError)
        {
            this.InitializeComponent();

            // Binding against the window itself lets the markup's bindings resolve to this
            // window's own public properties.
            this.DataContext = this;

            this.Title = windowTitle;

            this.ErrorMsgLabel.Content = mainError;

            // Kept for Hyperlink_CopyError, which puts this message first in the copied text.
            m_main_error = mainError; 
        }
        public class KeyErrorStringPair
        {
            public KeyErrorStringPair(String key, String error_msg)
            {
                this.Key = key;
                this.Error = error_msg;
            }

            public String Key { get; set; }
            public String Error { get; set; }
        }

        private String m_main_error;

        List<KeyErrorStringPair> _listKeyErrorPairs = new List<KeyErrorStringPair>();

        public List<KeyErrorStringPair> listKeyErrorPairs
        {
            get { return _listKeyErrorPairs; }
            set{ _listKeyErrorPairs = value; }
        }


        /// <summary>
        /// The panel shows whenever listKeys has items, but rows are added only when listErrors has
        /// the same count; keys ["A","B"] with errors ["x"] give a visible panel with no rows,
        /// because the old pairs are cleared first.
        /// </summary>
        public void SetLoginErrors(List<String> listKeys = null, List<String> listErrors = null)
        {
            bool bDisplayLogonErrors = (listKeys != null && listKeys.Count > 0);
            this.LoginErrorsStackpanel.Visibility = (bDisplayLogonErrors) ? Visibility.Visible : Visibility.Collapsed;
            if (!bDisplayLogonErrors)
                return;

            this.listKeyErrorPairs.Clear();

            if (listKeys != null && listErrors != null &&
                listKeys?.Count > 0 && listKeys.Count == listErrors.Count)
            {
                for (int i = 0; i < listKeys.Count; i++)
                {
                    this.listKeyErrorPairs.Add(new KeyErrorStringPair(listKeys[i], listErrors[i]));
                }
            }
        }

        private String m_notes = String.Empty;

        public void SetNotes(String notes = "")
        {
            // Only an empty string hides the notes panel; null counts as given and is stored as
            // the notes.
            bool bDisplayNotes = (notes != "");
            this.NotesStackpanel.Visibility = (bDisplayNotes) ? Visibility.Visible : Visibility.Collapsed;
            if (!bDisplayNotes)
                return;

            this.NotesTextBox.Text = notes;
            m_notes = notes;
        }

        Dictionary<String, Dictionary<int, KeySessionInfo>>? m_too_many_users;
        /// <summary>
        /// With a null or empty map the link is hidden, and any map stored by an earlier call is
        /// kept rather than cleared.
        /// </summary>
        public void SetUserSessions( Dictionary<String, Dictionary<int, KeySessionInfo>>? too_many_users)
        {
            bool show = (too_many_users != null && too_many_users.Count > 0);
            this.ShowActiveUsersLink.Visibility = (show) ? Visibility.Visible : Visibility.Collapsed;
            if(show && too_many_users != null)
                this.m_too_many_users = too_many_users;
        }

        /// <summary>
        /// Builds the text as the main error, then a "Login Errors:" section with one tab-separated
        /// key and error line per pair, then a "Notes:" section, each section added only when it
        /// has content and preceded by a blank line; marking the event handled stops the
        /// hyperlink's own navigation.
        /// </summary>
        private void Hyperlink_CopyError(object sender, RequestNavigateEventArgs e)
        {
            String error_dump = m_main_error; 

            if(listKeyErrorPairs.Count > 0) 
            {
                error_dump += "\r\n";
                error_dump += "\r\n";
                error_dump += "Login Errors:\r\n";
                for (int i = 0; i < listKeyErrorPairs.Count; i++)
                {
                    error_dump += (listKeyErrorPairs[i]).Key + "\t" + (listKeyErrorPairs[i]).Error + "\r\n";
                }
            }

            if (m_notes != String.Empty)
            {
                error_dump += "\r\n";
                error_dump += "\r\n";
                error_dump += "Notes:\r\n";
                error_dump += m_notes;
            }

            new LORRAVIA.CommonCode_WPF.Clipboard().SetText(error_dump);

            e.Handled = true;
        }

        private void Hyperlink_OpenACC(object sender, RequestNavigateEventArgs e)
        {
            try 
            {
                // Launching through the shell opens the page in the user's default browser; any
                // failure is shown in a warning box instead of propagating.
                Process.Start(new ProcessStartInfo
                {
                    FileName = "http://localhost:1947/_int_/devices.html",
                    UseShellExecute = true
                });
            }
            catch (Exception ex) 
            {
                MessageBox.Show($"Could not open URL: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Each key's session map becomes a list of its values in the dictionary's enumeration
        /// order, dropping the session ids; with nothing stored, the modal window gets an empty
        /// dictionary.
        /// </summary>
        private void Hyperlink_ShowActiveUsers(object sender, RequestNavigateEventArgs e)
        {
            Dictionary<string, List<KeySessionInfo>> key_sessions = new Dictionary<string, List<KeySessionInfo>>();
            
            if(m_too_many_users != null)
            {
                foreach(String csn in m_too_many_users.Keys)
                {
                    Dictionary<int, KeySessionInfo> sessions = m_too_many_users[csn];
                    List<KeySessionInfo> sessionList= new List<KeySessionInfo>();

                    foreach(int session_id in sessions.Keys)
                    {
                        sessionList.Add(sessions[session_id]);
                    }

                    key_sessions[csn] = sessionList;
                }
            }

            UserSessionsWindow? userSessionsWindow = new UserSessionsWindow
            {
                dictKeySessionInfo = key_sessions
            };
            userSessionsWindow.ShowDialog();
            e.Handled = true;
        }
        private void exitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
