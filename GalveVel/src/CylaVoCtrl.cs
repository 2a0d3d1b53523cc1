/*
 * Hosts one tab per opened workspace file, a folder list and a case list for choosing files, and a
 * toolbar whose actions reach the host window as bubbling routed events. Opening a file creates a
 * viewer and its tab, then loads the file on a later dispatcher tick. Batch work shares one
 * progress window and the counters ConvertCount, ConvertingWs and ConvertingWsName. Conversion
 * handles one file at a time: each ConversionComplete removes the head of _ConversionInfo.WsList
 * and starts the next file from a timer. Copy, move and delete run on BackgroundWorkers. _Settings
 * must be assigned before the control loads, because UserControl_Loaded applies it without a null
 * check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;
using RalreLor;
using System.Globalization;
using System.Xml.Linq;
using System.Diagnostics;
using BelraTec;
using System.Windows.Threading;
using System.ComponentModel.Design;

namespace GalveVel
{
    public partial class CylaVoCtrl : UserControl
    {
        /// <summary>
        /// Raised with LoadRequestArgs carrying the file path and case ID, both when the default
        /// viewer and when any tab viewer reports a finished load. It bubbles, so any ancestor such
        /// as the host window can handle it.
        /// </summary>
        public static readonly RoutedEvent WorkspaceLoadedEvent =
            EventManager.RegisterRoutedEvent("WorkspaceLoaded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CylaVoCtrl));

        public static readonly RoutedEvent HomeRequestEvent =
            EventManager.RegisterRoutedEvent("HomeRequest", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CylaVoCtrl));

        /// <summary>
        /// Carries FullscreenRequestArgs whose ShowFullscreen is read from the fullscreen toggle at
        /// the moment the event is raised. The control itself never resizes a window; the host
        /// decides.
        /// </summary>
        public static readonly RoutedEvent FullscreenRequestEvent =
            EventManager.RegisterRoutedEvent("FullscreenRequest", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CylaVoCtrl));

        /// <summary>
        /// Carries ControlsVisibleRequestArgs whose ShowControls flag follows the active viewer's
        /// ControlsVisible after the space bar toggles it.
        /// </summary>
        public static readonly RoutedEvent ControlsVisibleRequestEvent =
            EventManager.RegisterRoutedEvent("ControlsVisibleRequest", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CylaVoCtrl));

        /// <summary>
        /// Raised by the export button only when UseDefaultExportHandling is false; otherwise the
        /// control shows its own conversion dialogs.
        /// </summary>
        public static readonly RoutedEvent ExportRequestEvent =
             EventManager.RegisterRoutedEvent("ExportRequest", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CylaVoCtrl));

        public static readonly RoutedEvent UploadRequestEvent =
            EventManager.RegisterRoutedEvent("UploadRequest", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CylaVoCtrl));

        /// <summary>
        /// Read and changed only by WsTab_CloseRequest, which keeps it at the same indices as
        /// stackTabs children and WSViewers and renumbers each entry's Index after a removal.
        /// </summary>
        private ObservableCollection<WSTabCtrl> WSTabs = new ObservableCollection<WSTabCtrl>();
        /// <summary>
        /// Holds one viewer per tab, in the same order as tabViews.Items, so the same index picks a
        /// tab and its viewer. CloseView and SelectView depend on the two lists staying aligned.
        /// </summary>
        public ObservableCollection<WSViewCtrl> WSViewers = new ObservableCollection<WSViewCtrl>();
        private ObservableCollection<Grid> gridViewers = new ObservableCollection<Grid>();

        /// <summary>
        /// The viewer that keys, stepping and the delayed load act on. It is set by SelectView,
        /// cleared when its tab closes, and code that needs a viewer anyway falls back to _Viewer.
        /// </summary>
        public WSViewCtrl _ActiveViewer;
        /// <summary>
        /// Never placed in a tab. Its inner OIViewCtrl serves as the viewer control for both lists,
        /// and its MaxZoomFactor is what the MaximumZoom getter reports.
        /// </summary>
        public WSViewCtrl _Viewer = new WSViewCtrl();
        /// <summary>
        /// One-shot 100 ms timer: LoadWorkspace stores the path in sSwsToLoad and starts it, and
        /// the tick opens the file after the new tab has been added and selected. sSwsToLoad holds
        /// one path only, so a second request before the tick replaces the first.
        /// </summary>
        private DispatcherTimer _timerLoad;
        private string sSwsToLoad = null;

        private int _intContextIndex = -1;

        private WorkspaceListCtrl _WsList;
        private CaseViewListCtrl _CaseList;
        public RalreLor.ConversionCntrl _WsConverter;
        private bool _bConversionStarted = false;
        /// <summary>
        /// Queue state for a conversion batch: WsList[0] is the file in progress, and
        /// ConversionsCompleted plus one is its position in the batch. Aborted stops the chain at
        /// the next completion.
        /// </summary>
        private ConversionInfo _ConversionInfo = new ConversionInfo();

        /// <summary>
        /// These view models wrap _WsConverter; after the converter's format, compression or
        /// quality is changed directly, their SetExisting methods are called so they show the new
        /// values.
        /// </summary>
        public ConverterFormatViewModel m_converterFormat;
        public ConverterCompressionViewModel m_converterCompression;
        public ConverterJpegCompressionViewModel m_converterJpegCompression;

        private BelraTec.VeldaVel _CaseMgr;
        public WorkspaceListCtrl WsList { get { return _WsList; } }
        public ConversionInfo ConversionInfo { get { return _ConversionInfo; } }
        public BelraTec.VeldaVel CaseMgr { get { return _CaseMgr; } set { _CaseMgr = value; } }
        private string LastExportPath { get; set; }
        /// <summary>
        /// One progress window shared by conversion, copy, move and delete. It is created lazily,
        /// and each completion path closes it and sets it to null, so the next operation creates a
        /// new one.
        /// </summary>
        private ExportProgress _ExportProgress;
        /// <summary>
        /// Starts the next file of a conversion batch from the dispatcher after the converter
        /// reports completion, instead of inside the completion callback.
        /// </summary>
        private DispatcherTimer m_timerConvert = new DispatcherTimer();
        private Window _OwnerWindow;

        /// <summary>
        /// Written by the copy and delete workers on their own thread and readable by the host.
        /// _FileOpCurrentWs and _FileOpWsCount are the 1-based workspace number and total used to
        /// build _sFileOpStatus.
        /// </summary>
        public string _sFileOpStatus = null;
        public int _FileOpResult = 0;
        public bool _FileOpCancelled = false;
        public int _FileOpCurrentWs = 0;
        public int _FileOpWsCount = 0;
        private List<string> _FileOpErrorList = null;

        private System.ComponentModel.BackgroundWorker _backgroundCopyAllWs;
        private System.ComponentModel.BackgroundWorker _backgroundDeleteAll;

        /// <summary>
        /// Pushes the owner to the default viewer and every open tab viewer; viewers created later
        /// receive it in LoadWorkspace.
        /// </summary>
        public Window OwnerWindow { get { return _OwnerWindow; } set { _OwnerWindow = value; if (_Viewer != null) _Viewer.OwnerWindow = _OwnerWindow; if (WSViewers != null) foreach (WSViewCtrl wsv in WSViewers) wsv.OwnerWindow = _OwnerWindow; } }
        public bool ControlsVisible { get { return _ControlsVisible; } set { _ControlsVisible = value; } }
        private bool _ControlsVisible = true;
        /// <summary>
        /// Returns false and ignores assignments while btnHome is not yet assigned, so a host may
        /// set it before the visual tree exists.
        /// </summary>
        public bool ShowHomeButton { get { if (btnHome == null) return false;  return btnHome.Visibility == Visibility.Visible; } set { if (btnHome == null) return;  btnHome.Visibility = value ? Visibility.Visible : Visibility.Collapsed; } }
        public ViewStyles ViewStyle { get; set; }
        public bool IsLoadListVisible { get; set; }

        public bool UseDefaultExportHandling { get; set; }

        /// <summary>
        /// The fraction of overlap passed to StepViewX and StepViewY for arrow-key stepping; it
        /// reads 0 and ignores writes while no settings object is attached.
        /// </summary>
        public double OverlapFactor
        {
            get
            {
                if (_Settings == null)
                    return 0;

                return _Settings.OverlapFactor;
            }
            set
            {
                if (_Settings != null)
                    _Settings.OverlapFactor = value;
            }
        }

        public bool ShowListOnStartup { get; set; }

        /// <summary>
        /// The setter stores the flag in the settings, then copies the stored value to the default
        /// viewer and every open tab viewer, so all views pan the same way.
        /// </summary>
        public bool PanReversed
        {
            get
            {
                if (_Settings == null) return false;

                return _Settings.PanReversed;
            }
            set
            {
                if (_Settings != null) _Settings.PanReversed= value;

                if (_Viewer!= null)
                    _Viewer.PanReversed = _Settings.PanReversed;
                foreach (WSViewCtrl wsv in WSViewers)
                    wsv.PanReversed = _Settings.PanReversed;
            }
        }
        /// <summary>
        /// Same pattern as PanReversed: settings first, then the default viewer and each tab viewer
        /// receive the stored value.
        /// </summary>
        public bool ZoomWheelReversed
        {
            get
            {
                if (_Settings == null) return false;

                return _Settings.ZoomWheelReversed;
            }
            set
            {
                if (_Settings != null) _Settings.ZoomWheelReversed = value;

                if (_Viewer != null)
                    _Viewer.ZoomWheelReversed = _Settings.ZoomWheelReversed;
                foreach (WSViewCtrl wsv in WSViewers)
                    wsv.ZoomWheelReversed = _Settings.ZoomWheelReversed;
            }
        }
        public double MaximumZoom
        {
            // Reads the default viewer's inner view rather than the settings, so it reflects the
            // value after clamping.
            get
            {
                return _Viewer.OIViewCtrl.MaxZoomFactor;
            }
            set
            {
                // Clamped to 1 through 10, so 0.5 becomes 1 and 15 becomes 10. The limit is stored
                // in the inner view, the settings, the viewer and each open tab.
                double dVal = value;

                // Make sure in a reasonable range
                if (dVal < 1) dVal = 1;
                if (dVal > 10) dVal = 10;

                // Save it
                _Viewer.OIViewCtrl.MaxZoomFactor = dVal;
                _Settings.MaximumZoom = dVal;

                _Viewer.MaximumZoom = dVal;

                // The magnification limit is the zoom factor times the objective magnification: a
                // limit of 4 on a 20x objective gives 80. Each tab uses its own ObjectiveMag, so
                // tabs showing scans at different objectives get different limits.
                double dMax = dVal * _Viewer.ObjectiveMag;
                _Viewer.SetMaxMag(dMax);
                foreach (WSViewCtrl wsv in WSViewers)
                {
                    wsv.MaximumZoom = dVal;
                    wsv.SetMaxMag(dVal * wsv.ObjectiveMag);
                }

            }
        }

        public Settings _Settings;

        //------------------------------------------------------------------
        public CylaVoCtrl()
        {
            // Builds the lists, timers, converter, view models and both workers once. It reads no
            // settings, which lets the host assign _Settings after construction but before the
            // Loaded event.
            InitializeComponent();

            // The lists read scan areas through the hidden default viewer.
            _WsList = new WorkspaceListCtrl();
            _WsList.LoadRequest += new RoutedEventHandler(_WsList_LoadRequest);
            _WsList.InputFolderChanged += new RoutedEventHandler(_WsList_InputFolderChanged);
            _WsList.SetViewerCtrl(_Viewer.OIViewCtrl);

            _CaseList = new CaseViewListCtrl();
            // Workspaces chosen inside the case list go through the same load handler as the
            // folder list, so both views open tabs the same way.
            _CaseList.WsList.LoadRequest += new RoutedEventHandler(_WsList_LoadRequest);
            _CaseList.WsList.SetViewerCtrl(_Viewer.OIViewCtrl);

            // Load notices from the default viewer are re-raised as this control's WorkspaceLoaded
            // routed event.
            _Viewer.WorkspaceLoaded += new RoutedEventHandler(_Viewer_WorkspaceLoaded);

            _timerLoad = new DispatcherTimer();
            _timerLoad.Tick += new EventHandler(_timerLoad_Tick);
            _timerLoad.Interval = new TimeSpan(0, 0, 0, 0, 100);

            m_timerConvert.Tick += new EventHandler(m_timerConvert_Tick);
            m_timerConvert.Interval = new TimeSpan(0, 0, 0, 0, 100);

            _WsConverter = new RalreLor.ConversionCntrl();
            // ConversionComplete drives the batch chain, one file at a time; ProgressEvent feeds
            // the progress window.
            _WsConverter.ConversionComplete += new _IConversionCntrlEvents_ConversionCompleteEventHandler(_WsConverter_ConversionComplete);
            _WsConverter.ProgressEvent += new _IConversionCntrlEvents_ProgressEventEventHandler(_WsConverter_ProgressEvent);

            m_converterFormat = new ConverterFormatViewModel(_WsConverter);
            m_converterCompression = new ConverterCompressionViewModel(_WsConverter);
            m_converterJpegCompression = new ConverterJpegCompressionViewModel(_WsConverter);

            _FileOpErrorList = new List<string>();

            // Cancellation is cooperative: CopyWorkspace and the DoWork loop check
            // CancellationPending between files, so the file in progress always finishes.
            _backgroundCopyAllWs = new System.ComponentModel.BackgroundWorker();
            _backgroundCopyAllWs.WorkerReportsProgress = true;
            _backgroundCopyAllWs.WorkerSupportsCancellation = true;
            _backgroundCopyAllWs.DoWork += new DoWorkEventHandler(_backgroundCopyAllWs_DoWork);
            _backgroundCopyAllWs.ProgressChanged += new ProgressChangedEventHandler(_backgroundCopyAllWs_ProgressChanged);
            _backgroundCopyAllWs.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_backgroundCopyAllWs_RunWorkerCompleted);

            _backgroundDeleteAll = new System.ComponentModel.BackgroundWorker();
            _backgroundDeleteAll.WorkerReportsProgress = true;
            _backgroundDeleteAll.WorkerSupportsCancellation = true;
            _backgroundDeleteAll.DoWork += new DoWorkEventHandler(_backgroundDeleteAll_DoWork);
            _backgroundDeleteAll.ProgressChanged += new ProgressChangedEventHandler(_backgroundDeleteAll_ProgressChanged);
            _backgroundDeleteAll.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_backgroundDeleteAll_RunWorkerCompleted);
        }

        //------------------------------------------------------------------
        //------------------------------------------------------------------
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            // The list controls are created once in the constructor and re-parented here; clearing
            // first keeps a repeated Loaded from adding a second copy. Both grids start hidden.
            gridLoad.Children.Clear();
            gridLoad.Children.Add(_WsList);
            gridLoad.Visibility = Visibility.Collapsed;

            gridCases.Children.Clear();
            gridCases.Children.Add(_CaseList);
            gridCases.Visibility = Visibility.Collapsed;
            IsLoadListVisible = false;

            // Keys are taken from the host window so stepping and Space work wherever focus is
            // within it. The handler is removed first, so a second load does not add it twice.
            Window win = Window.GetWindow(this);
            win.KeyDown -= Win_KeyDown;
            win.KeyDown += new System.Windows.Input.KeyEventHandler(Win_KeyDown);

            // Requires _Settings; a null settings object throws here.
            ApplySettings();

            // With ShowListOnStartup the folder or case list opens at once, depending on
            // ViewStyle.
            if (ShowListOnStartup)
            {
                IsLoadListVisible = true;
                ShowWorkspaceList(true);
            }
        }

        private void ApplySettings()
        {
            // Each value goes through the control's property, so each setter also pushes it to the
            // viewers, and MaximumZoom clamps it to 1 through 10 before writing it back to the
            // settings.
            PanReversed = _Settings.PanReversed;
            OverlapFactor = _Settings.OverlapFactor;
            ZoomWheelReversed = _Settings.ZoomWheelReversed;
            MaximumZoom = _Settings.MaximumZoom;

            _WsList.InputFolder = _Settings.InputFolder;
            _WsList.UpdateMRU(_Settings.MRU);

            // The view models show the converter's values, so they read them again.
            _WsConverter.FormatType = (oiFormat)_Settings.ConversionFormat;
            _WsConverter.CompressionType = (oiCompression)_Settings.CompressionType;
            _WsConverter.JPEGCompression = _Settings.CompressionQuality;
            m_converterFormat.SetExistingFormat();
            m_converterCompression.SetExistingCompression();
            m_converterJpegCompression.SetExistingJpegValue();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_Settings != null)
            {
                // Writes the recent-files list and the converter's current format, compression and
                // quality back into the settings and saves them, so the next session starts with
                // the same choices.
                _Settings.UpdateMRU(_WsList.MRU);

				_Settings.ConversionFormat = (int)_WsConverter.FormatType;
                _Settings.CompressionType = (int)_WsConverter.CompressionType;
                _Settings.CompressionQuality = _WsConverter.JPEGCompression;

                _Settings.SaveSettings();
            }
        }

        // Return the index of the tab input, or -1 if not found
        int GetIndexOfTab(TabItem ti)
        {
            // Compares by reference, so only the exact TabItem instance matches.
            for (int i = 0; i < tabViews.Items.Count; i++)
            {
                if (tabViews.Items[i] == ti)
                    return i;
            }

            // Not found
            return -1;
        }

        // Button click event to close all tabs
        private void menuCloseAll_Click(object sender, RoutedEventArgs e)
        {
            // Closing from the last index down keeps each remaining index valid while items are
            // removed.
            for (int i = tabViews.Items.Count-1; i >= 0 ; i--)
            {
                CloseView(i);
            }
        }
        // Button click event to close all but the tab specified in the Tag
        private void menuCloseAllButThis_Click(object sender, RoutedEventArgs e)
        {
            TabItem ti = (TabItem)((MenuItem)sender).Tag;

            int iIndex = GetIndexOfTab(ti);
            if (iIndex < 0) return;
            if (iIndex > (tabViews.Items.Count - 1)) return;

            // First closes every tab after the kept one, then closes index 0 once per tab before
            // it, since each removal shifts the kept tab left. With five tabs and index 2 kept,
            // tabs 4 and 3 close, then index 0 closes twice, leaving only the kept tab.
            for (int j = tabViews.Items.Count - 1; j > iIndex; j--)
            {
                CloseView(j);
            }

            for (int k = 0; k < iIndex; k++)
            {
                CloseView(0);
            }
        }
        // Button click event to close the tab specified in the Tag
        private void menuCloseThis_Click(object sender, RoutedEventArgs e)
        {
            TabItem ti = (TabItem)((MenuItem)sender).Tag;

            int iIndex = GetIndexOfTab(ti);
            if (iIndex < 0) return;
            if (iIndex > (tabViews.Items.Count - 1)) return;

            CloseView(iIndex);
        }

        //--------------------------------------

        /// <summary>
        /// Handle key down event on the window where this control is hosted
        /// </summary>
        void Win_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Arrow keys step the active view by one screen in that direction; the paging keys are
            // caught but do nothing. Other keys pass through untouched.
            Key key = e.Key;

            switch (key)
            {
                case Key.Space:
                    {
                        SpacebarHandler();
                        break;
                    }
                case Key.Left:
                    { StepViewX(-1); break; }
                case Key.Right:
                    { StepViewX(1); break; }
                case Key.Up:
                    { StepViewY(-1); break; }
                case Key.Down:
                    { StepViewY(1); break; }
                case Key.PageUp:
                case Key.PageDown:
                case Key.End:
                case Key.Home:
                    { break; }
            }

        }
        /// <summary>
        /// Handle key down => space bar, handle fullscreen toggle
        /// </summary>
        private void SpacebarHandler()
        {
            // Toggles the active viewer's controls, hides or shows the toolbar to match, and
            // informs the host. The fullscreen toggle is set before FullscreenRequest is raised,
            // because that event reads IsFullscreenChecked, so hidden controls request fullscreen.
            WSViewCtrl viewer = _ActiveViewer ?? _Viewer;
            viewer.ControlsVisible = !viewer.ControlsVisible;

            dockMainTools.Visibility = viewer.ControlsVisible ? Visibility.Visible : Visibility.Collapsed;

            FireControlsVisibleRequestEvent(viewer.ControlsVisible);

            btnFullscreen.IsChecked = !viewer.ControlsVisible;

            FireFullscreenRequestEvent();
        }
        /// <summary>
        /// Step the view in the X direction Left / Right
        /// </summary>
        private void StepViewX(int iDir)
        {
            // Without an active viewer, for example after its tab was closed, arrow keys are
            // ignored.
            if (_ActiveViewer == null) return;

            _ActiveViewer.StepViewX(iDir, OverlapFactor);
        }
        /// <summary>
        /// Step the view in the Y direction Up / Down
        /// </summary>
        private void StepViewY(int iDir)
        {
            if (_ActiveViewer == null) return;

            _ActiveViewer.StepViewY(iDir, OverlapFactor);
        }

        private void _Viewer_WorkspaceLoaded(object sender, RoutedEventArgs e)
        {
            // The cast assumes the viewer always raises LoadRequestArgs; other argument types
            // would throw here.
            LoadRequestArgs largs = (LoadRequestArgs)e;

            FireWorkspaceLoadedEvent(largs.FilePath, largs.CaseID);
        }

        // Method to toggle full-screen
        public void ToggleFullscreen(object sender, RoutedEventArgs e)
        {
            FireFullscreenRequestEvent();
        }
        /// <summary>
        /// Routed event, WorkspaceLoaded
        /// </summary>
        public event RoutedEventHandler WorkspaceLoaded
        {
            add { AddHandler(WorkspaceLoadedEvent, value); }
            remove { RemoveHandler(WorkspaceLoadedEvent, value); }
        }
        /// <summary>
        /// Fire routed event for WorkspaceLoaded
        /// </summary>
        public void FireWorkspaceLoadedEvent(string FilePath, string CaseID)
        {
            // Raised from this control, so handlers see it as the source and the event bubbles up
            // from here.
            LoadRequestArgs args = new LoadRequestArgs(WorkspaceLoadedEvent);
            args.FilePath = FilePath;
            args.CaseID = CaseID;

            this.RaiseEvent(args);
        }

        /// <summary>
        /// Routed event, HomeRequest
        /// </summary>
        public event RoutedEventHandler HomeRequest
        {
            add { AddHandler(HomeRequestEvent, value); }
            remove { RemoveHandler(HomeRequestEvent, value); }
        }
        /// <summary>
        /// Fire routed event for HomeRequest
        /// </summary>
        public void FireHomeRequestEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(HomeRequestEvent);

            this.RaiseEvent(args);
        }

        /// <summary>
        /// Routed event, FullscreenRequest
        /// </summary>
        public event RoutedEventHandler FullscreenRequest
        {
            add { AddHandler(FullscreenRequestEvent, value); }
            remove { RemoveHandler(FullscreenRequestEvent, value); }
        }
        /// <summary>
        /// Fire routed event for FullscreenRequest
        /// </summary>
        public void FireFullscreenRequestEvent()
        {
            FullscreenRequestArgs args = new FullscreenRequestArgs(FullscreenRequestEvent);
            args.ShowFullscreen = IsFullscreenChecked;

            this.RaiseEvent(args);
        }
        /// <summary>
        /// Routed event, ControlsVisibleRequest
        /// </summary>
        public event RoutedEventHandler ControlsVisibleRequest
        {
            add { AddHandler(ControlsVisibleRequestEvent, value); }
            remove { RemoveHandler(ControlsVisibleRequestEvent, value); }
        }
        /// <summary>
        /// Fire routed event for ControlsVisibleRequest
        /// </summary>
        public void FireControlsVisibleRequestEvent(bool bShowControls)
        {
            ControlsVisibleRequestArgs args = new ControlsVisibleRequestArgs(ControlsVisibleRequestEvent);
            args.ShowControls = bShowControls;

            this.RaiseEvent(args);
        }
        /// <summary>
        /// Routed event, ExportRequest
        /// </summary>
        public event RoutedEventHandler ExportRequest
        {
            add { AddHandler(ExportRequestEvent, value); }
            remove { RemoveHandler(ExportRequestEvent, value); }
        }
        /// <summary>
        /// Fire routed event for ExportRequest
        /// </summary>
        public void FireExportRequestEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(ExportRequestEvent);

            this.RaiseEvent(args);
        }
        /// <summary>
        /// Routed event, UploadRequest
        /// </summary>
        public event RoutedEventHandler UploadRequest
        {
            add { AddHandler(UploadRequestEvent, value); }
            remove { RemoveHandler(UploadRequestEvent, value); }
        }
        /// <summary>
        /// Fire routed event for UploadRequest
        /// </summary>
        public void FireUploadRequestEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(UploadRequestEvent);

            this.RaiseEvent(args);
        }
        /// <summary>
        /// Return true if the fullscreen button is checked
        /// </summary>
        public bool IsFullscreenChecked { get { return btnFullscreen.IsChecked == true || btnFullscreen.IsChecked == null; } }
        //---------------------------------------
        private void _timerLoad_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per start.
            _timerLoad.Stop();
            FinishWorkspaceLoad(_ActiveViewer,  sSwsToLoad);
        }
        /// <summary>
        /// Load the workspace in the selected viewer control.
        /// </summary>
        private void FinishWorkspaceLoad(WSViewCtrl wsv, string sSws)
        {
            // The file goes to whichever viewer is active when the timer fires; nothing is loaded
            // if there is none or no path is pending. Load exceptions are shown in a message box
            // and not rethrown.
            if (_ActiveViewer != null)
            {
                if (sSws != null)
                {
                    try
                    {
                        _ActiveViewer.LoadWorkspace(sSws);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show("Error: " + ex.ToString(), "Load Workspace Error", MessageBoxButton.OK);
                    }
                }
            }
        }
        /// <summary>
        /// Event handler, a workspace has been double-clicked, or the single Load button clicked.
        /// </summary>
        private void _WsList_LoadRequest(object sender, RoutedEventArgs e)
        {
            LoadRequestArgs largs = (LoadRequestArgs)e;

            LoadWorkspace(largs.FilePath, largs.CaseID);
        }
        // Call at application start up with sfile=null for default behavior of getting sws filename
        public bool LoadWorkspace(string sFile)
        {
            // Uses an empty case ID.
            return LoadWorkspace(sFile, "");
        }
        //---------------------------------------
        // Call from application start up OR from the list-box double-click event
        public bool LoadWorkspace(string sFile, string sCaseID)
        {
            int index = 0;

            _ActiveViewer =  _Viewer;

            // Each new viewer starts with the owner window and the current zoom limit and pan and
            // wheel directions taken from this control's properties.
            WSViewCtrl wsv = new WSViewCtrl(this);
            wsv.OwnerWindow = _OwnerWindow;

            wsv.MaximumZoom = MaximumZoom;
            wsv.PanReversed = PanReversed;
            wsv.ZoomWheelReversed = ZoomWheelReversed;
            wsv.WorkspaceLoaded += new RoutedEventHandler(view_WorkspaceLoaded);

            // The viewer is appended to WSViewers just as its tab is appended to tabViews below,
            // so both get the same index.
            WSViewers.Add(wsv);
            index = WSViewers.Count - 1;
            _ActiveViewer = wsv;

            TabItem myTabItem = new TabItem();

            StackPanel stackPanel1 = new StackPanel();
            stackPanel1.Orientation = System.Windows.Controls.Orientation.Horizontal;
            Label myLabel = new Label();

            // The tab header shows only the file name part of the path.
            myLabel.Content = System.IO.Path.GetFileName(sFile);

            Image image1 = new Image();
            System.Windows.Media.Imaging.BitmapImage bitmap1 = new System.Windows.Media.Imaging.BitmapImage();
            bitmap1.BeginInit();
            bitmap1.UriSource =
                new Uri("pack://application:,,,/GalveVel;component/Images/Delete16.png");
            bitmap1.EndInit();
            image1.Source = bitmap1;
            // The close image is tagged with the TabItem itself rather than an index, because
            // indices shift as other tabs close; CloseButton_Click looks up the current index when
            // clicked.
            image1.MouseLeftButtonDown +=
                new System.Windows.Input.MouseButtonEventHandler(CloseButton_Click);
            image1.Tag = myTabItem;
            image1.Width = 14;
            image1.Height = 14;
            image1.Cursor = System.Windows.Input.Cursors.Hand;

            stackPanel1.Children.Add(myLabel);
            stackPanel1.Children.Add(image1);

            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();
            System.Windows.Controls.MenuItem mi1 = new System.Windows.Controls.MenuItem();
            System.Windows.Controls.MenuItem mi2 = new System.Windows.Controls.MenuItem();
            System.Windows.Controls.MenuItem mi3 = new System.Windows.Controls.MenuItem();

            mi1.Header = "Close This";
            mi2.Header = "Close All But This";
            mi3.Header = "Close All";

            // All three menu items are tagged with the tab they belong to; Close All ignores the
            // tag.
            mi1.Tag = myTabItem;
            mi2.Tag = myTabItem;
            mi3.Tag = myTabItem;

            mi1.Click += new RoutedEventHandler(menuCloseThis_Click);
            mi2.Click += new RoutedEventHandler(menuCloseAllButThis_Click);
            mi3.Click += new RoutedEventHandler(menuCloseAll_Click);

            cm.Items.Add(mi1);
            cm.Items.Add(mi2);
            cm.Items.Add(mi3);

            stackPanel1.ContextMenu = cm;

            myTabItem.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(ti_MouseRightButtonDown);

            myTabItem.Header = stackPanel1;
            myTabItem.MaxHeight = 32;

            // This Tag keeps the index at creation time and is not renumbered when earlier tabs
            // close.
            myTabItem.Tag = index;

            myTabItem.Content = WSViewers[index];

            // Add to the tabs control collection and select it
            tabViews.Items.Add(myTabItem);
            // Now the tab's position, which equals the viewer's index while WSViewers and tabViews
            // stay aligned.
            index = tabViews.Items.Count - 1;

            try
            {
                _ActiveViewer.SetConverter(_WsConverter);         

                // The export case ID
                _ActiveViewer.CaseID = sCaseID;

                // The file is only recorded here; the timer started below opens it after the tab
                // is selected.
                sSwsToLoad = sFile;
              
                // Selects the new tab and makes its viewer active, so the delayed load targets it.
                SelectView(index);
            }
            catch
            {
                System.Windows.MessageBox.Show("Error loading workspace " + sFile, "Load Error", MessageBoxButton.OK);
            }
            gridLoad.Visibility = Visibility.Collapsed;
            gridCases.Visibility = Visibility.Collapsed;
            IsLoadListVisible = false;
            UpdateOpenTool();

            // The method returns true even when the block above reported an error.
            _timerLoad.Start();

            // Success
            return true;
        }
        //----------------------------
        private void ti_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TabItem ti = (TabItem)sender;
        }

        private void view_WorkspaceLoaded(object sender, RoutedEventArgs e)
        {
            LoadRequestArgs largs = (LoadRequestArgs)e;

            FireWorkspaceLoadedEvent(largs.FilePath, largs.CaseID);
        }
        /// <summary>
        /// Removes the viewer and the tab at the same index; out-of-range indices, including -1
        /// from a failed tab lookup, are ignored. The active viewer reference is cleared if it
        /// belonged to this tab.
        /// </summary>
        private void CloseView(int index)
        {
            if (index < 0) return;
            if (index > (tabViews.Items.Count - 1)) return;

            // Find the tab
            TabItem ti = (TabItem)tabViews.Items[index];
            // Detaches the viewer from the tab before the tab is removed.
            ti.Content = null;

            // Remove from collections
            if (WSViewers[index] == _ActiveViewer)
                _ActiveViewer = null;
            WSViewers.RemoveAt(index);
            tabViews.Items.Remove(ti);
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {           
            Image img = (Image)sender;
            int iIndex = GetIndexOfTab((TabItem)img.Tag);
            CloseView(iIndex);
        }
        private void _WsList_InputFolderChanged(object sender, RoutedEventArgs e)
        {
            InputFolderChangedArgs args = (InputFolderChangedArgs)e;

            // A folder change is saved at once, together with the recent-files list, rather than
            // waiting for Unloaded.
            if (_Settings != null)
            {
                _Settings.InputFolder = args.FolderPath;
                _Settings.UpdateMRU(_WsList.MRU);
                _Settings.SaveSettings();
            }
        }

        public void SelectView(int Index)
        {
            // Setting SelectedIndex raises tabViews_SelectionChanged, which calls this method
            // again with the same index; the second call repeats the same assignments.
            tabViews.SelectedIndex = Index;
            // The keys act on the viewer of the tab on screen.
            _ActiveViewer = (Index >= 0 && Index < WSViewers.Count) ? WSViewers[Index] : null;
        }

        private void WsTab_SelectRequest(object sender, RoutedEventArgs e)
        {
            SelectRequestArgs args = (SelectRequestArgs)e;

            int index = args.ZeroIndex;

            SelectView(index);
        }

        private void WsTab_CloseRequest(object sender, RoutedEventArgs e)
        {
            CloseRequestArgs args = (CloseRequestArgs)e;

            int index = args.ZeroIndex;

            // Removes the closed entry from the viewer list, the tab panel and WSTabs at the same
            // index, then renumbers the remaining tabs from 0. Closing index 2 of four leaves
            // indices 0 to 2 and selects index 1; closing index 0 selects the new first tab when
            // one remains.
            WSViewers.RemoveAt(index);
            stackTabs.Children.RemoveAt(index);

            // Remove from the list of Tabs too while unsubscribing from events

            WSTabs[index].SelectRequest -= new RoutedEventHandler(WsTab_SelectRequest);
            WSTabs[index].CloseRequest -= new RoutedEventHandler(WsTab_CloseRequest);

            WSTabs.RemoveAt(args.ZeroIndex);

            // Renumber tabs
            int iCount = 0;
            foreach (WSTabCtrl wt in WSTabs)
            {
                wt.Index = iCount++;
            }

            if (index == 0)
            {
                // Select another tab, preferably at the start, if there are remaining tabs
                if (WSTabs.Count > 0)
                    SelectView(0);
            }
            else
            {
                // Select another tab, preferably BEFORE the closed on, IF NON-zero here
                SelectView(index - 1);
            }
        }
        //---------------------------
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
           DoOpenHandler();
        }
        public void ShowButton(string ButtonID, bool IsVisible)
        {
           UIElement ui = null;

            // Case-insensitive; an unknown ID leaves every button unchanged.
            switch (ButtonID.ToUpper())
            {
                case "HOME": { ui = btnHome; break; }
                case "EXPORT": { ui = btnExport; break; }
                case "CLOUD": { ui = btnShare; break; }
                case "FULLSCREEN": { ui = btnFullscreen; break; }
            }
            if (ui == null) return;

            ui.Visibility = IsVisible ? Visibility.Visible : Visibility.Collapsed;
        }
        //-----------------------------
        public void ShowWorkspaceList(bool bShow)
        {
            // Showing picks the folder list or the case list by ViewStyle; hiding collapses both
            // grids. Unlike DoOpenHandler, it does not change IsLoadListVisible.
            if (bShow)
            {
                gridLoad.Visibility = Visibility.Visible;
                this.UpdateLayout();
                if (ViewStyle == ViewStyles.ViewStyleFolder)
                {
                    gridCases.Visibility = Visibility.Collapsed;
                    _CaseList.Visibility = Visibility.Collapsed;
                    _WsList.Visibility = Visibility.Visible;

                    _WsList.UpdateWorkspaceList();
                }
                else
                {
                    gridLoad.Visibility = Visibility.Collapsed;
                    gridCases.Visibility = Visibility.Visible;
                    _WsList.Visibility = Visibility.Collapsed;
                    _CaseList.Visibility = Visibility.Visible;
                    _CaseList.UpdateCaseList();
                }
            }
            else
            {
                gridLoad.Visibility = Visibility.Collapsed;
                gridCases.Visibility = Visibility.Collapsed;
            }
            UpdateOpenTool();
        }
        //-----------------------------
        private void DoOpenHandler()
        {
			// Toggles the list panel, keyed on IsLoadListVisible. The folder view shows gridLoad
			// and refreshes the workspace list; any other view style shows the case list.
			if (!IsLoadListVisible)
			{
				if (ViewStyle == ViewStyles.ViewStyleFolder)
				{
                    gridCases.Visibility = Visibility.Collapsed;
                    gridLoad.Visibility = Visibility.Visible;

                    this.UpdateLayout();
                    _CaseList.Visibility = Visibility.Collapsed;
                    _WsList.Visibility = Visibility.Visible;
                    // Layout is updated above so ActualWidth reflects the visible grid; items are
                    // limited to 90 percent of it, so an 800-pixel list allows 720-pixel items.
                    _WsList.MaxItemWidth = _WsList.ActualWidth * 0.9;
                    _WsList.UpdateWorkspaceList();
				}
				else
				{
                    gridLoad.Visibility = Visibility.Collapsed;
                    gridCases.Visibility = Visibility.Visible;

                    _WsList.Visibility = Visibility.Collapsed;
                    _CaseList.Visibility = Visibility.Visible;
                    _CaseList.UpdateCaseList();
				}
                IsLoadListVisible = true;
			}
			else
			{
				gridLoad.Visibility = Visibility.Collapsed;
                gridCases.Visibility = Visibility.Collapsed;
                IsLoadListVisible = false;
			}
			UpdateOpenTool();
        }

        private void UpdateOpenTool()
        {
            // Shows the open icon while the list is hidden and the close icon while it is shown.
            // An icon that fails to load is skipped silently; the toggle state is still set.
            if (!IsLoadListVisible)
            {
                try
                {
                    BitmapImage biOpen = new BitmapImage();

                    biOpen.BeginInit();
                    biOpen.UriSource = new Uri("pack://application:,,,/GalveVel;component/Images/Open32.png");
                    biOpen.EndInit();
                    imgOpen.Source = biOpen;
                }
                catch
                {
                }

                btnOpen.IsChecked = false;
            }
            else
            {
                try
                {
                    BitmapImage biClose = new BitmapImage();

                    biClose.BeginInit();
                    biClose.UriSource = new Uri("pack://application:,,,/GalveVel;component/Images/Close32.png");
                    biClose.EndInit();
                    imgOpen.Source = biClose;
                }
                catch
                {
                }

                btnOpen.IsChecked = true;
            }
        }
        //-------------------- handlers for tool spec buttons --------------
        private void btnHome_Click(object sender, RoutedEventArgs e)
        {
          FireHomeRequestEvent();
        }

        private void btnFullscreen_Click(object sender, RoutedEventArgs e)
        {
            // The event reads the toggle state first; the icon is then switched to match it.
            FireFullscreenRequestEvent();

            if (IsFullscreenChecked)
                imgFullscreen.Source = new BitmapImage(new Uri("pack://application:,,,/GalveVel;component/Images/fullscreen-off_2@48px.png"));
            else
                imgFullscreen.Source = new BitmapImage(new Uri("pack://application:,,,/GalveVel;component/Images/fullscreen_2@48px.png"));
             
        }

        private void btnShare_Click(object sender, RoutedEventArgs e)
        {
            FireUploadRequestEvent();
        }
        //--------------------export--------------
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (UseDefaultExportHandling)
            {
                PromptForConversion();
            }
            else
            {
                // Notify the host app, fire an event
                FireExportRequestEvent();
            }
        }

        /// <summary>
        /// Method to initiate a workspace export/conversion, showing correct dialog per view style
        /// </summary>
        public bool PromptForConversion()
        {
            // The cases style uses the case export dialog; every other style, including the folder
            // view, gets the folder operations dialog.
            ViewStyles eStyle = this.ViewStyle;
            if (eStyle == ViewStyles.ViewSytleCases)
            {
                ShowCaseConversionDialog();
            }
            else
            {
                ShowFolderOpsDialog();
            }
            return true;
        }

        /// <summary>
        /// Show a dialog to select folder copy, move, delete or convert
        /// </summary>
        public bool ShowFolderOpsDialog()
        {
            // The dialog starts in the last output folder; on OK the chosen folder is saved before
            // the chosen operation starts.
            FileOpsWin winOps = new FileOpsWin(this);

            winOps.DestFolder = _Settings.OutputFolder;

            bool bReturn = (bool)winOps.ShowDialog();

            if (bReturn == true)
            {
                _Settings.OutputFolder = winOps.DestFolder;
                _Settings.SaveSettings();
                // Copy and move share one worker and differ only in the move flag; delete runs on
                // its own worker, and convert chains through the converter control.
                switch (winOps.FileOpAction)
                {
                    case FileOpsActions.FileOpCopy:
                        {
                            StartCopyWs(winOps.SwsList, winOps.DestFolder, false);
                            break;
                        }
                    case FileOpsActions.FileOpMove:
                        {
                            StartCopyWs(winOps.SwsList, winOps.DestFolder, true);
                            break;
                        }
                    case FileOpsActions.FileOpDelete:
                        {
                            StartDeleteWsList(winOps.SwsList);
                            break;
                        }
                    case FileOpsActions.FileOpConvert:
                        {
                            StartWorkspaceConversion(winOps.SwsList, winOps.DestFolder);
                            break;
                        }
                }
            }
            return bReturn;
        }
        /// <summary>
        /// Needs a case manager, otherwise returns false without showing anything. "Current scan"
        /// means the workspace on screen. Any other choice converts every workspace file the case
        /// manager lists for the chosen case. An empty list shows no progress window.
        /// </summary>
        public bool ShowCaseConversionDialog()
        {
            // Default is based on the workspace selected, if there is no case manager or info
            if (CaseMgr == null)
                return false;

            List <string> SlideList;

            // Show ExportWin and take action based on user selections 
            ExportWin winExport = new ExportWin(this);
            
            // Uses the tab viewer on screen, or the hidden default viewer when no tab is active.
            WSViewCtrl viewer = _ActiveViewer ?? _Viewer;
            string SelectedWsPath = viewer.WsPath;

            // The case of the workspace on screen; ExportWin reads it from the case manager.
            CaseMgr.ActiveCaseID = viewer.CaseID;
            winExport.CaseID = CaseMgr.ActiveCaseID;
            winExport.CurrentWsPath = SelectedWsPath;

            bool bReturn = (bool)winExport.ShowDialog();
            if (bReturn == true)
            {
                switch (winExport.ExportAction)
                {
                    case ExportActions.ExportCurrentScan:
                        {
                            // Build 1-member list
                            SlideList = new List<string>();
                            SlideList.Add(SelectedWsPath);
                            break;
                        }
                    default:
                        {
                            // Build list from db
                            SlideList = CaseMgr.GetSwsFilesForCase(winExport.CaseID);
                            break;
                        }
                }

                // The progress window is prepared here and StartWorkspaceConversion prepares the
                // same instance again, so the list is shown once with its count reset to zero.
                if (SlideList.Count > 0)
                {
                    // Create and show the progress dialog
                    if (_ExportProgress == null)
                        _ExportProgress = new ExportProgress();

                    _ExportProgress.CancelRequested = false;
                    _ExportProgress.SetProgress(0);
                    _ExportProgress.SetWsProgress(0, SlideList.Count, "");
                    _ExportProgress.Show();
                    _ExportProgress.Visibility = Visibility.Visible;

                    StartWorkspaceConversion(SlideList, winExport.CaseID, winExport.OutputFormat);
                }
            }

            return bReturn;
        }
        /// <summary>
        /// Converts the list in the given format into the case's output folder, through the same
        /// chain as the folder overload. A null or empty list does nothing.
        /// </summary>
        public void StartWorkspaceConversion(List<string> WsList, string CaseID, RalreLor.oiFormat OutputFormat )
        {
            if (WsList == null) return;
            if (WsList.Count < 1) return;

            // The chosen format is set on the converter, so the next overload saves it into the
            // settings and later conversions default to it.
            _WsConverter.FormatType = OutputFormat;
            // The case's output folder comes from the case manager and becomes the destination for
            // every file.
            StartWorkspaceConversion(WsList, CaseMgr.ValidateCaseOutputFolder(CaseID));
        }
        public void StartWorkspaceConversion(List<string> WsList, string DestFolder)
        {
            if (WsList == null) return;
            if (WsList.Count < 1) return;

            // Create and show the progress dialog
            if (_ExportProgress == null)
                _ExportProgress = new ExportProgress();

            _ExportProgress.CancelRequested = false;
            _ExportProgress.SetProgress(0);
            _ExportProgress.SetWsProgress(0, WsList.Count, "");
            _ExportProgress.Show();
            _ExportProgress.Visibility = Visibility.Visible;

            // The caller's list itself is stored, not a copy, and the completion handler removes
            // items from its front as files finish.
            _ConversionInfo.WsList = WsList;
            _ConversionInfo.DestFolder = DestFolder;
            _ConversionInfo.ConversionsRequested = WsList.Count;
            _ConversionInfo.ConversionsCompleted = 0;
            _ConversionInfo.Aborted = false;

            // Convert in a worker!
            ConvertCount = WsList.Count;

            // Converter choices are saved when a batch starts, not only when the control unloads.
            _Settings.ConversionFormat = (int)_WsConverter.FormatType;
            _Settings.CompressionType = (int)_WsConverter.CompressionType;
            _Settings.CompressionQuality = _WsConverter.JPEGCompression;
            _Settings.SaveSettings();

            // The window title names the target format; a format not listed gets a generic title.
            switch (_WsConverter.FormatType)
            {
                case RalreLor.oiFormat.oi_Aperio:
                    {
                        _ExportProgress.Title = "Converting Workspace(s) to Aperio SVS";
                        break;
                    }
                case RalreLor.oiFormat.oi_AperioForIMS:
                    {
                        _ExportProgress.Title = "Converting Workspace(s) to SVS for Philips IMS";
                        break;
                    }
                case RalreLor.oiFormat.oi_AperioForInstaslide:
                    {
                        _ExportProgress.Title = "Converting Workspace(s) to SVS for Instaslide";
                        break;
                    }
                case RalreLor.oiFormat.oi_Hamamatsu:
                    {
                        _ExportProgress.Title = "Converting Workspace(s) to Hamamatsu NDPI";
                        break;
                    }
                case RalreLor.oiFormat.oi_Tiff:
                    {
                        _ExportProgress.Title = "Converting Workspace(s) to Tiff";
                        break;
                    }
                case RalreLor.oiFormat.oi_BigTiff:
                    {
                        _ExportProgress.Title = "Converting Workspace(s) to BigTiff";
                        break;
                    }
                case RalreLor.oiFormat.oi_SZI:
                    {
                        _ExportProgress.Title = "Converting Workspace(s) to SZI";
                        break;
                    }
                case RalreLor.oiFormat.oi_ISyntax:
                    {
                        _ExportProgress.Title = "Converting Workspace(s) to Philips iSyntax";
                        break;
                    }
                default:
                    {
                        _ExportProgress.Title = "Unknown conversion format!"; 
                        break;
                    }
            }

            try
            {
                // Only the first file is started here; each later file is started after the
                // converter reports the previous one complete.
                StartConvertWorkspaces();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Error: " + ex.ToString(), "Copy Workspace Error", MessageBoxButton.OK);
            }
        }

        private void m_timerConvert_Tick(object sender, EventArgs e)
        {
            // Stopping and disabling first makes each start of the timer launch exactly one
            // conversion.
            m_timerConvert.Stop();
            m_timerConvert.IsEnabled = false;

            StartConvertWorkspaces();
        }

        private void KickoffConversionTimer()
        {
            m_timerConvert.Start();
        }

        private int StartConvertWorkspaces()
        {
            int iErr = 0;
            // The 1-based position shown in the progress window: with two files completed, the
            // third is converting.
            ConvertingWs = _ConversionInfo.ConversionsCompleted + 1;
            if (_ConversionInfo.WsList.Count > 0)
            {
                // Always the head of the queue, since completed files are removed from the front.
                iErr = ConvertWorkspace(_ConversionInfo.WsList[0]);
            }

            return iErr;
        }

        /// <summary>
        /// Ends a batch: fills and closes the progress window, releases it, and opens the
        /// destination folder of the last conversion in the shell.
        /// </summary>
        private void ConversionCleanup()
        {
            _ExportProgress.SetProgress(100);
            _ExportProgress.Close();

            _ExportProgress = null;

            ShowPathInExplorer(LastExportPath);
        }

        public void ShowPathInExplorer(string path)
        {
            // Only existing directories are opened; UseShellExecute hands the path to the shell,
            // which opens it as a folder window.
            if (Directory.Exists(path))
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
        
        /// <summary>
        /// Counts a finished file, then either drops the head and starts the next one from the
        /// timer, or finishes the batch. With three files, the first two completions each remove a
        /// file, and the third finds one file left and cleans up. An abort also cleans up at the
        /// next completion.
        /// </summary>
        private void _WsConverter_ConversionComplete(string filename)
        {
			// Update the global count
			_ConversionInfo.ConversionsCompleted++;

			// Continue with any remaining conversions
			if (_ConversionInfo.WsList.Count > 1 && !_ConversionInfo.Aborted)
			{
				// Remove first item
				_ConversionInfo.WsList.RemoveAt(0);

				// Start a timer that fires in x ms - can't call slide conversion on a different thread - (Watchdog timeout issue?)
				KickoffConversionTimer();
			}
			else
			{
				// Invoke runs the cleanup on the control's dispatcher thread whichever thread
				// raised the completion.
				this.Dispatcher.Invoke(() =>
				{
					ConversionCleanup();
				});

			}
		}
		/// <summary>
		/// Mode 4 and mode 1 announce the two phases and their step totals; mode 2 reports the
		/// current step. A step of 50 with a total of 200 shows 25 percent. The last mode and value
		/// are kept in ProgressMode and ProgressVal.
		/// </summary>
		private void _WsConverter_ProgressEvent(int mode, int val)
        {
            ProgressMode = mode;

            switch (mode)
            {
                case 4:
                    {
                        _ExportProgress.FileOpPrefix = "Step 1 of 2: Preparing";
                        ProgressMax = val;
                        break;
                    }
                case 1:
                    {
                        _ExportProgress.FileOpPrefix = "Step 2 of 2: Converting";
                        ProgressMax = val;
                        break;
                    }
                case 2:
                    {
                        // A zero total skips the update, so no division by zero occurs.
                        if (ProgressMax > 0)
                        {
                            this.Dispatcher.Invoke(() => 
                            { 
                                UpdateProgress(val, ProgressMax); 
                            });

                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            ProgressVal = val;
        }

        /// <summary>
        /// Prepares and starts one conversion: creates the destination if needed, remembers it for
        /// the shell window at the end, and passes the objective name and magnification from the
        /// scan info when available. It returns 2 if starting throws and 0 otherwise; completion
        /// arrives through the converter's event.
        /// </summary>
        public int ConvertWorkspace(string sFile)
        {
            string DestFolder = _ConversionInfo.DestFolder;
            // An empty destination skips folder creation and is passed to the converter unchanged.
            if (DestFolder.Length > 0)
                if (!Directory.Exists(DestFolder))
                    Directory.CreateDirectory(DestFolder);

            LastExportPath = DestFolder;

            ConvertingWsName = sFile;

            string ObjectiveName;
            double ObjectiveMag;
            bool OK = GetCalibrationFromScanInfo(sFile, out ObjectiveName, out ObjectiveMag);
            if (OK)
            {
                _WsConverter.SetObjectiveInfo(ObjectiveName, ObjectiveMag);
            }

            int iErr = 0;

            // Dispatch the conversion thru the converter control
            try
            {
                // Tiled organisation is always requested; format and compression come from the
                // converter's current settings.
                _WsConverter.ConvertWorkspaceFormat(sFile, DestFolder, _WsConverter.FormatType, oiOrganisation.oiTiled, _WsConverter.CompressionType);
            }
            catch
            {
                iErr |= 2;  // ERR_EXCEPTION = 2
            }

            return iErr;
        }
        private string ConvertCommaFormat(string sVal)
        {
            string sConverted = sVal;

            // Turns a comma decimal separator into a point so the invariant parse below accepts
            // it: "20,5" becomes "20.5".
            if (sVal.Contains(","))
            {
                sConverted = sVal.Replace(",", ".");
            }

            return sConverted;
        }

        /// <summary>
        /// Method called by CylaVoCtrl callers (e.g., low-level APIs) which retrieves objective magnification
        /// from ScanInfo.xml document associated with successful workspace conversion.
        /// 
        /// The retrieved objective magnification value is then passed to the underlying ConversionCntrl object.
        /// </summary>
        /// <param name="sSwsFile"></param>
        /// <param name="ObjectiveName"></param>
        /// <param name="ObjectiveMag"></param>
        /// <returns></returns>
        public bool GetCalibrationFromScanInfo(string sSwsFile, out string ObjectiveName, out double ObjectiveMag)
        {
            // The outputs are set first, so every early false leaves an empty name and zero
            // magnification.
            ObjectiveName = "";
            ObjectiveMag = 0.0;

            // Error checking
            if (!File.Exists(sSwsFile))
                return false;

            // Scan file .xml
            string SwsName = System.IO.Path.GetFileNameWithoutExtension(sSwsFile);
            // Each workspace file has a sibling folder named after the file without its extension,
            // and ScanInfo.xml sits inside it: "D:\scans\slide1.sws" leads to
            // "D:\scans\slide1\ScanInfo.xml".
            string FolderName = System.IO.Path.GetDirectoryName(sSwsFile) + @"\" + SwsName;

            if (!System.IO.Directory.Exists(FolderName))
                return false;

            // xml File - not just .xml, expected name file format
            string sXmlName = FolderName + @"\" + "ScanInfo.xml";
            if (!File.Exists(sXmlName))
                return false;
			
			// Read the scan info out of the XML file in the folder structure
			CScanInfo mScanInfo = new CScanInfo();

			mScanInfo.LoadFromXML(sXmlName);

            // Get the objective name and magnification out of the settings
            bool bGotName = false;
            bool bGotMag = false;

            // Setting names are matched without regard to case; if a name appears more than once,
            // the last value wins.
            foreach (CSetting s in mScanInfo)
            {
                if (s.Name.ToUpper() == "OBJECTIVENAME")
                {
                    ObjectiveName = s.Value;
                    bGotName = true;
                }

                // Handle culture mis-match on invariant decimal point
                if (s.Name.ToUpper() == "OBJECTIVEMAG")
                {
                    try
                    {
                        string s1 = ConvertCommaFormat(s.Value);

                        // A value that still fails to parse is skipped, leaving the magnification
                        // at 0 and bGotMag false.
                        ObjectiveMag = Convert.ToDouble(s1, CultureInfo.InvariantCulture);
                        bGotMag = true;
                    }
                    catch
                    {
                    }
                }
            }

            // Valdiate result one final time
            if (ObjectiveName.Length > 0 && ObjectiveMag > 0)
            {
                if (bGotName)
                    return bGotMag;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Deletes the workspace file, then its sibling folder with everything in it. Either
        /// failure records a message in _FileOpErrorList and returns false; if the file cannot be
        /// deleted, the folder is left alone.
        /// </summary>
        private bool DeleteWorkspace(string sFile)
        {
            string FileName = System.IO.Path.GetFileNameWithoutExtension(sFile);
            string FolderPath = System.IO.Path.GetDirectoryName(sFile);

            string FolderName = FolderPath + @"\" + FileName;

            // Try to delete the .sws file
            try
            {
                File.Delete(sFile);
            }
            catch
            {
                _FileOpErrorList.Add("Error Delete WS, file " + sFile);
                return false;
            }

            DirectoryInfo di;

            // Delete the .sws folder
            try
            {
                di = new DirectoryInfo(FolderName);
                // The boolean PARM specifies that we delete subdirs and contents too
                di.Delete(true);
            }
            catch
            {
                _FileOpErrorList.Add("Error trying to delete folder " + FolderName);
                return false;
            }

            return true;

        }

        //---------------------
        private int ConvertCount { get; set; }
        private int ConvertingWs { get; set; }
        private string ConvertingWsName { get; set; }

        private int ProgressMode { get; set; }
        private int ProgressVal { get; set; }
        private int ProgressMax { get; set; }

        private void Viewer_ProgressEvent(int mode, int val)
        {
            ProgressMode = mode;

            switch (mode)
            {
                case 1:
                    {
                        ProgressMax = val;
                        break;
                    }
                case 2:
                    {
                        if (ProgressMax > 0)
                        {
                            int iVal = 100 * val / ProgressMax;
                        }
                        break;
                    }
            }
            ProgressVal = val;
        }

        private void _backgroundConvertWs_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            int iErr = 0;

            // Runs ConvertWorkspace over the whole list on the worker thread. Bit 1 of the result
            // marks the run as cancelled; an exception gives -1 after a message box.
            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
            ConversionInfo ConvInfo = (ConversionInfo)e.Argument;

            try
            {
                iErr = ConvertWorkspace(ConvInfo, worker);
            }
            catch (Exception ex)
            {
                e.Result = -1;  // Show called for this exception, so it is a "true" error
                iErr = -1;
                System.Windows.MessageBox.Show("Error: " + ex.ToString(), "Copy Workspace Error", MessageBoxButton.OK);
            }
            e.Result = iErr;
            if ((iErr & 1) > 0)
            {
                e.Cancel = true;
            }
        }

        private void _backgroundConvertWs_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                UpdateProgress(e.ProgressPercentage, 100);
            });

        }
        /// <summary>
        /// Scales the counter to a percentage: 30 of 120 gives 25. It then shows the current
        /// workspace number, count and name, and acts on a cancel request from the progress window.
        /// </summary>
        private void UpdateProgress(int iCounter, int iTotal)
        {
            // .. update UI of file progress based on counter and total
            double dValue = 0;
            if (iTotal > 0)
            {
                dValue = 100.0 * iCounter / iTotal;
            }

            // Only if progress is valid
            if (_ExportProgress != null)
            {
                this.Dispatcher.Invoke(() =>
                {
                    _ExportProgress.SetProgress(dValue);
                });

                this.Dispatcher.Invoke(() =>
                {
                    _ExportProgress.SetWsProgress(ConvertingWs, ConvertCount, ConvertingWsName);
                });

            }

            // Check cancel request
            if (_ExportProgress != null && _ExportProgress.CancelRequested)
            {
                // Stops the copy, move or delete worker that runs, otherwise the conversion and
                // the chain after it
                if (_backgroundCopyAllWs.IsBusy)
                    _backgroundCopyAllWs.CancelAsync();
                else if (_backgroundDeleteAll.IsBusy)
                    _backgroundDeleteAll.CancelAsync();
                else
                {
                    _ConversionInfo.Aborted = true;
                    _WsConverter.Abort();
                }
            }
        }

        private void _backgroundConvertWs_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Same ending as ConversionCleanup: fills, closes and releases the progress window,
            // then opens the output folder if it exists.
            _ExportProgress.SetProgress(100);
			_ExportProgress.Close();

			_ExportProgress = null;

			if (Directory.Exists(LastExportPath))
				Process.Start(new ProcessStartInfo(LastExportPath) { UseShellExecute = true });
        }

        /// <summary>
        /// Converts every listed file in order on the calling thread. It returns 4 for an empty
        /// list and 3 when cancelled before a file; an exception on a file sets bit 2 and the loop
        /// continues. A cancel request from the progress window after a file takes effect at the
        /// next file.
        /// </summary>
        private int ConvertWorkspace(ConversionInfo ci , System.ComponentModel.BackgroundWorker worker)
        {
            int iErr = 0;

            string DestFolder = ci.DestFolder;
            if (DestFolder.Length > 0)
                if (!Directory.Exists(DestFolder))
                    Directory.CreateDirectory(DestFolder);

            LastExportPath = DestFolder;

            // Do operation
            List<string> slides = ci.WsList;

            int iDone = 0;
            int iCount = slides.Count();

            // Set progress variables
            ConvertCount = iCount;

            // handle 0-length file list
            if (iCount < 1)
            {
                return 4;  // ERR_NO_SLIDES_SELECTED = 4
            }

            foreach (string sFile in slides)
            {
                // Handle cancel event
                if (worker.CancellationPending)
                {
                    return 3;  // ERR_USER_CANCELLED = 3
                }

                iDone++;
                
                ConvertingWs = iDone;
                ConvertingWsName = sFile;

				//----------------------
				try
                {
                    // Dispatch the conversion thru the converter control
                    _WsConverter.ConvertWorkspaceFormat(sFile, ci.DestFolder, _WsConverter.FormatType, oiOrganisation.oiTiled, _WsConverter.CompressionType);

                    if (_ExportProgress.CancelRequested)
                    {
                        worker.CancelAsync();
                    }
                }
                catch
                {
                    iErr |= 2;  // ERR_EXCEPTION = 2
                }
            }

            return iErr;
        }

        /// <summary>
        /// Same dialog and list building as ShowCaseConversionDialog, but the resulting workspaces
        /// are deleted instead of converted.
        /// </summary>
        public bool PromptForDeleteWs()
        {
            // Default is based on the workspace selected, if there is no case manager or info
            if (CaseMgr == null)
                return false;

            List<string> SlideList;

            // Show ExportWin and take action based on user selections 
            ExportWin winExport = new ExportWin(this);

            WSViewCtrl viewer = _ActiveViewer ?? _Viewer;
            string SelectedWsPath = viewer.WsPath;

            // The case of the workspace on screen; ExportWin reads it from the case manager.
            CaseMgr.ActiveCaseID = viewer.CaseID;
            winExport.CaseID = CaseMgr.ActiveCaseID;
            winExport.CurrentWsPath = SelectedWsPath;

            bool bReturn = (bool)winExport.ShowDialog();
            if (bReturn == true)
            {
                switch (winExport.ExportAction)
                {
                    case ExportActions.ExportCurrentScan:
                        {
                            // Build 1-member list
                            SlideList = new List<string>();
                            SlideList.Add(SelectedWsPath);
                            break;
                        }
                    default:
                        {
                            // Build list from db
                            SlideList = CaseMgr.GetSwsFilesForCase(winExport.CaseID);
                            break;
                        }
                }

                if (SlideList.Count > 0)
                {
                    StartDeleteWsList(SlideList);
                }
            }

            return bReturn;
        }

        private void LogFileOpErrors()
        {
            if (_FileOpErrorList == null)
                return;

            // Enumerate messages

            foreach (string s in _FileOpErrorList)
            {
            }
        }

        public void StartCopyWs(List<string> WsList, string DestFolder, bool DoMoveOp)
        {
            // The list is used without a null check, unlike the delete and convert entry points.
            WsCopyInfo ci = new WsCopyInfo();
            ci.WsList = WsList;
            ci.DestFolder = DestFolder;

            // Important flag to maintain in the worker
            ci.IsMoveOp = DoMoveOp;   // attach logic in worker func based on move or copy

            // Create and show the progress dialog
            if (_ExportProgress == null)
                _ExportProgress = new ExportProgress();

            if (DoMoveOp)
            {
                _ExportProgress.Title = "Move Workspace(s) Progress";
            }
            else
            {
                _ExportProgress.Title = "Copy Workspace(s) Progress";
            }

            _ExportProgress.CancelRequested = false;
            _ExportProgress.SetProgress(0);
            _ExportProgress.SetWsProgress(0, WsList.Count, "");
            _ExportProgress.Show();
            _ExportProgress.FileOpPrefix = DoMoveOp ? "Moving" : "Copying";
            _ExportProgress.Visibility = Visibility.Visible;

            // Convert in a worker!
            ConvertCount = WsList.Count;

            // init error list, and the cancel flag that an earlier cancelled copy left set
            _FileOpErrorList.Clear();
            _FileOpCancelled = false;

            // Kick off bkgnd processing of ws list
            _backgroundCopyAllWs.RunWorkerAsync(ci);
        }

        //..ERR_DEST_EXISTS = 1
        //..ERR_EXCEPTION = 2
        //..ERR_USER_CANCELLED = 3
        //..ERR_NO_SLIDES_SELECTED = 4
        private int CopyWorkspace(CCopyInfo ci, System.ComponentModel.BackgroundWorker worker)
        {
            // Handles one workspace: the file plus the top-level files of its sibling folder. An
            // existing destination file returns 1 before anything is touched. Otherwise the
            // workspace file is copied or moved first, then each folder file, reporting progress
            // per file. Per-file failures set bit 2 and the loop continues.
            int iErr = 0;

            // Source folder root name
            string SwsName = System.IO.Path.GetFileNameWithoutExtension(ci.SourceWs);
            string FolderName = System.IO.Path.GetDirectoryName(ci.SourceWs);

            // One file and one folder to copy
            string FileSource = FolderName + @"\" + SwsName;

            // For source "D:\in\a.sws" and destination "E:\out", the file goes to "E:\out\a.sws"
            // and the folder's files to "E:\out\a".
            string FileDest = ci.DestFolder + @"\" + System.IO.Path.GetFileName(ci.SourceWs);
            string FolderDest = ci.DestFolder + @"\" + SwsName;

            if (File.Exists(FileDest))
            {
                _FileOpErrorList.Add("Error Copy WS, destination exists");
                return 1;  // ERR_DEST_EXISTS = 1
            }

            if (!Directory.Exists(FolderDest))
                Directory.CreateDirectory(FolderDest);

            if (ci.DoMoveOp == true)
            {
                // Try to move the .sws file
                File.Move(ci.SourceWs, FileDest);
            }
            else
            {
                // Try to copy the .sws file
                File.Copy(ci.SourceWs, FileDest);
            }

            // Get directory list struct 
            string[] sContents = Directory.GetFiles(FileSource);

            int iDone = 0;
            int iCount = sContents.Count();

            // handle 0-length file list
            if (iCount < 1)
            {
                _FileOpErrorList.Add("Error Copy WS no files to copy");
                return 4;  // ERR_NO_SLIDES_SELECTED = 4
            }

            // Loop thru files and copy each one
            foreach(string sFile in sContents)
            {
                // Handle cancel event
                if (worker.CancellationPending)
                {
                    _FileOpErrorList.Add("Copy WS Cancelled at file" + sFile);
                    return 3;  // ERR_USER_CANCELLED = 3
                }

                iDone++;
                
                // Try to copy, or move this file
                try
                {
                    // read contents from last '\' to end of string // Path.GetFileName(sFile)
                    string sName = System.IO.Path.GetFileName(sFile);

                    string sDestFull = FolderDest + @"\" + sName;

                    if (ci.DoMoveOp)
                    {
                        _sFileOpStatus = "Moving ";
                    }
                    else
                    {
                        _sFileOpStatus = "Copying ";
                    }

                    // The workspace numbers come from the DoWork loop, for example "Copying 2 of 5
                    // Writing E:\out\a\x.jpg...".
                    _sFileOpStatus += _FileOpCurrentWs.ToString() + " of " + _FileOpWsCount.ToString() + " Writing " + sDestFull + "...";

                    // call to update worker progress
                    int iVal = 100 * iDone / iCount;
                    worker.ReportProgress(iVal);

                    if (ci.DoMoveOp)
                    {
                        File.Move(sFile, sDestFull);
                    }
                    else
                    {
                        File.Copy(sFile, sDestFull);
                    }
                }
                catch
                {
                    iErr |= 2;  // ERR_EXCEPTION = 2
                    _FileOpErrorList.Add("Error Copy WS for file " + sFile);
                }
            }
           
            return iErr;
        }

        /// <summary>
        /// Runs on the worker thread. It walks the list and hands each workspace to CopyWorkspace
        /// with the shared destination and the move flag. iErr gathers every workspace's error
        /// bits, and an exception makes it -1.
        /// </summary>
        private void _backgroundCopyAllWs_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            int iErr = 0;

            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;

            WsCopyInfo ci = (WsCopyInfo)e.Argument;

            string DestFolder = ci.DestFolder;

            // Do operation
            List<string> slides = ci.WsList;

            int iDone = 0;

            // Supporting vars for calling the single-ws copy/move methods
            _FileOpWsCount = slides.Count();
            CCopyInfo sci;

            // wrap a try - catch at this level to force catch
            foreach (string sFile in slides)
            {
                iDone++;

                // ..set up progress call back info
                _FileOpCurrentWs = iDone;

                // Make a new copy info struct
                sci = new CCopyInfo();
                sci.SourceWs = sFile;
                sci.DestFolder = DestFolder;
                sci.DoMoveOp = ci.IsMoveOp;

                ConvertingWsName = sFile;
                ConvertingWs = iDone;

                // Suppress errors
                try
                {
                    // Error codes from each workspace are combined with OR, so a 1 and a 2 from
                    // different workspaces give 3, the same value as the cancel code.
                    iErr |= CopyWorkspace(sci, worker);
                }
                catch (Exception ex)
                {
                    e.Result = -1;
                    iErr = -1;
                    System.Windows.MessageBox.Show("Error: " + ex.ToString(), "Copy Workspace Error", MessageBoxButton.OK);
                }

                // Cancel the enumeration of the files - CHANGED this behavior
                if (_FileOpCancelled == true || worker.CancellationPending)
                {
                    e.Cancel = true;
                    e.Result = iErr;
                    return;
                }

            }
            //-- done --
            e.Result = iErr;
        }

        private void _backgroundCopyAllWs_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                UpdateProgress(e.ProgressPercentage, 100);
            });

        }
        private void _backgroundCopyAllWs_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Runs on the thread that started the worker, so the progress window can be closed and
            // released directly.
            _ExportProgress.SetProgress(100);            
			_ExportProgress.Close();

			_ExportProgress = null;

            // Result throws once the worker was cancelled
            if (!e.Cancelled)
                _FileOpResult = (int)e.Result;
            _FileOpCancelled = e.Cancelled;

            LogFileOpErrors();
        }


        public void StartDeleteWsList(List<string> WsList)
        {
            // A null or empty list does nothing and shows no window.
            if (WsList == null) return;
            if (WsList.Count < 1) return;

            // Create and show the progress dialog
            if (_ExportProgress == null)
                _ExportProgress = new ExportProgress();

            _ExportProgress.Title = "Delete Workspace(s) Progress";

            _ExportProgress.CancelRequested = false;
            _ExportProgress.SetProgress(0);
            _ExportProgress.SetWsProgress(0, WsList.Count, "");
            _ExportProgress.Show();
            _ExportProgress.FileOpPrefix = "Deleting";
            _ExportProgress.Visibility = Visibility.Visible;

            ConvertCount = WsList.Count;

            // Kick off bkgnd processing of ws list
            WsDeleteInfo WDI = new WsDeleteInfo();
            WDI.WsList = WsList;

            _backgroundDeleteAll.RunWorkerAsync(WDI);
        }
        /// <summary>
        /// Deletes each listed workspace in order, checking for cancellation before each one.
        /// Progress is reported before each delete, so the first of four reports 25 and the last
        /// reports 100.
        /// </summary>
        private void _backgroundDeleteAll_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;

            int iCount = 0;

            WsDeleteInfo WsDI = (WsDeleteInfo)e.Argument;

            foreach (string sFile in WsDI.WsList)
            {
                if (worker.CancellationPending)
                {
                    e.Result = 1; // ERR_USER_CANC
                    e.Cancel = true;
                    return;
                }

                iCount++;
                _sFileOpStatus = sFile;

                ConvertingWsName = sFile;
                ConvertingWs = iCount;

                worker.ReportProgress(100 * iCount / WsDI.WsList.Count);

                try
                {
                    // Delete the .sws file and its folder
                    DeleteWorkspace(sFile);
                }
                catch (Exception ex)
                {
                    e.Result = -1;
                    System.Windows.MessageBox.Show("Error: " + ex.ToString(), "Delete Workspaces Error", MessageBoxButton.OK);
                }


            }

            //-- done --
            e.Result = 0;
            e.Cancel = false;
        }
        private void _backgroundDeleteAll_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                UpdateProgress(e.ProgressPercentage, 100);
            });

        }
        private void _backgroundDeleteAll_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Closes and releases the shared progress window, so the next operation creates a new
            // one.
            _ExportProgress.SetProgress(100);            
			_ExportProgress.Close();

			_ExportProgress = null;

            LogFileOpErrors();

        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives this control; when it closes with OK, the settings are saved to
            // disk.
            ViewPreferencesDlg dlgSet = new ViewPreferencesDlg(this);

            bool res = (bool)dlgSet.ShowDialog();

            if (res == true)
            {
                // Save settings to XML File
                if (_Settings != null)
                    _Settings.SaveSettings();
            }
        }

        private void btnAnnotations_Click(object sender, RoutedEventArgs e)
        {

        }

        private void tabViews_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Fires both for user clicks and for code that sets SelectedIndex. An index of -1,
            // which occurs when nothing is selected, is ignored, so _ActiveViewer is not changed
            // here.
            int iIndex = tabViews.SelectedIndex;
            if (iIndex < 0) return;

            SelectView(iIndex);
        }
    }
}
