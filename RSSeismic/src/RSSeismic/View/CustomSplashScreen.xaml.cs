using DevExpress.Xpf.Core;
using System;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for SplashScreenWindow.xaml
    /// </summary>

    public partial class CustomSplashScreen : SplashScreenWindow
    {
        public CustomSplashScreen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilt on every read from the current year and never cached.
        /// </summary>
        public string CopyrightText { get { return string.Format("© {0} Dallatix Inc.", DateTime.Now.Year.ToString()); }  }
    }
}
