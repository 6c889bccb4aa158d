/*
 * Code-behind for the single-motion view user control; its constructor only loads the XAML layout,
 * and there is no other logic.
 */
using DeepSoilProject.ViewModels;
using DeepSoilProject;
using System.Windows;
using System.Windows.Controls;

namespace RSSeismic.View.SingleMotionView
{
    /// <summary>
    /// Interaction logic for SingleMotionViewUC.xaml
    /// </summary>
    public partial class SingleMotionViewUC : UserControl
    {
        public SingleMotionViewUC()
        {
            InitializeComponent();
        }
    }
}
