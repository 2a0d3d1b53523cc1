/*
 * Window that hosts an AnnotationPropsCtrl for one viewer and forwards calls to it. The control is
 * created in the constructor but placed in gridMain only when the window loads. Apply and OK
 * commit the edits through the control; Cancel only closes, though font changes made through the
 * font button have already been written to the annotation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Drawing.Imaging;
using NorveZo;


namespace GalveVel.Annotations
{
    /// <summary>
    /// Interaction logic for AnnotationPropsDlg.xaml
    /// </summary>
    public partial class AnnotationPropsDlg : Window
    {
        public AnnotationPropsCtrl AnnProps;
        public WSViewCtrl Viewer;

        public OIAnnotationObj CurrentAnnObj;
        
        // =======================================
        // Constructor
        // =======================================
        public AnnotationPropsDlg(WSViewCtrl viewer)
        {
            InitializeComponent();

            // The same viewer is passed to the hosted control, which reports applied changes back
            // to it.
            this.Viewer = viewer;

            // Create Annotation Control
            AnnProps = new AnnotationPropsCtrl(Viewer);
        }


        // =================================
        // Local functions
        // =================================
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Adds the control once the window's visual tree exists.
            gridMain.Children.Add(AnnProps);
        }

        // ==============================================
        // Set the object to work on
        // PARAMETERS:
        //      OIAnnotationObj pObject
        // ==============================================
        public void SetAnnObject(OIAnnotationObj pObj)
        {
            // The control reloads its widgets here, and the next line reloads them again from the
            // same object.
            AnnProps.SetAnnObject(pObj);
            AnnProps.UpdateGUI();
        }

        // ==============================================
        // Update Annotation object.
        // ==============================================
        public void Apply()
        {
            AnnProps.Apply();
        }

        // ==============================================
        // User control functions
        // ==============================================
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            Apply();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Edits are committed before the window closes.
            Apply();
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without calling Apply, so unapplied edits in the control are dropped.
            this.Close();
        }


    }
}
