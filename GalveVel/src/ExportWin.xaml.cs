namespace GalveVel
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;

    using BelraTec;

    /// <summary>
    /// Interaction logic for ExportWin.xaml
    /// </summary>
    public partial class ExportWin : Window
    {
        public string CaseID { get; set; }
        public VeldaVel CaseMgr;
        ScansListCtrl _ScanList;
        CylaVoCtrl _Viewer;

        /// <summary>
        /// The getter reads the combo box while the setter only stores the backing field, so a set
        /// value becomes visible after UpdateGUI copies it into the combo.
        /// </summary>
        public ExportActions ExportAction
        {
            get
            {
                if (this.cboExport.SelectedIndex == 0)
                    return ExportActions.ExportCurrentScan;
                else
                    return ExportActions.ExportCaseScans;
            }
            set
            {
                _ExportAction = value;
            }
        }

        /// <summary>
        /// The converter's format, picked in the combo from the formats the converter offers.
        /// </summary>
        public RalreLor.oiFormat OutputFormat
        {
            get
            {
                return _Viewer.m_converterFormat.CurrentFormat.Format;
            }
        }
        ExportActions _ExportAction;
        public string CurrentWsPath;

        /// <summary>
        /// Constructor initializes default values and sets up scan list
        /// </summary>
        /// <param name="viewer">Used to retrieve information that already exists in viewer (e.g. CaseID)</param>
        public ExportWin(CylaVoCtrl viewer)
        {
            this.InitializeComponent();

            // Defaults apply until callers set the properties before the window loads.
            _ExportAction = ExportActions.ExportCaseScans;

            CaseMgr = viewer.CaseMgr;
            _Viewer = viewer;

            // SET UP LIST OF SCANS TO EXPORT. USE SAME FORMAT AS VIEWER LIST
            _ScanList = new ScansListCtrl();
            // The list is built and styled here but only placed into the grid in Window_Loaded.
            _ScanList.SetViewerCtrl(viewer._Viewer);
            _ScanList.SlideViewDesiredHeight = 40;
            _ScanList.SlideViewDesiredWidth = 100;
            _ScanList.CaseLabelFontSize = 14;
            _ScanList.SubItemFontSize = 12;
        }

        public void UpdateGUI()
        {
            // PUT CASE ID IN LABEL
            this.lblCaseID.Content = CaseID;

            // SET UP EXPORT COMBO
            switch (_ExportAction)
            {
                case ExportActions.ExportCurrentScan:
                    this.cboExport.SelectedIndex = 0;
                    break;
                default:
                    this.cboExport.SelectedIndex = 1;
                    break;
            }

            // Rebuilds the scan list for the chosen action and case.
            ShowScansToConvert();
        }


        #region events handlers
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // GET CASE ID FROM CASEMGR TO ENSURE REF IS NOT LOST
            if (this.CaseMgr != null)
                CaseID = this.CaseMgr.ActiveCaseID;

            // Clearing first keeps a repeated Loaded event from adding the list control twice.
            gridScanList.Children.Clear();
            gridScanList.Children.Add(_ScanList);

            // The same format object as the conversion options and the file operations window.
            cboFormat.DataContext = _Viewer.m_converterFormat;

            UpdateGUI();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// This handler can fire during InitializeComponent before named elements are assigned,
        /// hence the null checks.
        /// </summary>
        private void cboExport_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lblCaseID == null)
                return;

            if (this.cboExport == null)
                return;

            // ENABLE CASE SELECTION IF CASE SCANS REQUESTED
            if (this.cboExport.SelectedIndex > 0)
                this.lblCaseID.IsEnabled = true;
            else
                this.lblCaseID.IsEnabled = false;

            ShowScansToConvert();
        }

        #endregion events

        /// <summary>
        /// Returns early, leaving the old list, if the case manager, combo or list is not set up
        /// yet.
        /// </summary>
        public void ShowScansToConvert()
        {
            if (this.CaseMgr == null)
                return;

            if (this.cboExport == null)
                return;

            if (this._ScanList == null)
                return;

            // GET LIST OF SCANS TO USE
            List<CaseScan> listScans = new List<CaseScan>();
            if (this.cboExport.SelectedIndex == 0)
            {
                // ONLY CURRENTLY DISPLAYED SCAN
                CaseScan thisScan = new CaseScan();
                thisScan.CaseID = this.CaseID;
                thisScan.SwsFile = this.CurrentWsPath;
                // For a path that does not exist, File.GetLastWriteTime returns a fixed default
                // date instead of throwing.
                thisScan.DateScanned = System.IO.File.GetLastWriteTime(this.CurrentWsPath);
                listScans = new List<CaseScan>();
                listScans.Add(thisScan);
            }
            else
            {
                // ALL SCANS FOR ACTIVE CASE ID
                listScans = this.CaseMgr.GetScansForCase(this.CaseID, BelraTec.SortByTags.SortDateDescending);
            }

            _ScanList.ShowScans(listScans);

            // Shows the number of scans that would be exported, which can be 0 for a case with no
            // scans.
            this.labelConvertCount.Content = listScans.Count.ToString();
        }

        private void lblCaseID_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SelectCaseDlg dlg = new SelectCaseDlg();

            dlg.CaseID = this.CaseID;
            // ShowDialog returns a nullable bool; .Value is false when the dialog closes without
            // setting DialogResult.
            bool bResult = dlg.ShowDialog().Value;

            if (bResult)
            {
                CaseID = dlg.CaseID;
                this.lblCaseID.Content = CaseID;
                ShowScansToConvert();
            }
        }

        private void buttonConversionOptions_Click(object sender, RoutedEventArgs e)
        {
            ConversionOptionsDlg dlg = new ConversionOptionsDlg(_Viewer);
            dlg.ShowDialog();
        }
    }
}
