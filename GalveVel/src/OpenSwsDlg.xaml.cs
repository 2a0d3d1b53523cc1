/*
 * Dialog for choosing a workspace file from a WorkspaceListCtrl. The caller reads Filename after
 * the dialog returns true. A load request raised by the list sets Filename and ends the dialog; OK
 * takes the file of a selected entry; Cancel ends with false.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalveVel
{
    /// <summary>
    /// Interaction logic for OpenSwsDlg.xaml
    /// </summary>
    public partial class OpenSwsDlg
    {
        public string Filename { get; set; }

        public WorkspaceListCtrl WsList
        {
            get { return _list; }
        }

        /// <summary>
        /// Created in the constructor but placed into gridWsList and filled only when the window
        /// loads.
        /// </summary>
        WorkspaceListCtrl _list;

        public OpenSwsDlg()
        {
            InitializeComponent();

            _list = new WorkspaceListCtrl();
            _list.LoadRequest += _list_LoadRequest; 
        }

        void _list_LoadRequest(object sender, RoutedEventArgs e)
        {
            // The list raises LoadRequest with LoadRequestArgs, which carry the chosen file path.
            Filename = ((LoadRequestArgs)e).FilePath;

            // Setting DialogResult ends a dialog shown with ShowDialog and becomes its return
            // value.
            DialogResult = true;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            gridWsList.Children.Clear();
            gridWsList.Children.Add(_list);

            // Filled after being added to the grid, so the list is loaded each time the window
            // loads.
            _list.ShowWorkspacesList();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // If no entry is selected, DialogResult is never set and the window stays open.
            foreach (CWorkspaceInfo wsInfo in _list.Workspaces)
            {
                if (wsInfo.IsSelected)
                {
                    Filename = wsInfo.Filename;
                    DialogResult = true;
                }
            }
        }
    }
}
