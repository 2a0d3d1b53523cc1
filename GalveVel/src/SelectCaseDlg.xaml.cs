/*
 * Dialog that hosts a CaseViewListCtrl and returns the chosen case ID in CaseID. A caller may
 * preset CaseID; Window_Loaded passes it as CurrentCaseID before UpdateCaseList so that case is
 * preselected. Selection updates CaseID and the label, and a double-click also accepts the dialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalveVel
{
    /// <summary>
    /// Interaction logic for SelectCaseDlg.xaml
    /// </summary>
    public partial class SelectCaseDlg : Window
    {
        public string CaseID { get; set; }
        private CaseViewListCtrl _CaseList;

        public SelectCaseDlg()
        {
            InitializeComponent();

            _CaseList = new CaseViewListCtrl();
            _CaseList.CaseSelected += _CaseList_CaseSelected;
            _CaseList.CaseDoubleClick += _CaseList_CaseDoubleClick;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            gridList.Children.Clear();
            gridList.Children.Add(_CaseList);
            _CaseList.CurrentCaseID = CaseID;
            _CaseList.UpdateCaseList();
        }

        /// <summary>
        /// The cast holds because CaseViewListCtrl raises both events with CaseSelectedArgs. The
        /// preselection in UpdateCaseList can trigger this handler, so the label shows the initial
        /// case.
        /// </summary>
        void _CaseList_CaseSelected(object sender, RoutedEventArgs e)
        {
            CaseSelectedArgs args = (CaseSelectedArgs)e;
            CaseID = args.CaseID;
            labelCase.Content = CaseID;
        }

        void _CaseList_CaseDoubleClick(object sender, RoutedEventArgs e)
        {
            CaseSelectedArgs args = (CaseSelectedArgs)e;
            CaseID = args.CaseID;
            labelCase.Content = CaseID;
            this.DialogResult = true;
        }

        /// <summary>
        /// Accepts whatever CaseID was last set, which may still be the preset value if nothing was
        /// selected.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
