/*
 * Window that shows an AnnotationListCtrl for a viewer; UpdateGUI refreshes the list and then
 * makes it the only child of gridAnn, so it can be called repeatedly.
 */
using System.Windows.Controls;
using NorveZo;

namespace GalveVel.Annotations
{
    /// <summary>
    /// Interaction logic for AnnotationsListWin.xaml
    /// </summary>
    public partial class AnnotationsListWin
    {
        private AnnotationListCtrl _AnnList;

        public AnnotationsListWin(WSViewCtrl viewer)
        {
            InitializeComponent();

            _AnnList = new AnnotationListCtrl(viewer);
        }

        public void UpdateGUI()
        {
            _AnnList.UpdateGUI();
            
            // Clearing first detaches the control, since WPF rejects adding an element to a panel
            // that already holds it.
            gridAnn.Children.Clear();
            gridAnn.Children.Add(_AnnList);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            
        }
    }
}
