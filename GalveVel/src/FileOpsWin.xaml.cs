/*
 * Dialog for choosing workspaces from a source list and a destination folder, then confirming a
 * delete, copy, move or convert. It does not perform the operation itself. Each action button
 * rebuilds SwsList from the selected workspaces and asks for confirmation in FileOpVerifyDlg. On
 * confirmation it records FileOpAction and closes with DialogResult true, leaving the owner to
 * read SwsList, FileOpAction and DestFolder. Both lists are WorkspaceListCtrl instances tied to
 * the viewer's view control and refreshed from the viewer's folder and MRU when the window loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BelraTec;
using System.Windows.Media.Effects;

namespace GalveVel
{
    /// <summary>
    /// Interaction logic for FileOpsWin.xaml
    /// </summary>
    public partial class FileOpsWin : Window
    {
        /// <summary>
        /// Supplies the source folder, MRU list, view control and converter format that this dialog
        /// works from.
        /// </summary>
        CylaVoCtrl _Viewer;
        WorkspaceListCtrl _WsListIn;
        WorkspaceListCtrl _WsListOut;
        /// <summary>
        /// Rebuilt before each action and read by the owner after the dialog closes with true.
        /// </summary>
        public List<string> SwsList;

        public FileOpsActions FileOpAction { get; set; }
        /// <summary>
        /// Maps to the output list's InputFolder, so the destination is whatever folder that list
        /// shows.
        /// </summary>
        public string DestFolder
        {
            get { return _WsListOut.InputFolder;}
            set { _WsListOut.InputFolder = value; }
        }

        public FileOpsWin(CylaVoCtrl viewer)
        {
            InitializeComponent();

            _Viewer = viewer;
            _WsListIn = new WorkspaceListCtrl();
            _WsListOut = new WorkspaceListCtrl();

            // No need to refresh thumbs in these lists, since they
            // aren't in view mode.
            _WsListIn.AutoUpdateListImages = false;
            _WsListOut.AutoUpdateListImages = false;

            _WsListIn.SetViewerCtrl(_Viewer._Viewer.OIViewCtrl);
            _WsListOut.SetViewerCtrl(_Viewer._Viewer.OIViewCtrl);

            // Only the source list's selection drives the action buttons; the destination list is
            // used just for its folder.
            _WsListIn.ListSelectionChangedEvent += WorkspaceListSelectionChangedEvent;
            SwsList = new List<string>();
        }

        void WorkspaceListSelectionChangedEvent(object s, EventArgs e)
        {
            int n = _WsListIn.CountSelectedWorkspaces();
            // Any selection (n > 0) enables all six action controls together, and no selection
            // disables all of them.
            bool bEnable = (n > 0) ? true : false;

            btnCopy.IsEnabled = bEnable;
            btnMove.IsEnabled = bEnable;
            btnConvert.IsEnabled = bEnable;
            cboFormat.IsEnabled = bEnable;
            btnConvertOptions.IsEnabled = bEnable;
            btnDelete.IsEnabled = bEnable;
        }

        /// <summary>
        /// The source list takes the viewer's folder, while the destination list keeps its own
        /// folder and shares only the MRU. Both lists sort newest first, and only the source list
        /// refreshes its images.
        /// </summary>
        public void UpdateWsLists()
        {
            _WsListIn.InputFolder = _Viewer.WsList.InputFolder;
            _WsListIn.UpdateMRU(_Viewer.WsList.MRU);
            _WsListIn.SortBy = SortByTags.SortDateDescending;
            _WsListIn.UpdateListImages();
            _WsListIn.UpdateWorkspaceList();

            _WsListOut.UpdateMRU(_Viewer.WsList.MRU);
            _WsListOut.SortBy = SortByTags.SortDateDescending;
            _WsListOut.UpdateWorkspaceList();
        }

        /// <summary>
        /// Lists are hosted before being filled. The format combo box's DataContext is the viewer's
        /// converter format object, whose CurrentFormat name btnConvert_Click reads.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            gridSourceList.Children.Clear();
            gridSourceList.Children.Add(_WsListIn);
            gridDestList.Children.Clear();
            gridDestList.Children.Add(_WsListOut);
            this.UpdateLayout();

            cboFormat.DataContext = _Viewer.m_converterFormat;

            UpdateWsLists();
        }

        /// <summary>
        /// Clears and refills SwsList with the file names of the selected workspaces, in the source
        /// list's order.
        /// </summary>
        private void BuildSelectedWsList()
        {
            SwsList.Clear();
            foreach (CWorkspaceInfo info in _WsListIn.Workspaces)
            {
                if (info.IsSelected )
                {
                    SwsList.Add(info.Filename);
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            _WsListIn.SetSelectionForAll(true);
        }

        private void btnSelectNone_Click(object sender, RoutedEventArgs e)
        {
            _WsListIn.SetSelectionForAll(false);
        }

        /// <summary>
        /// For delete, the destination line shows the word "Delete" instead of a folder. Setting
        /// DialogResult true closes this window and hands the action to the owner.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            BuildSelectedWsList();
            if (SwsList.Count < 1)
            {
                System.Windows.MessageBox.Show("No items selected.", "Nothing Selected", MessageBoxButton.OK);
                return;
            }

            FileOpVerifyDlg verifyDlg = new FileOpVerifyDlg();
            verifyDlg.Owner = this;
            verifyDlg.SetTitle("Delete Workspaces");
            verifyDlg.SetMessage("Are you sure you wish to permanently delete these workspaces?");
            verifyDlg.SetDestination("Delete");
            verifyDlg.UpdateWsList(SwsList);
            bool retVal = verifyDlg.ShowDialog().Value;
            if ( retVal )
            {
                FileOpAction = FileOpsActions.FileOpDelete;

                // Notify parent this was done.
                this.DialogResult = true;
            }
        }
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            BuildSelectedWsList();
            if (SwsList.Count < 1)
            {
                System.Windows.MessageBox.Show("No items selected.", "Nothing Selected", MessageBoxButton.OK);
                return;
            }

            // Copy to dest folder prompt.
            FileOpVerifyDlg verifyDlg = new FileOpVerifyDlg();
            verifyDlg.Owner = this;
            verifyDlg.SetTitle("Copy Workspaces");
            verifyDlg.SetMessage("Are you sure you wish to copy these workspaces?");
            verifyDlg.SetDestination(DestFolder);
            verifyDlg.UpdateWsList(SwsList);
            bool retVal = verifyDlg.ShowDialog().Value;
            if ( retVal )
            {
                FileOpAction = FileOpsActions.FileOpCopy;

                // Notify parent this was done.
                this.DialogResult = true;
            }
        }

        private void btnMove_Click(object sender, RoutedEventArgs e)
        {
            BuildSelectedWsList();
            if (SwsList.Count < 1)
            {
                System.Windows.MessageBox.Show("No items selected.", "Nothing Selected", MessageBoxButton.OK);
                return;
            }

            // Move to dest folder prompt.
            FileOpVerifyDlg verifyDlg = new FileOpVerifyDlg();
            verifyDlg.Owner = this;
            verifyDlg.SetTitle("Move Workspaces");
            verifyDlg.SetMessage("Are you sure you wish to move these workspaces?");
            verifyDlg.SetDestination(DestFolder);
            verifyDlg.UpdateWsList(SwsList);
            bool retVal = verifyDlg.ShowDialog().Value;
            if ( retVal )
            {
                FileOpAction = FileOpsActions.FileOpMove;

                // Notify parent this was done.
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// The format name is read before the prompt so the confirmation message can name the
        /// target format.
        /// </summary>
        private void btnConvert_Click(object sender, RoutedEventArgs e)
        {
            // Convert selected workspaces to another format.
            BuildSelectedWsList();
            if (SwsList.Count < 1)
            {
                System.Windows.MessageBox.Show("No items selected.", "Nothing Selected", MessageBoxButton.OK);
                return;
            }
            string s = _Viewer.m_converterFormat.CurrentFormat.Name;

            // Convert to dest folder prompt.
            FileOpVerifyDlg verifyDlg = new FileOpVerifyDlg();
            verifyDlg.Owner = this;
            verifyDlg.SetTitle("Convert Workspaces");
            string txt = "Are you sure you wish to convert these workspaces to " + s + " format?";
            verifyDlg.SetMessage(txt);
            verifyDlg.SetDestination(DestFolder);
            verifyDlg.UpdateWsList(SwsList);
            bool retVal = verifyDlg.ShowDialog().Value;
            if ( retVal )
            {
                FileOpAction = FileOpsActions.FileOpConvert;

                // Notify parent this was done.
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Opens the conversion options for the viewer; the dialog's result is not used here.
        /// </summary>
        private void btnConvertOptions_Click(object sender, RoutedEventArgs e)
        {
            ConversionOptionsDlg dlg = new ConversionOptionsDlg(_Viewer);
            dlg.ShowDialog();
        }
    }
}
