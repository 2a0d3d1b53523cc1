/*
 * Lists workspace files (*.sws), taken either from a watched folder or from a case manager, and
 * shows each one as a bordered tile holding a SlideViewCtrl preview, the file path and a date.
 * UpdateWorkspaceList rebuilds the entries, then DoWsListDataUpdate rebuilds the tiles. A 50 ms
 * DispatcherTimer then loads one tile's slide view per tick, so layout is not flooded. The
 * UpdateRequired flag gates every rebuild: setting the folder, a sort choice or a watcher event
 * sets it, and the timer clears it once all tiles are loaded. Clicks select tiles, double clicks
 * raise the bubbling LoadRequest routed event, and chosen folders are kept in a most-recent list
 * shown on named menu items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;

using System.Collections.ObjectModel;

using System.Windows.Threading;
using System.ComponentModel;

using NorveZo;

namespace GalveVel
{
    /// <summary>
    /// Interaction logic for WorkspaceListCtrl.xaml
    /// </summary>
    public partial class WorkspaceListCtrl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Caps the number of remembered folders, and also the number of menuMRU1..menuMRU10 items
        /// that UpdatePathMRU walks.
        /// </summary>
        private const int MAX_MRU_COUNT = 10;

        /// <summary>
        /// Public delegate field rather than an event; OnListSelectionChangedEvent invokes it after
        /// every SetWsSelected call, so bulk selection raises it once per item.
        /// </summary>
        public EventHandler ListSelectionChangedEvent;

        private string m_strPath;
        private List<string> m_strlistWs;
        private List<string> m_MRU;
        /// <summary>
        /// One entry per listed workspace; after DoWsListDataUpdate, index i here matches
        /// _ListBorders[i] and that border's Tag.
        /// </summary>
        private ObservableCollection<CWorkspaceInfo> _Workspaces;
        /// <summary>
        /// Tiles in the same order as _Workspaces; SetWsSelected recolours them by index.
        /// </summary>
        private ObservableCollection<Border> _ListBorders;
        /// <summary>
        /// Drives the one-at-a-time loading of slide views in Timer_Tick.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer m_timer;
        private ViewerCntrl _Viewer;
        private BelraTec.VeldaVel _CaseMgr;
        /// <summary>
        /// When run, DoWork reports progress once per workspace and the progress handler loads the
        /// workspace at the shared UpdateWsIndex.
        /// </summary>
        public System.ComponentModel.BackgroundWorker _workerUpdateWsListData;
        private FileSystemWatcher _PathWatcher;

        /// <summary>
        /// Shared index written by DoWsListDataUpdate and UpdateScanRegionDisplays and read by the
        /// worker's progress handler; -1 until a list has been built.
        /// </summary>
        private int UpdateWsIndex = -1;
        /// <summary>
        /// Only stored and returned through ColumnCount; nothing shown here reads it for layout.
        /// </summary>
        private int _iColumnCount = 1;

        //-----------------------------------------------------------------------------------
        public string InputFolder
        {
            get { return m_strPath; }
            // Setting the folder only raises UpdateRequired; it neither rebuilds the list nor
            // repoints the watcher, which WatchInputFolder does.
            set
            {
                m_strPath = value;
                UpdateRequired = true;
            }
        }

        //-----------------------------------------------------------------------------------
        public ListViewTypes ListViewType { get; set; }

        public ViewStyles ViewStyle { get; set; }

        public string CaseID { get; set; }

        /// <summary>
        /// Gate for UpdateWorkspaceList: true forces a rebuild, false makes it return at once;
        /// Timer_Tick clears it after all tiles are loaded.
        /// </summary>
        public bool UpdateRequired { get; set; }

        public SortByTags SortBy { get; set; }

        //-----------------------------------------------------------------------------------
        public List<string> MRU
        {
            get { return m_MRU; }
        }

        /// <summary>
        /// When true, each slide view loads as its tile is built and the timer is not started; when
        /// false, the timer loads them one per tick.
        /// </summary>
        public bool AutoUpdateListImages { get; set; }

        //-----------------------------------------------------------------------------------
        public bool IsPathSelectionEnabled
        {
            // Forwards straight to the menuPath menu, so disabling it blocks folder browsing and
            // MRU picks from that menu.
            get { return menuPath.IsEnabled; }
            set { menuPath.IsEnabled = value; }
        }

        /// <summary>
        /// Width given to each slide view, with height half of it; set on Loaded to 90% of the
        /// control width and left at 0 until then.
        /// </summary>
        public double MaxItemWidth { get; set; }

        //-----------------------------------------------------------------------------------
        public int ColumnCount
        {
            get { return _iColumnCount; }
            set { _iColumnCount = value; }
        }

        //-------------------------------------------------------------------------------------
        public WorkspaceListCtrl()
        {

            // Must run first, because the rest of the control touches XAML-named elements such as
            // menuPath.
            InitializeComponent();

            // Goes through the InputFolder setter, so UpdateRequired is already true here.
            InputFolder = "C:\\IxraRix";          // default

            m_strlistWs = new List<string>();

            m_MRU = new List<string>();

            _Workspaces = new ObservableCollection<CWorkspaceInfo>();
            _ListBorders = new ObservableCollection<Border>();


            try
            {
                // The watcher only gets a Path if the folder exists, since assigning a missing
                // directory throws; any setup failure is swallowed and leaves it without events.
                _PathWatcher = new FileSystemWatcher();
                // Only .sws files raise Changed, Created or Deleted, each of which rebuilds the
                // list while visible.
                _PathWatcher.Filter = "*.sws";
                _PathWatcher.Changed += new System.IO.FileSystemEventHandler(_PathWatcher_Changed);
                _PathWatcher.Created += new System.IO.FileSystemEventHandler(_PathWatcher_Created);
                _PathWatcher.Deleted += new System.IO.FileSystemEventHandler(_PathWatcher_Deleted);
                if (Directory.Exists(InputFolder))
                {
                    _PathWatcher.Path = InputFolder;
                    _PathWatcher.EnableRaisingEvents = true;
                }
            }
            catch (Exception Ex)
            {
            }

            ListViewType = ListViewTypes.ViewSlideAndLabel;
            ViewStyle = ViewStyles.ViewStyleFolder;

            // The worker reports progress and can be cancelled; its handlers reuse UpdateWsIndex
            // to know which entry to load.
            _workerUpdateWsListData = new System.ComponentModel.BackgroundWorker();
            _workerUpdateWsListData.DoWork +=
                new System.ComponentModel.DoWorkEventHandler(_workerUpdateWsListData_DoWork);
            _workerUpdateWsListData.ProgressChanged +=
                new System.ComponentModel.ProgressChangedEventHandler(_workerUpdateWsListData_ProgressChanged);
            _workerUpdateWsListData.RunWorkerCompleted +=
                new System.ComponentModel.RunWorkerCompletedEventHandler(_workerUpdateWsListData_RunWorkerCompleted);
            _workerUpdateWsListData.WorkerReportsProgress = true;
            _workerUpdateWsListData.WorkerSupportsCancellation = true;

            // to allow async control of update of layout with data that can change later
            m_timer = new System.Windows.Threading.DispatcherTimer();
            m_timer.Tick += Timer_Tick;
            // 50 ms between ticks; each tick loads at most one slide view, so 20 workspaces need
            // about a second.
            m_timer.Interval = new TimeSpan(0, 0, 0, 0, 50);

            // initialize the display list
            UpdateRequired = true;

            // Selects the timer-driven path in DoWsListDataUpdate.
            AutoUpdateListImages = false;

        }   // end UserControl

        //-----------------------------------------------------------------------------------
        public ObservableCollection<CWorkspaceInfo> Workspaces {
            get { return _Workspaces; }
        }


        //-----------------------------------------------------------------------------------
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            // initialize the list
            if (Directory.Exists(m_strPath))
            {
                try
                {
                    // Header is limited to 32 characters; for example a long path becomes its
                    // leading folders, "...", a separator and the file name.
                    menuPath.Header = ShrinkPath(m_strPath,32,"...");

                    _PathWatcher.Path = m_strPath;
                    _PathWatcher.EnableRaisingEvents = true;
                }
                catch (Exception Ex)
                {
                }
            }
            else
            {
                menuPath.Header = "Select workspace folder...";
            }

            // Computed before the list is built so the first tiles get a real width, e.g.
            // ActualWidth 400 gives 360 wide and 180 high slide views.
            MaxItemWidth = this.ActualWidth * 0.9;

            // UpdateRequired is still true from construction, so this first call always builds the
            // list.
            UpdateWorkspaceList();
        }



        #region Dependency Properties

        // hook our custom routed event
        public static readonly RoutedEvent LoadRequestEvent = EventManager.RegisterRoutedEvent("LoadRequest", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WorkspaceListCtrl));


        //------------------------------------------------------------------------------------
        // Provide CLR accessors for the event so we can use xaml
        public event RoutedEventHandler LoadRequest
        {
            // Routes handlers through the routed event system, so XAML and ancestor elements can
            // subscribe to LoadRequest.
            add { AddHandler(LoadRequestEvent, value); }
            remove { RemoveHandler(LoadRequestEvent, value); }
        }

        //-----------------------------------------------------------------------------------
        public void FireLoadRequestEvent(string FilePath)
        {
            // The args carry the file and the current CaseID, which stays null in folder view
            // unless set by a caller.
            LoadRequestArgs newEventArgs = new LoadRequestArgs(LoadRequestEvent);
            newEventArgs.FilePath = FilePath;
            newEventArgs.CaseID = CaseID;
            RaiseEvent(newEventArgs);
        }


        //------------------------------------------------------------------------------------
        // hook our custom routed event
        public static readonly RoutedEvent InputFolderChangedEvent = EventManager.RegisterRoutedEvent("InputFolderChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WorkspaceListCtrl));


        //------------------------------------------------------------------------------------
        // Provide CLR accessors for the event so we can use xaml
        public event RoutedEventHandler InputFolderChanged
        {
            add { AddHandler(InputFolderChangedEvent, value); }
            remove { RemoveHandler(InputFolderChangedEvent, value); }
        }


        //-----------------------------------------------------------------------------------
        public void FireInputFolderChangedEvent(string FolderPath)
        {
            // Only the folder path is carried; listeners decide what to do with it.
            InputFolderChangedArgs newEventArgs = new InputFolderChangedArgs(InputFolderChangedEvent);
            newEventArgs.FolderPath = FolderPath;
            // Raise the event, which will bubble up through the visual tree.
            RaiseEvent(newEventArgs);

        }   // end FireInputFolderChangedEvent()

        #endregion


        //-----------------------------------------------------------------------------------
        public void SetViewerCtrl(ViewerCntrl viewer)
        {
            _Viewer = viewer;
        }


        //-------------------------------------------------------------------------------------
        public void SetTitle(string sTitle)
        {
            menuPath.Header = sTitle;
        }

        //-------------------------------------------------------------------
        private void _PathWatcher_Deleted(object sender, FileSystemEventArgs e)
        {

            // The flag is set even while hidden, so the next UpdateWorkspaceList after the control
            // is shown rebuilds the list.
            UpdateRequired = true;

            if (this.IsVisible == true)
            {
                // Watcher events arrive off the UI thread, so the rebuild is marshalled onto the
                // dispatcher; Invoke blocks the watcher thread until it finishes.
                this.Dispatcher.Invoke(() =>
                {
                    UpdateWorkspaceList();
                });
            }

        }   // end _PathWatcher_Deleted()

        //-------------------------------------------------------------------
        private void _PathWatcher_Created(object sender, FileSystemEventArgs e)
        {
            UpdateRequired = true;
            if (this.IsVisible == true)
            {
                this.Dispatcher.Invoke(() =>
                {
                    UpdateWorkspaceList();
                });
            }

        }   // end _PathWatcher_Created()


        //-------------------------------------------------------------------
        private void _PathWatcher_Changed(object sender, System.IO.FileSystemEventArgs e)
        {
            UpdateRequired = true;
            if (IsVisible == true)
            {
                this.Dispatcher.Invoke(() =>
                {
                    UpdateWorkspaceList();
                });
            }

        }   // end _PathWatcher_Changed



        //---------------------------------------------------------------
        public void UpdateWorkspaceList()
        {

            // use flag to update if required
            if (!UpdateRequired)
            {
                // Nothing is cleared here; the flag stays true until Timer_Tick finishes loading
                // every tile, so calls made meanwhile rebuild again.
                return;
            }

            textWorking.Visibility = System.Windows.Visibility.Visible;
            listScans.Visibility = System.Windows.Visibility.Hidden;

            DateTime StartTime = DateTime.Now;

            // Folder view scans m_strPath; any other style asks the stored case manager for the
            // stored CaseID.
            if (ViewStyle == ViewStyles.ViewStyleFolder)
            {
                ListWorkspacesInPath();
            }
            else
            {
                ListWorkspacesFromCase(_CaseMgr, CaseID);
            }

            DateTime EndTime = DateTime.Now;
            double dElapsedTime = EndTime.Subtract(StartTime).TotalMilliseconds;

            // Tiles are shown in stackScans; listScans stays hidden after a rebuild.
            textWorking.Visibility = System.Windows.Visibility.Hidden;
            listScans.Visibility = System.Windows.Visibility.Hidden;

            // Rebuilds all tiles from _Workspaces and, in timer mode, starts loading their slide
            // views.
            DoWsListDataUpdate();
        }


        //------------------------------------------------------
        private void ListWorkspacesInPath()
        {
            
            // A missing folder returns without clearing _Workspaces, so the following tile rebuild
            // shows the previous entries.
            if (!Directory.Exists(m_strPath)) return;

            FileInfo[] OrderedFiles;
            try
            {
                // This first read only detects an unreadable folder; each sort branch below reads
                // the folder again.
                OrderedFiles = new DirectoryInfo(m_strPath).GetFiles("*.sws");
            }
            catch
            {
                return;
            }

            menuSortDateDescending.IsChecked = false;
            menuSortDateAscending.IsChecked = false;
            menuSortNameDescending.IsChecked = false;
            menuSortNameAscending.IsChecked = false;

            // Clears all four sort checks, then checks the one that matches SortBy; the default
            // branch covers name ascending and any other value.
            switch (SortBy)
            {
              case SortByTags.SortDateDescending:
                OrderedFiles = new DirectoryInfo(m_strPath).GetFiles("*.sws").OrderByDescending(f=>f.LastWriteTime).ToArray(); ;
                    menuSortDateDescending.IsChecked = true;
                    break;

              case SortByTags.SortDateAscending:
                OrderedFiles = new DirectoryInfo(m_strPath).GetFiles("*.sws").OrderBy(f => f.LastWriteTime).ToArray();
                    menuSortDateAscending.IsChecked = true;
                    break;

              case SortByTags.SortNameDescending:
                OrderedFiles = new DirectoryInfo(m_strPath).GetFiles("*.sws").OrderByDescending(f=>f.Name).ToArray();
                    menuSortNameDescending.IsChecked = true;
                    break;

              default:

                // Name order uses the default string comparer, so it follows the current culture
                // rather than ordinal byte order.
                OrderedFiles = new DirectoryInfo(m_strPath).GetFiles("*.sws").OrderBy(f => f.Name).ToArray();
                menuSortNameAscending.IsChecked = true;
                  break;
            }

            _Workspaces.Clear();
            foreach (FileInfo f in OrderedFiles)
            {
                CWorkspaceInfo Wsinfo = new CWorkspaceInfo();
                // Builds the full path by joining the directory and file name with a backslash.
                Wsinfo.Filename = f.DirectoryName + "\\" + f.Name;
                // LastAccessed holds the last write time, which is the date shown on the tile.
                Wsinfo.LastAccessed = File.GetLastWriteTime(Wsinfo.Filename);
                Wsinfo.ListUpdated = false;
                _Workspaces.Add(Wsinfo);
            }

            // Mirrors the file names into m_strlistWs, which the list box double-click handler
            // indexes.
            ShowWorkspacesList();
        }

        //------------------------------------------------------
        // To list the scans referenced in a case
        public void ListWorkspacesFromCase(BelraTec.VeldaVel CaseMgr, string sCaseID)
        {

            // Stored before the null checks, so later UpdateWorkspaceList calls in case view reuse
            // this manager and case id.
            _CaseMgr = CaseMgr;
            CaseID = sCaseID;

            if (CaseMgr == null) return;
            if (CaseID == null) return;

            // set the user control title to the case id
            menuPath.Header = CaseID;

            menuSortDateDescending.IsChecked = false;
            menuSortDateAscending.IsChecked = false;
            menuSortNameDescending.IsChecked = false;
            menuSortNameAscending.IsChecked = false;

            switch (SortBy)
            {
                case SortByTags.SortDateDescending:
                    menuSortDateDescending.IsChecked = true;
                    break;

                case SortByTags.SortDateAscending:
                    menuSortDateAscending.IsChecked = true;
                    break;

                case SortByTags.SortNameDescending:
                    menuSortNameDescending.IsChecked = true;
                    break;

                default:

                    menuSortNameAscending.IsChecked = true;
                    break;
            }

            // The local SortBy is cast to the case manager's enum by numeric value, so the two
            // enums' members must line up; the manager does the sorting.
            List <BelraTec.CaseScan> theScans = CaseMgr.GetScansForCase(CaseID, (BelraTec.SortByTags)SortBy);

            _Workspaces.Clear();
            foreach (BelraTec.CaseScan theScan in theScans)
            {
                CWorkspaceInfo Wsinfo = new CWorkspaceInfo();
                Wsinfo.Filename = theScan.SwsFile;
                Wsinfo.LastAccessed = theScan.DateScanned;
                Wsinfo.ListUpdated = false;
                _Workspaces.Add(Wsinfo);
            }

            // Keeps m_strlistWs in step with the new entries, as in folder view.
            ShowWorkspacesList();

            DoWsListDataUpdate();
        }

        //---------------------------------------------------------------
        public void ShowWorkspacesList()
        {
            // Rebuilt from _Workspaces in the same order, so a list box index maps to the same
            // workspace.
            m_strlistWs.Clear();
            string strFile;
            foreach (CWorkspaceInfo Ws in _Workspaces)
            {
                strFile = Ws.Filename;
                m_strlistWs.Add(strFile);
            }
        }   // end ShowWorkspacesList()



        //------------------------------------------------------
        // designed to be called by a timer, so each UI element isn't added to layout until after previous is done
        // otherwise things locks up in visual layout 
        private void Timer_Tick(object sender, EventArgs e)
        {

            // Disabled first; it is turned back on only if a workspace is loaded this tick, so a
            // tick that finds nothing left stops the timer.
            m_timer.IsEnabled = false;

            for (int i = 0; i < _Workspaces.Count; i++)
            {

                // Skips tiles already loaded by an earlier tick or by UpdateListImages; fresh
                // entries start with ListUpdated false.
                if (_Workspaces[i].ListUpdated == true)
                    continue;

                UpdateListElement(i);
                _Workspaces[i].ListUpdated = true;

                // Re-arms the timer and leaves after one load, e.g. three workspaces take three
                // loading ticks plus a fourth that stops the timer.
                m_timer.IsEnabled = true;
                break;
            }

            // if everythign has been initialized
            if (m_timer.IsEnabled == false)
            {

                // hold off updating user control until controls are sized right
                if (double.IsNaN(MaxItemWidth))
                {
                    // With no usable width the flag stays set, so the next UpdateWorkspaceList
                    // rebuilds at the right size.
                    UpdateRequired = true;
                    return;
                }

                if (MaxItemWidth == 0)
                {
                    UpdateRequired = true;
                    return;
                }

                // All tiles are loaded at a real width, so further UpdateWorkspaceList calls
                // return early until something sets the flag again.
                UpdateRequired = false;
            }
        }



        //------------------------------------------------------
        public void UpdateListImages()
        {

            // iterate through changing any images from the no imagle placeholder
            for (int i = 0; i < _Workspaces.Count; i++)
            {
                // Loads every slide view at once on the calling thread and marks each one, so a
                // running timer then finds nothing left to do.
                UpdateListElement(i);
                _Workspaces[i].ListUpdated = true;
            }


        }   // end UpdateListImages()





        //-------------------------------------------------------------------
        public void DoWsListDataUpdate()
        {

            // Tiles are rebuilt from scratch, so the selection borders reset even though
            // IsSelected on surviving entries is not touched.
            _ListBorders.Clear();
            stackScans.Children.Clear();

            for (int i = 0; i < _Workspaces.Count; i++)
            {
                // update indicator for callback to know what to update
                UpdateWsIndex = i;
                // UpdateWsIndex ends at Count-1, or stays at its earlier value for an empty list.
                string strWs = _Workspaces[UpdateWsIndex].Filename;

                // add the border object for display
                Border border = new Border();
                border.Background = new SolidColorBrush(Colors.LightGray);
                border.BorderThickness = new Thickness(2);
                border.BorderBrush = new SolidColorBrush(Colors.DarkGray);
                border.MouseLeftButtonDown += border_MouseLeftButtonDown;
                // The click handler reads the index back from Tag, which ties each tile to
                // _Workspaces[i].
                border.Tag = i;

                // Creates the tile's SlideViewCtrl and stores it in ws.SlideView, which
                // UpdateListElement needs later.
                AddScanAndLabelToListObject(_Workspaces[UpdateWsIndex], MaxItemWidth, border);
                _ListBorders.Add(border);
                stackScans.Children.Add(border);
            }

            // let objects layout
            if (AutoUpdateListImages == false)
            {
                // In timer mode the slide views are loaded after layout, one per tick; auto mode
                // already loaded them during the build.
                m_timer.Start();
            }
        }


        //--------------------------------------------
        private void border_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            Border border = sender as Border;
            int index = 0;

            try
            {
                // Returns for a missing or out-of-range index; if Tag cannot be converted the
                // exception is swallowed and index stays 0.
                if (border.Tag == null) return;
                index = Convert.ToInt32(border.Tag);
                if (index < 0) return;
                if (index > _Workspaces.Count -1) return;
            }
            catch
            {
            }

            // if double click, load the scan
            if (e.ClickCount > 1)
            {
                // Opens the workspace without changing the selection, although the first click of
                // the pair has already selected it.
                string strFile = _Workspaces[index].Filename;
                FireLoadRequestEvent(strFile);

                return;
            }

            // Any Ctrl or Shift modifier is detected even when combined with other keys.
            bool isCtrl = (System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Control) > 0;
            bool isShift = (System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Shift) > 0;
            if (isCtrl == false && isShift == false)
            {
                // A plain click clears every tile and then selects one, which raises the selection
                // event once per tile plus once more.
                for (int i=0; i < _ListBorders.Count; i++)
                {
                    SetWsSelected( i, false);
                }
                SetWsSelected(index, true);
                return;
            }

            // mark this one as selected when ctrl is down
            if (isCtrl == true)
            {
                // Ctrl toggles just this tile; Shift without Ctrl reaches no branch, so the
                // selection is left as it was.
                SetWsSelected(index, !_Workspaces[index].IsSelected);
            }

        }   // end border_MouseLeftButtonDown()

        //-----------------------------------------------------
        private void SetWsSelected(int index, bool IsSelected)
        {

            // The bounds use _Workspaces but _ListBorders is indexed too, so both lists must have
            // the same length, as DoWsListDataUpdate ensures.
            if (index < 0) return;
            if (index > _Workspaces.Count - 1) return;

            Border border = _ListBorders[index];
            CWorkspaceInfo ws = _Workspaces[index];

            if (IsSelected)
            {
                // A red border marks a selected tile; the thickness stays 2 in both states, so the
                // layout does not shift.
                border.BorderBrush = Brushes.Red;
                border.BorderThickness = new Thickness(2);
                ws.IsSelected = true;
            }
            else
            {
                border.BorderBrush = Brushes.DarkGray;
                border.BorderThickness = new Thickness(2);
                ws.IsSelected = false;
            }

            // Raised even if the state did not change, e.g. clearing an already cleared tile.
            OnListSelectionChangedEvent(EventArgs.Empty);   // notify subscribers to list selection state
        }

        //-----------------------------------------------------
        public int CountSelectedWorkspaces()
        {
            int NumMarked = 0;
            foreach (CWorkspaceInfo theWs in _Workspaces)
            {
                if (theWs.IsSelected == true) NumMarked++;
            }

            return NumMarked;

        }   // end CountSelectedWorkspaces()


        //-------------------------------------------------------------
        protected virtual void OnListSelectionChangedEvent(EventArgs e)
        {
            // Skipped when no handler is attached to the public delegate field.
            if (ListSelectionChangedEvent != null)
                ListSelectionChangedEvent(this, e);
        }

        //-------------------------------------------------------
        // Reports progress for each workspace so the progress callback can update its slide view
        private void UpdateScanRegionDisplays(System.ComponentModel.BackgroundWorker worker)
        {

            // iterate through the files, getting each workspace in the list
            // Note: iterate only in one direction thru the list so can be called inside an event loop linked to the control UI being updated
            // in this case, the control updated in the event loop is the List Item element
            for (int i = 0; i < _Workspaces.Count; i++)
            {
                // update indicator for callback to know what to update
                UpdateWsIndex = i;

                // update the UI, callback will update the slide view
                worker.ReportProgress(100 * i / _Workspaces.Count);
            }
        }

        //------------------------------------------------------
        // For the list control, these load the data for viewing scan regions and image
        private void UpdateListElement(int i)
        {
                // Requires SlideView to have been created by AddScanAndLabelToListObject, so this
                // works only after DoWsListDataUpdate has run.
                _Workspaces[i].SlideView.LoadWorkspace(_Workspaces[i].Filename);
                _Workspaces[i].SlideView.ShowScanAreas(_Workspaces[i].Filename);
                _Workspaces[i].SlideView.AllowNavigation = false;
        }

        //------------------------------------------------------
        private void _workerUpdateWsListData_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs on a worker thread; it only reports progress, and the loading happens in the
            // progress handler.
            BackgroundWorker worker = sender as BackgroundWorker;

            // this is the function I need to call as thumbnails are created
            UpdateScanRegionDisplays(worker);
        }

        //------------------------------------------------------
        private void _workerUpdateWsListData_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Uses the shared UpdateWsIndex rather than the reported percentage to choose the
            // entry; the percentage is 100*i/Count, e.g. 0, 25, 50 and 75 for four entries.
            string strFile = _Workspaces[UpdateWsIndex].Filename;

            _Workspaces[UpdateWsIndex].SlideView.LoadWorkspace(strFile);
        }

        //-------------------------------------------------------
        private void _workerUpdateWsListData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            
        }

        //-------------------------------------------------------            
        private void AddScanAndLabelToListObject(CWorkspaceInfo ws, double DesiredWidth, Border border)
        {

            StackPanel sp = new StackPanel();
            Label labelName = new Label();
            Label labelDate = new Label();

            labelName.Content = ws.Filename;
            labelName.VerticalAlignment = VerticalAlignment.Center;
            labelDate.Content = ws.LastAccessed.ToShortDateString();

            // set up the slide view for the scan and the annotation regions
            SlideViewCtrl SlideView = new SlideViewCtrl();
            // Each slide view gets the viewer set through SetViewerCtrl, which is null if that was
            // never called.
            SlideView.WsView = _Viewer;
            SlideView.AllowNavigation = false;
            SlideView.ContentSet = true;
            // Loads immediately only in auto mode; otherwise Timer_Tick or UpdateListImages loads
            // it later.
            if (AutoUpdateListImages == true)
            {
                SlideView.LoadWorkspace(ws.Filename);
            }
            SlideView.Width = DesiredWidth;
            // Two-to-one aspect ratio, e.g. a width of 360 gives a height of 180; with
            // MaxItemWidth still 0 the tile has no visible slide view.
            SlideView.Height = DesiredWidth / 2;
            ws.SlideView = SlideView;

            sp.Children.Add(SlideView);
            sp.Children.Add(labelName);
            sp.Orientation = System.Windows.Controls.Orientation.Vertical;
            sp.Children.Add(labelDate);

            border.Child = sp;
        }


        //-------------------------------------------------------            
        private void AddPreviewToListObject(CWorkspaceInfo ws, double DesiredWidth, Border border)
        {
            string sFileNoExt = System.IO.Path.GetFileNameWithoutExtension(ws.Filename);
            // The preview is looked for in a folder named after the workspace inside m_strPath,
            // e.g. C:\Data\a.sws gives C:\Data\a\preview.bmp.
            string sDir = m_strPath + "\\" + sFileNoExt;

            string bmpFile = sDir + "\\preview.bmp";

            Image img = new Image();

            StackPanel sp = new StackPanel();
            Label labelName = new Label();
            Label labelDate = new Label();

            labelName.Content = ws.Filename;
            labelName.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            labelDate.Content = ws.LastAccessed.ToShortDateString();

            if (File.Exists(bmpFile))
            {
                try
                {
                    // The bitmap is copied into memory and the file closed, so the preview file is
                    // not held open after decoding.
                    FileStream aFile = File.OpenRead(bmpFile);
                    MemoryStream aMemStream = new MemoryStream();
                    aFile.CopyTo(aMemStream);
                    aMemStream.Seek(0, SeekOrigin.Begin);
                    aFile.Close();

                    BitmapImage theBitmap = new BitmapImage();
                    theBitmap.BeginInit();
                    theBitmap.StreamSource = aMemStream;
                    // OnLoad decodes the whole image during EndInit; any failure is swallowed and
                    // leaves the image empty.
                    theBitmap.CacheOption = BitmapCacheOption.OnLoad;
                    theBitmap.EndInit();

                    img.Source = theBitmap;
                }
                catch { }
            }
            else
            {
                BitmapImage bitmapReplacement = new BitmapImage();
                bitmapReplacement.BeginInit();
                // Without a preview file, a placeholder bitmap is loaded from the application's
                // embedded resources.
                bitmapReplacement.UriSource = new Uri("pack://application:,,,/GalveVel;component/Images/NoImage96.bmp");
                bitmapReplacement.EndInit();
                img.Source = bitmapReplacement;
            }

            // scale down each scan until they are the same
            img.Width = DesiredWidth;
            // Width follows DesiredWidth, while the height is capped at 150 so tall previews do
            // not stretch the tile.
            img.MaxHeight = 150;

            sp.Children.Add(img);
            sp.Children.Add(labelName);
            sp.Orientation = System.Windows.Controls.Orientation.Vertical;
            sp.Children.Add(labelDate);

            border.Child = sp;
        }   // end AddPreviewToListObject()

        //-------------------------------------
        private void ListBoxItem_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            int selectedIndex = listScans.SelectedIndex;
            if (selectedIndex >= 0)
            {
                // m_strlistWs has the same order as _Workspaces, so the list box index picks the
                // matching file.
                string strFile = m_strlistWs[selectedIndex];

                FireLoadRequestEvent(strFile);
            }

        }   // end MouseDoubleClick()



        //--------------------------------------------------
        public void SetSelectionForAll(bool bIsSelected)
        {

            for(int i=0; i < _Workspaces.Count; i++)
            {
                // Each call raises the selection event, so selecting all of n tiles notifies n
                // times.
                SetWsSelected(i, bIsSelected);
            }
        }   // end SetSelectionForAll()


        //---------------------------------------------------------
        private void menuSortDate_Click(object sender, RoutedEventArgs e)
        {
            // This menu item sorts by date, newest first; the flag forces a rebuild even if the
            // list was current.
            SortBy = SortByTags.SortDateDescending;

            UpdateRequired = true;
            UpdateWorkspaceList();
        }   // end menuSortDate_Click()

        //---------------------------------------------------------
        private void menuSortName_Click(object sender, RoutedEventArgs e)
        {
            // This menu item sorts by name in ascending order.
            SortBy = SortByTags.SortNameAscending;

            UpdateRequired = true;
            UpdateWorkspaceList();
        }   // end menuSortName_Click()

        //-----------------------------------------------------
        private void menuSortNameDescending_Click(object sender, RoutedEventArgs e)
        {
            SortBy = SortByTags.SortNameDescending;

            UpdateRequired = true;
            UpdateWorkspaceList();
        }   // end menuSortNameDescending_Click()

        //---------------------------------------------------------
        private void menuSortDateAscending_Click(object sender, RoutedEventArgs e)
        {
            SortBy = SortByTags.SortDateAscending;

            UpdateRequired = true;
            UpdateWorkspaceList();
        }   // end menuSortDateAscending_Click()


        //-----------------------------------------------------
        private void menuBrowse_Click(object sender, RoutedEventArgs e)
        {
            BrowseForFolder();
        }   // end menuBrowse_Click()


        //---------------------------------------------------------
        private void labelPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            BrowseForFolder();
        }

        //------------------------------------------------
        public bool BrowseForFolder()
        {

            // Case view lists a case rather than a folder, so browsing is refused and false is
            // returned.
            if (ViewStyle == ViewStyles.ViewSytleCases)
            {
                return false;
            }

            // Uses the Windows Forms folder dialog; cancelling returns false and leaves everything
            // unchanged.
            System.Windows.Forms.FolderBrowserDialog FolderOpenDlg = new System.Windows.Forms.FolderBrowserDialog();

            System.Windows.Forms.DialogResult result = FolderOpenDlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {

                InputFolder = FolderOpenDlg.SelectedPath;

                UpdateRequired = true;
                UpdateWorkspaceList();

                // The pixel difference between the control and the sort menu is passed as
                // ShrinkPath's character limit.
                int nWidth = Convert.ToInt32(this.ActualWidth - menuSortTools.ActualWidth);

                menuPath.Header = ShrinkPath(m_strPath, nWidth, "...");


                // fire an event to project this data
                FireInputFolderChangedEvent(m_strPath);

                // also add this path to MRU menu items
                if (IsPathInMRU(m_strPath) == false)
                {
                    // Only new paths are added to the recent list; a repeat keeps its current
                    // position.
                    AddToMRU(m_strPath);
                }

                // tell the watcher to monitor the changed directory. Wrap this incase the user changes directories before they can select the new one; that raises a watcher exception
                WatchInputFolder();

                return true;
            }

            return false;

        }   // end BrowseForFolder()



        //----------------------------------------
        public string ShrinkPath(string absolutepath, int limit, string delimiter = "…")
        {
            // A null or empty path gives an empty string, whatever the limit.
            if (string.IsNullOrEmpty(absolutepath))
            {
                return "";
            }

            // split absolue path into file and path of only the document name to get the filename and length
            string strDocName = System.IO.Path.GetFileName(absolutepath);
            int len = strDocName.Length;
            int pathlen = absolutepath.Length;
            // strPath keeps everything before the file name, e.g. for C:\Data\Scans\slide.sws it
            // is C:\Data\Scans\ with a trailing separator.
            string strPath = absolutepath.Substring(0, pathlen - len);

            // Fit absolute path into limit if given
            int lensplit = len + delimiter.Length;
            string seperator = absolutepath.IndexOf("/") > -1 ? "/" : "\\";

            // Too small to fit two delimiters and one character, e.g. a limit below 7 with "...",
            // so nothing is returned.
            if (limit < 2 * delimiter.Length + 1)
            {
                return "";
            }
            else if (limit >= pathlen)
            {
                return absolutepath;
            }
            else if (limit < lensplit)
            {
                // The file name alone does not fit, so it is cut between delimiters, e.g. limit 10
                // with "..." gives "...slid..." for slide.sws.
                return delimiter + strDocName.Substring(0, limit - 2 * delimiter.Length) + delimiter;
            }
            else if (limit == lensplit)
            {
                return delimiter + strDocName;
            }

            // Keeps the start of the path, e.g. limit 16 on C:\Data\Scans\slide.sws keeps 16-13=3
            // characters and gives C:\...\slide.sws, exactly 16 long.
            return strPath.Substring(0, limit - (lensplit + 1)) + delimiter + seperator + strDocName;

        }   // end ShrinkPath()


        //----------------------------------
        private void listScans_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {

        }   // end listScans_MouseRightButtonDown


        //-------------------------------------------------------
        public void UpdateMRU(List<string> NewMRU)
        {
            // Replaces the list with the given paths as they are, without dropping duplicates or
            // trimming to MAX_MRU_COUNT.
            m_MRU.Clear();
            foreach (string sPath in NewMRU)
            {
                m_MRU.Add(sPath);
            }

            UpdatePathMRU();
        }   // end UpdateMRU()

        //------------------------------------------------------
        private bool IsPathInMRU(string sPath)
        {
            foreach (string sMRU in m_MRU)
            {
                // Plain case-sensitive equality, so C:\Data and c:\data count as different
                // folders.
                if (sPath == sMRU)
                {
                    return true;
                }
            }

            return false;
        }

        //------------------------------------------------------
        private void AddToMRU(string sPath)
        {

            if (IsPathInMRU(sPath) == true)
            {
                return;
            }

            // The newest folder goes to the front, which UpdatePathMRU shows as menuMRU1.
            m_MRU.Insert(0, sPath);

            // Trims from the end, e.g. an eleventh entry pushes the oldest, at index 10, out of
            // the list.
            if (m_MRU.Count > MAX_MRU_COUNT)
            {
                // need to delete the extra entry
                for (int i = m_MRU.Count - 1; i >= MAX_MRU_COUNT; i--)
                {
                    m_MRU.RemoveAt(i);
                }
            }


            UpdatePathMRU();

        }   // end AddToMRU()


        //------------------------------------------------------
        public void UpdatePathMRU()
        {
            // The separator is shown only when there is at least one remembered folder.
            if (m_MRU.Count < 1)
            {
                sepMRU.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                sepMRU.Visibility = System.Windows.Visibility.Visible;
            }

            for (int i = 0; i < m_MRU.Count; i++)
            {
                // Item i of the list fills menuMRU(i+1); entries whose menu item is not found are
                // skipped.
                string sName = "menuMRU" + (i + 1).ToString();
                object item = menuPath.FindName(sName);
                if (item != null)
                {
                    MenuItem miItem = item as MenuItem;
                    miItem.Header = m_MRU[i];
                    miItem.Tag = m_MRU[i];
                    miItem.Visibility = System.Windows.Visibility.Visible;
                }
            }

            // Hides the unused menu items up to MAX_MRU_COUNT, so slots left from a longer earlier
            // list disappear.
            for (int i = m_MRU.Count; i < MAX_MRU_COUNT; i++)
            {
                string sName = "menuMRU" + (i + 1).ToString();
                object item = menuPath.FindName(sName);
                if (item != null)
                {
                    MenuItem miItem = item as MenuItem;
                    miItem.Visibility = System.Windows.Visibility.Collapsed;
                }
            }

        }   // UpdatePathMRU()


        //-----------------------------------------------------
        private void mi_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            // The folder comes from Tag, which UpdatePathMRU set to the full path while the header
            // may show it unchanged.
            string sPath = mi.Tag as string;

            InputFolder = sPath;

            // The same width-based limit as BrowseForFolder is used to shorten the header.
            int nWidth = Convert.ToInt32(this.ActualWidth - menuSortTools.ActualWidth);

            menuPath.Header = ShrinkPath(m_strPath, nWidth, "...");

            // The InputFolder setter raised UpdateRequired, so this rebuild always runs; a folder
            // that no longer exists keeps the old entries.
            UpdateWorkspaceList();

            // Watch the chosen folder, as BrowseForFolder does.
            WatchInputFolder();

            FireInputFolderChangedEvent(sPath);

        }   // end mi_Click()

        //-----------------------------------------------------
        private void WatchInputFolder()
        {
            try
            {
                // Assigning a missing folder throws; the exception is swallowed and the watcher
                // keeps its earlier path and state.
                _PathWatcher.Path = m_strPath;
                _PathWatcher.EnableRaisingEvents = true;
            }
            catch (Exception)
            {
            }
        }


        //-----------------------------------------------
        private void menuFileOpen_Click(object sender, RoutedEventArgs e)
        {

            // fire an event for the whole app to open an image
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            dlg.Title = "Load Image";
            // The chosen file goes out through LoadRequest together with the current CaseID; this
            // control does not open it itself.
            dlg.Filter = "Supported image files (*.sws;*.svs;*.tif;*.ndpi;*.szi)|*.sws;*.svs;*.tif;*.ndpi;*.szi|All files (*.*)|*.*";

            // Show open file dialog box
            Nullable<bool> result = dlg.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                // share the event for file change (not dependent on cases)
                FireLoadRequestEvent(dlg.FileName);
            }

        }   // menuFileOpen_Click()

    }   // end class WorkspaceListCtrl
}   // end namespace
