/*
 * Shows the progress of loading a workspace: the workspace file name, the current step, and a
 * percentage shown both as text and on a progress bar. SetAction and SetProgress call UpdateLayout
 * after changing content, so measure and arrange run at once instead of waiting for the next
 * layout pass.
 */
using System.Windows;
using System.Windows.Media;
using WPF = System.Windows.Controls;
using DRW = System.Drawing;
using DRWI = System.Drawing.Imaging;
using SIO = System.IO;
using System.Windows.Controls;
using System.Globalization;

namespace GalveVel
{
    public partial class LoadWorkspaceProgressDlg : Window
    {
        //-----------------------------------------------------
        public LoadWorkspaceProgressDlg()
        {
            InitializeComponent();
        }

		//-----------------------------------------------------
        public void SetWorkspace(string SwsFile)
        {
			labelSws.Content = SwsFile;
        }

		//-----------------------------------------------------
        public void SetAction(string sText)
        {
            labelAction.Content = sText;
			UpdateLayout();
        }

        //-----------------------------------------------------
        public void SetProgress(double percent)
        {
            // F0 rounds to no decimal places, so 42.6 becomes "43%".
            labelProgress.Content = percent.ToString("F0", CultureInfo.CurrentCulture) + "%";
            progress.Value = percent;
			labelProgress.UpdateLayout();
			progress.UpdateLayout();
        }

	}  // END class LoadWorkspaceProgressDlg
}
