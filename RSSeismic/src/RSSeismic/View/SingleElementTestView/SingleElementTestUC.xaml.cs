/*
 * Code-behind for the single-element test user control; its constructor only loads the XAML
 * layout, leaving behavior to markup.
 */
using DeepSoilProject;
using DeepSoilProject.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace RSSeismic.View.SingleElementTestView
{
    /// <summary>
    /// Interaction logic for SingleElementTestUC.xaml
    /// </summary>
    public partial class SingleElementTestUC : UserControl
    {
        public SingleElementTestUC()
        {
            InitializeComponent();
        }
    }
}
