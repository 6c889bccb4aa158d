/*
 * Code-behind for a user control; the constructor only initializes the component defined in its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace RSSeismic.View.EstimateKappaView
{
    /// <summary>
    /// Interaction logic for EstimateKappaUC.xaml
    /// </summary>
    public partial class EstimateKappaUC : UserControl
    {
        public EstimateKappaUC()
        {
            InitializeComponent();
        }
    }
}
