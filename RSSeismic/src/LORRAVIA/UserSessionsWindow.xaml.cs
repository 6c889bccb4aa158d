/*
 * Code-behind for a WPF window that binds to itself to show lists of key session info grouped by
 * string key.
 */
using Aladdin.HASP.Envelope;
using RSSeismic;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace LORRAVIA
{
    public partial class UserSessionsWindow : Window
    {
        private Dictionary<String, List<KeySessionInfo>> _dictKeySessionInfo = new Dictionary<String, List<KeySessionInfo>>();
        public UserSessionsWindow()
        {
            InitializeComponent();

            // Lets XAML bindings reach dictKeySessionInfo by its property path.
            this.DataContext = this;
            // Runs after InitializeComponent, which creates LicenseCombo.
            this.LicenseCombo.SelectedIndex = 0;
        }

        public Dictionary<String, List<KeySessionInfo>> dictKeySessionInfo
        {
            get { return _dictKeySessionInfo; }
            set { _dictKeySessionInfo = value;}
        }
    }
}
