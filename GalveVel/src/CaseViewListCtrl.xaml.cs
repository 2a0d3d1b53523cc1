/*
 * Shows the cases returned by VeldaVel as list entries, each a StackPanel with the case ID in bold
 * and its scan count, and tags each panel with its case ID so the selection handlers can read it
 * back. Selecting or double-clicking an entry raises the bubbling CaseSelected routed event, plus
 * CaseDoubleClick for a double-click, with the ID carried in CaseSelectedArgs. When
 * CanShowWorkspaceList is true, the same handlers fill the embedded WorkspaceListCtrl for that
 * case. CurrentCaseID is shared state: callers set it before UpdateCaseList to preselect a case,
 * and ShowWorkspaceListForCase overwrites it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelraTec;

namespace GalveVel
{
    /// <summary>
    /// Interaction logic for CaseViewListCtrl.xaml
    /// </summary>
    public partial class CaseViewListCtrl : UserControl
    {
        /// <summary>
        /// Bubble routing lets parent elements handle the event; handlers receive CaseSelectedArgs
        /// and cast to it to read CaseID, as SelectCaseDlg does.
        /// </summary>
        public static readonly RoutedEvent CaseSelectedEvent = EventManager.RegisterRoutedEvent(
            "CaseSelected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CaseViewListCtrl));
        public static readonly RoutedEvent CaseDoubleClickEvent = EventManager.RegisterRoutedEvent(
            "CaseDoubleClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CaseViewListCtrl));
		#region Private Members

        private WorkspaceListCtrl _WsList;
        VeldaVel _CaseMgr;
        /// <summary>
        /// Read by UpdateCaseList to choose the initially selected entry, and overwritten by
        /// ShowWorkspaceListForCase, so a later rebuild reselects the case last shown.
        /// </summary>
        public string CurrentCaseID;
        
        #endregion

        #region Public Members
        public WorkspaceListCtrl WsList
        {
            get { return _WsList; }
        }

        public bool CanShowWorkspaceList { get; set; }
        public bool ShowWorkspaceListOnCaseSelect { get; set; }

        private bool _bIsWorkspaceListVisible;
        /// <summary>
        /// The setter mirrors the flag into gridWsList's visibility; if gridWsList is null, only
        /// the flag is stored.
        /// </summary>
        public bool IsWorkspaceListVisible
        {
            get { return _bIsWorkspaceListVisible; }
            set
            {
                _bIsWorkspaceListVisible = value;
                if (gridWsList != null)
                {
                    gridWsList.Visibility = (_bIsWorkspaceListVisible) ?
                        Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Both flags start true and the list starts visible, so by default selecting a case shows
        /// its workspaces; the backing field is set directly, bypassing the grid update in the
        /// setter.
        /// </summary>
        public CaseViewListCtrl()
        {
            InitializeComponent();
            _WsList = new WorkspaceListCtrl();
            _WsList.ViewStyle = ViewStyles.ViewSytleCases;
            _CaseMgr = new VeldaVel();
            CanShowWorkspaceList = true;
            ShowWorkspaceListOnCaseSelect = true;
            _bIsWorkspaceListVisible = true;
        }

        #endregion

        #region Public Events and Event Handling

        // Provide CLR accessors for the event
        public event RoutedEventHandler CaseSelected
        {
            add { AddHandler(CaseSelectedEvent, value); }
            remove { RemoveHandler(CaseSelectedEvent, value); }
        }

        public void FireCaseSelectedEvent(string CaseID)
        {
            // Create a routed event 
            CaseSelectedArgs args = new CaseSelectedArgs(CaseSelectedEvent);
            args.CaseID = CaseID;
            RaiseEvent(args);
        }

        // Provide CLR accessors for the case double click event
        public event RoutedEventHandler CaseDoubleClick
        {
            add { AddHandler(CaseDoubleClickEvent, value); }
            remove { RemoveHandler(CaseDoubleClickEvent, value); }
        }

        public void FireCaseDoubleClickEvent(string CaseID)
        {
            // Create a routed event 
            CaseSelectedArgs args = new CaseSelectedArgs(CaseDoubleClickEvent);
            args.CaseID = CaseID;
            RaiseEvent(args);
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Does the same work as listCases_SelectionChanged, then raises CaseDoubleClick last, so
        /// handlers that close a dialog on it see the ID already delivered by CaseSelected.
        /// </summary>
        private void listCases_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (listCases.Items.Count < 1) return;

            int index = listCases.SelectedIndex;
            if (index < 0) return;

            // Get selected case ID from item tag
            StackPanel item = (StackPanel)listCases.Items[index];
            // The cast and Tag read depend on UpdateCaseList adding only StackPanels tagged with a
            // case ID.
            string tag = item.Tag.ToString();
            FireCaseSelectedEvent(tag);
            _WsList.CaseID = tag;
            if (CanShowWorkspaceList)
            {
                IsWorkspaceListVisible = true; // show workspace information
                ShowWorkspaceListForCase(tag);
            }
            FireCaseDoubleClickEvent(tag);
        }

        /// <summary>
        /// Rebuilds the list and tracks where CurrentCaseID falls. For example, with cases A, B, C
        /// and CurrentCaseID "B", index ends at 1 and B is selected; if no case matches, index
        /// stays -1 and the first case is selected instead. With no cases, the list is emptied and
        /// nothing is selected.
        /// </summary>
        public void UpdateCaseList()
        {
            // Get list of cases and add to list box
            List<OICase> cases = _CaseMgr.GetCases();
            int index = -1;
            int idx = 0;
            // Clearing first keeps repeated calls from duplicating entries.
            listCases.Items.Clear();
            foreach (OICase oicase in cases)
            {
                StackPanel panel = new StackPanel();
                System.Windows.Controls.Label labelCaseID = new System.Windows.Controls.Label();
                System.Windows.Controls.Label labelScanCount = new System.Windows.Controls.Label();
                labelCaseID.FontSize = 14;
                labelCaseID.FontWeight = System.Windows.FontWeights.Bold;
                labelCaseID.Content = oicase.CaseID;
                labelScanCount.Content = _CaseMgr.GetScansInCase(oicase.CaseID).ToString() + " scans";
                panel.Children.Add(labelCaseID);
                panel.Children.Add(labelScanCount);
                panel.Tag = oicase.CaseID;
                if (oicase.CaseID == CurrentCaseID)
                {
                    index = idx;
                }
                listCases.Items.Add(panel);
                idx++;
            }

            // We're done unless the workspace list is shown.
            if (!IsWorkspaceListVisible) return;

            // Show the workspace list and set to index of first case.
            gridWsList.Children.Clear();
            gridWsList.Children.Add(_WsList);
            // Setting SelectedIndex raises SelectionChanged, so the handler also fires
            // CaseSelected for the preselected case.
            if (cases.Count > 0)
            {
                if (index < 0)
                {
                    ShowWorkspaceListForCase(cases[0].CaseID);
                    listCases.SelectedIndex = 0;
                }
                else
                {
                    ShowWorkspaceListForCase(cases[index].CaseID);
                    listCases.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Loads the case's workspaces through the shared _CaseMgr, titles the list with the ID,
        /// and records it as CurrentCaseID.
        /// </summary>
        public void ShowWorkspaceListForCase(string CaseID)
        {
            _WsList.ListWorkspacesFromCase(_CaseMgr, CaseID);
            _WsList.SetTitle(CaseID);
            CurrentCaseID = CaseID;
        }

        /// <summary>
        /// Returns early on an empty list or when nothing is selected (index -1). _WsList.CaseID is
        /// updated even when CanShowWorkspaceList is false.
        /// </summary>
        private void listCases_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listCases.Items.Count < 1) return;

            int index = listCases.SelectedIndex;
            if (index < 0) return;

            // Get selected case ID from item tag
            StackPanel item = (StackPanel)listCases.Items[index];
            string tag = item.Tag.ToString();
            FireCaseSelectedEvent(tag);
            _WsList.CaseID = tag;
            if (CanShowWorkspaceList)
            {
                IsWorkspaceListVisible = true; // show workspace information
                ShowWorkspaceListForCase(tag);
            }
        }

        #endregion
    }

    /// <summary>
    /// Passing the RoutedEvent to the base lets one args type serve both CaseSelected and
    /// CaseDoubleClick.
    /// </summary>
    public class CaseSelectedArgs : RoutedEventArgs
    {
        public CaseSelectedArgs(RoutedEvent e)
            : base(e)
        {
        }
        
        public string CaseID { get; set; }
    }
}
