/*
 * Hosts a scanned-slide workspace viewer inside a WPF control. LoadWorkspace opens a .sws file
 * through NorveZo.ViewerCntrl and reads the folder beside it, named after the file, for the slide
 * preview, label image, ScanInfo.xml metadata and Annotation.xml. Each new frame reaches the
 * control as a GDI bitmap handle in BitmapChanged; it is kept in _Mapbmp until Render turns it
 * into the image brush and deletes the handle. Mouse, wheel and touch input is forwarded to the
 * viewer in grid pixels, and pan commands move the view centre in microns along axes turned by the
 * rotation slider. ObjectiveMag links the viewer's zoom factor to the magnification shown, and
 * WsPath decides where annotation edits are saved. Scan-info calibration runs before the zoom
 * slider is set up and before WorkspaceLoaded is raised, because both read values it sets.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using NorveZo;
using BelraTec;
using System.IO;
using System.ComponentModel;

namespace GalveVel
{
    /// <summary>
    /// Interaction logic for WSViewCtrl.xaml
    /// </summary>
    public partial class WSViewCtrl : UserControl
    {
        /// <summary>
        /// Not assigned anywhere in this class; the displayed image goes through _bmpsrc and
        /// imgbrush instead.
        /// </summary>
        InteropBitmap interopBitmap = null;
        /// <summary>
        /// Set only by the constructor that takes a parent; labelView_MouseLeave uses it to mark
        /// the parent's workspace list for update when the label rotation is changed here.
        /// </summary>
        CylaVoCtrl _ParentViewer = null;
        
        private CylaVoCtrl ParentViewer
        {
            get
            {
                return _ParentViewer;
            }
        }
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        //-------------------------------------------------------------------------
        // VIEWER
        //-------------------------------------------------------------------------
        private NorveZo.ViewerCntrl WsView = null;
        /// <summary>
        /// Exposes the wrapped viewer so owners and the annotation windows can reach its annotation
        /// list and refresh it directly, as DeleteAllAnnotations does through this same property.
        /// </summary>
        public NorveZo.ViewerCntrl OIViewCtrl
        {
            get
            {
                return WsView;
            }
        }
        //-------------------------------------------------------------------------
        public System.Windows.Media.Imaging.BitmapSource _bmpsrc = null;
        /// <summary>
        /// GDI bitmap handle from the latest BitmapChanged, stored as a 64-bit integer. Zero means
        /// no frame is waiting; Render only converts when this is non-zero and sets it back to zero
        /// once the handle is deleted.
        /// </summary>
        public Int64 _Mapbmp = 0;
        public Window OwnerWindow { get; set; } = null;
        //-------------------------------------------------------------------------
        public string CaseID { get; set; }
        //-------------------------------------------------------------------------
        public bool IsWorkspaceLoaded
        {
            get
            {
                // With no viewer the control reports nothing loaded, which makes UpdateView and
                // every mouse handler that checks this property do nothing.
                if (WsView == null)
                {
                    return false;
                }
                return WsView.IsWorkspaceLoaded;
            }
        }
        public string WsPath
        {
            get
            {
                return _WsPath;
            }
        }
        //-------------------------------------------------------------------------
        public Int64 ParentHandle { get; set; }
        //-------------------------------------------------------------------------
        public bool ControlsVisible
        {
            get
            {
                return _ControlsVisible;
            }
            set
            {
                // The value is stored before any visibility is worked out, because the marker rule
                // below and MarkerVisible's setter both read _ControlsVisible.
                _ControlsVisible = value;
                labelView.Visibility = Visibility.Collapsed;// hide for now
                // Hiding here uses Hidden, so the tools keep their layout space. The label view is
                // collapsed whatever the value is.
                borderSlide.Visibility = stackZoom.Visibility = exScanInfo.Visibility = stackLeftTools.Visibility = _ControlsVisible 
                    ? Visibility.Visible : Visibility.Hidden ;
                // The scale marker needs both flags; turning controls back on does not show it
                // unless MarkerVisible is also true.
                stackMarker.Visibility = (_ControlsVisible && _MarkerVisible) 
                    ? Visibility.Visible : Visibility.Hidden;

                // Applied after the shared assignment above, so a workspace with no Prescan.bmp
                // keeps the slide box collapsed even when all controls are shown.
                if ((IsSlideViewAvailable == false) && (_ControlsVisible == true))
                {
                    borderSlide.Visibility = Visibility.Collapsed; // overrides previous (but expected) settings
                }
                
                // The focal-plane viewer only appears for multi-plane scans; with a single plane
                // it stays collapsed even when controls are visible.
                if (_ControlsVisible && (WsView.NumberOfFocalPlanes > 1))
                {
                    zviewer.Visibility = Visibility.Visible;
                }
                else
                {
                    zviewer.Visibility = Visibility.Collapsed;
                }

                WsView.ShowAPreviewWindow = _ControlsVisible;
            }
        }

        public bool IsSlideViewAvailable { get; set; } 
        //-------------------------------------------------------------------------
        public bool PanReversed { get; set; } = false;
        //-------------------------------------------------------------------------
        public bool ZoomWheelReversed { get; set; } = false;
        //-------------------------------------------------------------------------
        public double MaximumZoom
        {
            get
            {
                return _MaxZoom;
            }
            set
            {
                // Kept in three places: the backing field, the slider's upper limit and the
                // viewer's own limit. The viewer is skipped while it is null, and LoadWorkspace
                // sets sliZoom.Maximum from this value again.
                _MaxZoom = value;
                sliZoom.Maximum = value;
                if (WsView != null)
                {
                    WsView.MaxZoomFactor = _MaxZoom;
                }
            }
        }
        //-------------------------------------------------------------------------
        public bool AutoScrolling { get; set; } = false;
        //-------------------------------------------------------------------------
        public bool MarkerVisible
        {
            get
            {
                return _MarkerVisible;
            }
            set
            {
                // Collapsed rather than Hidden here, unlike the ControlsVisible setter, so hiding
                // the marker from this property frees its layout space.
                _MarkerVisible = value;
                if (_MarkerVisible && _ControlsVisible)
                {
                    stackMarker.Visibility = Visibility.Visible;
                }
                else
                {
                    stackMarker.Visibility = Visibility.Collapsed;
                }
            }
        }
        //-------------------------------------------------------------------------
        // FOCAL PLANES
        //-------------------------------------------------------------------------
        public int NumberOfFocalPlanes
        {
            get
            {
                // The focal-plane members below all return 0 when there is no viewer, so callers
                // can read them before a workspace exists; ActiveFocalPlane's setter then does
                // nothing.
                if (WsView != null)
                {
                    return WsView.NumberOfFocalPlanes;
                }
                return 0;
            }
        }

        public int ActiveFocalPlane
        {
            get
            {
                if (WsView != null)
                {
                    return WsView.ViewFocalPlane;
                }
                return 0;
            }
            set
            {
                if (WsView != null)
                {
                    WsView.ViewFocalPlane = value;
                }
            }
        }

        public double CurrentFocalPlaneZPos
        {
            get
            {
                if (WsView != null)
                {
                    return WsView.CurrentFocalPlaneZPos;
                }
                return 0.0;
            }
        }

        public int ZStackMethod
        {
            get
            {
                if (WsView != null)
                {
                    return WsView.ZStackMethod;
                }
                return 0;
            }
        }

        public void GetFocalPlaneRange(out int iMin, out int iMax, out int iBest)
        {
            if (WsView != null)
            {
                // Returns straight away so the zero defaults below are only used when no viewer
                // exists.
                WsView.GetFocalPlaneRange(out iMin, out iMax, out iBest);
                return;
            }
            iMin = iMax = iBest = 0;
        }
        //-------------------------------------------------------------------------
        private bool _ControlsVisible = true;
        /// <summary>
        /// Default upper zoom factor; LoadWorkspace multiplies it by ObjectiveMag to get the
        /// highest magnification offered, for example 100 × 20 = 2000.
        /// </summary>
        private double _MaxZoom = 100.0;
        /// <summary>
        /// Set while one mouse-move event is being handled, so a move event that arrives before the
        /// previous one has finished returns at once instead of being sent to the viewer a second
        /// time.
        /// </summary>
        private bool _bPerformingMouseMove = false;
        /// <summary>
        /// Filled as an out value by SetPreviewImagePosition each time UpdatePreviewPosition runs.
        /// </summary>
        private double _PreviewCal = 100.0;
        public string ObjectiveName = null;
        /// <summary>
        /// Objective magnification used to turn a zoom factor into a magnification (magnification =
        /// zoom × ObjectiveMag). It starts at 10 and is replaced by the scan info or by the viewer
        /// during calibration.
        /// </summary>
        public double ObjectiveMag = 10.0;


        /// <summary>
        /// Settings read from ScanInfo.xml. UpdateScanInfo clears it before every load, so an empty
        /// list tells CalibrateSlideImageFromInfo to fall back to the viewer's own objective data.
        /// </summary>
        CScanInfo m_scanInfo = new CScanInfo();


        // ANNOTATIONS
        GalveVel.Annotations.AnnotationsListWin _AnnList = null;
        /// <summary>
        /// At most one properties dialog exists at a time; ShowAnnotationProps creates it when
        /// needed and _AnnProps_Closed sets it back to null.
        /// </summary>
        GalveVel.Annotations.AnnotationPropsDlg _AnnProps = null;

        /// <summary>
        /// One template per shape type. A newly drawn object copies its style from the template for
        /// its type, and a style edit made in the properties dialog is copied back into the
        /// template.
        /// </summary>
        NorveZo.OIAnnotationObj _AnnDefRect = new NorveZo.OIAnnotationObj();// default rectangle annotation 
        NorveZo.OIAnnotationObj _AnnDefOval = new NorveZo.OIAnnotationObj();// default oval annotation 
        NorveZo.OIAnnotationObj _AnnDefArrow = new NorveZo.OIAnnotationObj();// default arrow annotation 
        NorveZo.OIAnnotationObj _AnnDefLine = new NorveZo.OIAnnotationObj();// default line annotation 
        NorveZo.OIAnnotationObj _AnnDefText = new NorveZo.OIAnnotationObj();// default Text annotation 

        /// <summary>
        /// Object last reported by AnnotationObjSelected; the context-menu Properties and Delete
        /// commands act on it.
        /// </summary>
        NorveZo.OIAnnotationObj _AnnCurrent = null;

        bool _MarkerVisible = false;

        private int _iProgressEventCount;

        //-------------------------------------------------------------------------
        // BACKGROUND WORKER
        public BackgroundWorker _workerLoadMosaic;

        //-------------------------------------------------------------------------
        private RalreLor.ConversionCntrl _WsConverter = null;

        //-------------------------------------------------------------------------
        private string _WsPath;

        // PROGRESS DIALOG
        LoadWorkspaceProgressDlg _ProgressDlg = null;

        //-------------------------------------------------------------------------
        public WSViewCtrl()
        {
            // InitializeComponent runs first so the named XAML elements (slideView, zviewer,
            // expMags and others) exist before the wiring below uses them.
            InitializeComponent();

            // Created here and never replaced, so the viewer's events stay subscribed for the life
            // of the control.
            WsView = new NorveZo.ViewerCntrl();
            WsView.BitmapChanged += WsView_BitmapChanged;
            WsView.PreviewBitmapChanged += WsView_PreviewBitmapChanged;
            WsView.AnnotationObjAdded += WsView_AnnotationObjAdded;
            WsView.AnnotationObjSelected += WsView_AnnotationObjSelected;
            WsView.AnnotationObjChanged += WsView_AnnotationObjChanged;
            WsView.AutoScrollChanged += WsView_AutoScrollChanged;
            WsView.ProgressEvent += WsView_ProgressEvent;

            slideView.WsView = WsView;
            zviewer.SetViewer(this);

            expMags.MagSelected += expMags_MagSelected;
            exScanInfo.Expanded += exScanInfo_Expanded;
            exScanInfo.Collapsed += exScanInfo_Collapsed;
            slideView.LabelMouseEnter += slideView_LabelMouseEnter;
            slideView.LabelMouseLeave += slideView_LabelMouseLeave;
            slideView.LabelMouseLeftButtonDown += slideView_LabelMouseLeftButtonDown;
            labelView.MouseLeftButtonDown += labelView_MouseLeftButtonDown;
            labelView.MouseLeave += labelView_MouseLeave;
        }

        /// <summary>
        /// Chains to the default constructor for all the wiring, then only records the parent.
        /// </summary>
        public WSViewCtrl(CylaVoCtrl ParentViewer) : this()
        {
            _ParentViewer = ParentViewer;
        }


        public void SetMaxMag(double MaxMag)
        {
            // Magnifications of 10 or below are not passed on, so the magnification selector keeps
            // its earlier limit.
            if (MaxMag > 10)
            {
                expMags.SetMaxMag(MaxMag);
            }
        }

        private void expMags_MagSelected(object sender, RoutedEventArgs e)
        {
            // The routed args are cast to MagSelectedArgs, so the selector must raise its event
            // with that type.
            MagSelectedArgs arg = (MagSelectedArgs)e;
            double mag = arg.Mag;

            // A negative magnification is the selector's fit-to-window choice.
            if (mag < 0)// fit selected
            {
                WsView.FitToWindow(false);// includes call to render and updateviewinginformation
            }
            else
            {
                // The requested magnification is divided by the objective's: with a 20× objective,
                // choosing 40× sets a zoom factor of 2. With ObjectiveMag at zero or below the
                // zoom is left as it was, but the view is still refreshed.
                if (ObjectiveMag > 0)
                {
                    WsView.Zoom = mag / ObjectiveMag;
                }
            }

            WsView.RefreshView();
        }

        /// <summary>
        /// pass a reference to the converter - for general checking and conversion
        /// </summary>
        /// <param name="Converter"></param>
        public void SetConverter(RalreLor.ConversionCntrl Converter)
        {
            _WsConverter = Converter;
        }

        // EVENTS -----------------------------------------------------------------------------
        //-----------------------------------------------------------------------
        // Workspace Loaded
        public static readonly RoutedEvent WorkspaceLoadedEvent = EventManager.RegisterRoutedEvent("WorkspaceLoaded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WSViewCtrl));
        /// <summary>
        /// Bubbling routed event raised once a workspace has fully loaded; its args carry the file
        /// path and the current CaseID.
        /// </summary>
        public event RoutedEventHandler WorkspaceLoaded
        {
            add { AddHandler(WorkspaceLoadedEvent, value); }
            remove { RemoveHandler(WorkspaceLoadedEvent, value); }
        }
        /// <summary>
        /// LoadWorkspace calls this last, after calibration, so CaseID already holds any value read
        /// from the scan info.
        /// </summary>
        public void FireWorkspaceLoadedEvent(string FilePath)
        {
            LoadRequestArgs LoadingArgs = new LoadRequestArgs(WorkspaceLoadedEvent);
            LoadingArgs.FilePath = FilePath;
            LoadingArgs.CaseID = CaseID;
            RaiseEvent(LoadingArgs);
        }
        //-----------------------------------------------------------------------
        // Annotation Properties changed
        public static readonly RoutedEvent AnnotationPropsChangedEvent = EventManager.RegisterRoutedEvent("AnnotationPropsChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WSViewCtrl));
        /// <summary>
        /// Bubbling routed event raised after an annotation's style is edited; the args carry the
        /// object's index.
        /// </summary>
        public event RoutedEventHandler AnnotationPropsChanged
        {
            add { AddHandler(AnnotationPropsChangedEvent, value); }
            remove { RemoveHandler(AnnotationPropsChangedEvent, value); }
        }
        public void FireAnnotationPropsChangedEvent(int Index)
        {
            AnnotationObjectPropChangedArgs eventArgs = new AnnotationObjectPropChangedArgs(AnnotationPropsChangedEvent);
            eventArgs.ObjIndex = Index;
            RaiseEvent(eventArgs);
        }
        //--------------------------------------------------------------------------------
        // OPERATIONS -----------------------------------------------------------------------


        public int ProgressMax { get; set; }

        /// <summary>
        /// Mode 1 reports the total step count; every other mode reports progress against it.
        /// Updates only reach a dialog while LoadWorkspace has one stored in _ProgressDlg.
        /// </summary>
        private void WsView_ProgressEvent(int mode, int val)
        {
            switch (mode)
            {
                case 1:
                    ProgressMax = val;
                    break;
                default:
                    if (_ProgressDlg != null)
                    {
                        double percent = 0;
                        if (ProgressMax > 0)
                        {
                            // Computed in integer arithmetic before the result becomes a double:
                            // with val = 1 and ProgressMax = 3 this gives 33, not 33.3. A zero or
                            // negative maximum leaves the percentage at 0.
                            percent = 100 * val / ProgressMax;
                        }

                        // Invoke is synchronous and runs on the control's dispatcher at Render
                        // priority, so the dialog shows the new value before the viewer moves on.
                        this.Dispatcher.Invoke((Action)(() =>
                        _ProgressDlg.SetProgress(percent)), System.Windows.Threading.DispatcherPriority.Render);
                    }
                    break;
            }
        }

        /// <summary>
        /// Expanding the scan-info panel hides the focal-plane viewer and collapsing it shows it
        /// again; both rules only apply to multi-plane scans while controls are visible.
        /// </summary>
        private void exScanInfo_Collapsed(object sender, RoutedEventArgs e)
        {
            if ((this.WsView.NumberOfFocalPlanes > 1) && (_ControlsVisible == true))
            {
                zviewer.Visibility = Visibility.Visible;
            }
        }

        private void exScanInfo_Expanded(object sender, RoutedEventArgs e)
        {
            if ((WsView.NumberOfFocalPlanes > 1) && (_ControlsVisible == true))
            {
                zviewer.Visibility = Visibility.Collapsed;
            }
        }
        //----------------------------------------------------------
        public void LogMessage(string sMessage)
        {

        }

        //----------------------------------------------------------
        public string Translate(string sKey, string sDefault)
        {
            // The key is not looked up; the default text is always what comes back.
            return sDefault;
        }

        //----------------------------------------------------------
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        

        //------------------------------------------------------------
        // LOADING WORKSPACE
        //------------------------------------------------------------

        private void ShowProgressInfo(bool bShow, int iMax)
        {
            // Bound to the progress bar in the XAML; the range always starts at 0 and goes up to
            // iMax.
            this.progress.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            this.progress.Maximum = iMax;
            this.progress.Minimum = 0;
        }
        private void UpdateProgressInfo(int iVal)
        {
            this.progress.Value = iVal;
        }

        /// <summary>
        /// Sizes the viewer's preview from the workspace's extent in microns and the control width;
        /// width, height and maxDim are in pixels.
        /// </summary>
        private void UpdatePreviewPosition()
        {
            double width = 200;
            double height = 200;
            double xwidth = 0;
            double maxDim = 250;

            double XMin = 0;
            double XMax = 0;
            double YMin = 0;
            double YMax = 0;

            WsView.GetWorkspaceLimitsInMicrons(out XMin, out YMin, out XMax, out YMax);

            double dsx = Math.Abs(XMax - XMin);
            double dsy = Math.Abs(YMax - YMin);

            // An empty extent in either direction falls back to a sixth of the control width. For
            // example, 1200 pixels gives 200.
            if ((dsx == 0) || (dsy == 0))// invalid values - reset
            {
                xwidth = Convert.ToInt32(this.ActualWidth / 6);
            }
            else
            {
                // compute aspect ratio
                double aspect = dsx / dsy;

                // determine aspect action
                if (dsy > dsx) // vertical bias
                {
                    width = maxDim;
                    height = aspect * width;
                }
                else
                {
                    // Wider than tall: height starts at a sixth of the control width. For example,
                    // dsx = 3000, dsy = 1000 (aspect 3) and a 1200-pixel control give height 200
                    // and width 66.7. Only when width exceeds 250 is it cut back to 250, with
                    // height then set to width × aspect.
                    height = this.ActualWidth / 6;
                    width = height / aspect;
                    if (width > maxDim)
                    {
                        width = maxDim;
                        height = width * aspect;
                    }
                }

                // Whichever branch ran, the height is the size passed to the viewer.
                xwidth = height;
            }

            WsView.SetPreviewImagePosition(5000, 5000, Convert.ToInt32(xwidth), out _PreviewCal);
        }



        /// <summary>
        /// The viewer's annotation display is set before the buttons so the toggle state below can
        /// match it. With an empty annotation list both buttons are disabled and the visibility
        /// toggle is unchecked even when bShow is true.
        /// </summary>
        private void SetupAnnotations(bool bShow)
        {
            WsView.ShowAnnotations = bShow;

            bool bHaveAnnotations = false;

            if (WsView.OIAnnotationObjs.Count > 0)
            {
                bHaveAnnotations = true;
            }

            toggleAnnVisible.IsEnabled = bHaveAnnotations;
            toggleAnnVisible.IsChecked = (bShow == true) && (bHaveAnnotations == true);
            
            btnAnnInfo.IsEnabled = bHaveAnnotations;

            // Editing mode is always switched off, so a freshly loaded workspace opens in
            // view-only mode.
            toggleAnn.IsChecked = false;
        }

        //------------------------------------------------------------
        public void UpdateView()
        {
            // Does nothing until a workspace is loaded. Otherwise the viewer's client size is set
            // from the grid's actual size before rendering, so a resize reaches the viewer before
            // its next frame.
            if (IsWorkspaceLoaded)
            {
                WsView.SetClientSize((int)gridViewer.ActualWidth, (int)gridViewer.ActualHeight);
                UpdatePreviewPosition();
                WsView.Render();
                this.UpdateLayout();
            }
        }

        //------------------------------------------------------------
        public bool LoadWorkspace(string SwsFilePath)
        {
            // An absent file returns false before any dialog or cursor change, so nothing needs
            // undoing.
            if (File.Exists(SwsFilePath) == false)
            {
                return false;
            }

            // The dialog is also stored in _ProgressDlg so WsView_ProgressEvent can update it
            // while WsView.LoadWorkspace runs; that field is set back to null once loading
            // completes.
            LoadWorkspaceProgressDlg progressDlg = new LoadWorkspaceProgressDlg();
            progressDlg.Owner = OwnerWindow;
            try
            {
                this.Cursor = Cursors.Wait;

                if (progressDlg != null)
                {
                    progressDlg.SetWorkspace(SwsFilePath);
                    _ProgressDlg = progressDlg;
                    progressDlg.Show();
                }

                this.gridViewer.Visibility = Visibility.Visible;

                if (progressDlg != null)
                {
                    progressDlg.SetAction("Loading image data...");
                    progressDlg.SetProgress(0);
                }

                // Any exception from here on, including a badly formatted number in the scan info,
                // is caught at the end: the dialog closes, a message box appears and the method
                // returns false.
                WsView.LoadWorkspace(SwsFilePath);

                if (progressDlg != null)
                {
                    progressDlg.SetAction("Loading Annotations");
                }
                // The annotation list is emptied first. If the sidecar folder is absent,
                // LoadSwsAnnotations returns early and the workspace starts with no annotations.
                WsView.OIAnnotationObjs.Clear();
                LoadSwsAnnotations(SwsFilePath);
                SetupAnnotations(true);

                if (progressDlg != null)
                {
                    progressDlg.SetAction("Loading preview");
                }
                // Label, slide preview and scan areas all come from the sidecar folder. The label
                // view copies the slide view's rotation only after the slide view has loaded it.
                this.slideView.WorkspaceFilePath = SwsFilePath;

                LoadWsLabel(SwsFilePath);

                LoadSlideView(SwsFilePath);
                this.slideView.ShowScanAreas(SwsFilePath);
                this.labelView.LabelRotationAngle = this.slideView.m_LabelRotationAngle;
                // Stored here, before scan info is shown, because ShowScanInfo(true) uses WsPath
                // as its header and SaveAnnotations uses it later as the default target.
                _WsPath = SwsFilePath;

                UpdatePreviewPosition();

                // Load scan info file
                if (progressDlg != null)
                {
                    progressDlg.SetAction("Loading metadata");
                }

                // Metadata is read before calibration, and calibration sets ObjectiveMag,
                // ObjectiveName and CaseID. The slider setup and the WorkspaceLoaded event below
                // depend on those values.
                UpdateScanInfo(SwsFilePath);
                CalibrateSlideImageFromInfo();
                ShowScanInfo();
                ShowScanInfo(true);
                if (progressDlg != null)
                {
                    progressDlg.SetAction("Redering image");
                }
                WsView.Render();
                WsView.FitToWindow(false); 
                stackZoom.Visibility = Visibility.Visible;
                stackLeftTools.Visibility = Visibility.Visible;

                // A multi-plane scan shows and enables the focal-plane viewer after refreshing it;
                // a single-plane scan collapses it.
                if (WsView.NumberOfFocalPlanes > 1)
                {
                    this.zviewer.Visibility = Visibility.Visible;
                    this.zviewer.UpdateGUI();
                    this.zviewer.IsEnabled = true;
                }
                else
                {
                    this.zviewer.Visibility = Visibility.Collapsed;
                }


                expMags.ScannedMag = ObjectiveMag;
                // Highest magnification offered = MaximumZoom × ObjectiveMag; SetMaxMag passes it
                // on only when it is above 10.
                double maxmag = MaximumZoom * ObjectiveMag;
                SetMaxMag(maxmag);
                // The slider's lowest value is the zoom just reached by FitToWindow, so the slider
                // cannot zoom out past fit. The small step is one hundredth of the range and the
                // large step ten small steps; for example, a range of 0.05 to 100 gives 0.9995 and
                // 9.995.
                sliZoom.Minimum = WsView.Zoom;
                sliZoom.Maximum = MaximumZoom;
                sliZoom.SmallChange = (sliZoom.Maximum - sliZoom.Minimum) / 100.0;
                sliZoom.LargeChange = 10 * sliZoom.SmallChange;

                UpdateMarkerPosition();

                UpdateView();

                // Rendering and fitting again after UpdateView sized the viewer to the grid. The
                // local Render then turns any pending frame handle into the displayed image.
                WsView.Render();
                WsView.FitToWindow(false);
                Render();

                FireWorkspaceLoadedEvent(_WsPath);

                // Cleared before the dialog is closed, so progress events that arrive later no
                // longer reach it.
                _ProgressDlg = null;
                if (progressDlg != null)
                {
                    progressDlg.Close();
                }
                this.Cursor = Cursors.Arrow;
                return true;
            }
            catch
            {
                try
                {
                    if (progressDlg != null)
                    {
                        progressDlg.Close();
                    }
                }
                catch { }

                this.Cursor = Cursors.Arrow;
                MessageBox.Show("Error loading workspace");
                return false;
            }
        }
        //----------------------------------------------------
        private void LoadWsLabel(string SwsFilePath)
        {
            // GetLabelFile only checks that the sidecar folder exists, not Label.bmp itself; an
            // empty path means the workspace file or its folder is absent, and no label is loaded.
            string sLabel = GetLabelFile(SwsFilePath);
            if (sLabel.Length < 1)
            {
                return;
            }

            labelView.LoadLabelImage(sLabel);
        }
        //----------------------------------------------------
        private void LoadSlideView(string SwsFilePath) 
        {
            // Errors here are shown in a message box and not rethrown, so LoadWorkspace carries on
            // without a slide view.
            try
            {
                // Availability means Prescan.bmp exists. The slide view still loads the workspace
                // either way; the flag only decides whether its border is shown.
                this.IsSlideViewAvailable = DoesSlidePreviewExist(SwsFilePath);

                this.slideView.ContentSet = true;
                this.slideView.LoadWorkspace(SwsFilePath);

                // Show slide view when available
                borderSlide.Visibility = this.IsSlideViewAvailable ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception eslide)
            {
                MessageBox.Show("Slide view load error " + eslide.ToString());
            }
        }
        //------------------------------------------------------------
        public bool DoesSlidePreviewExist(string SwsFile)        
        {
            // The sidecar helpers below all use the same layout: for D\\A.sws the folder is D\\A,
            // next to the file. Each returns false or an empty string when either the workspace
            // file or that folder is absent.
            if (File.Exists(SwsFile) == false)
            {
                return false;
            }

            string sName = Path.GetFileNameWithoutExtension(SwsFile);
            string sDirectory = Path.GetDirectoryName(SwsFile) + "\\" + sName;
            if (Directory.Exists(sDirectory) == false)
            {
                return false;
            }
            string sSlideFile = sDirectory + "\\Prescan.bmp";
            return File.Exists(sSlideFile);
        }
        //------------------------------------------------------------
        public bool DoesSlideLabelExist(string SwsFile)
        {
            // Unlike GetLabelFile, this also checks that Label.bmp itself exists.
            if (File.Exists(SwsFile) == false)
            {
                return false;
            }

            string sName = Path.GetFileNameWithoutExtension(SwsFile);
            string sDirectory = Path.GetDirectoryName(SwsFile) + "\\" + sName;
            if (Directory.Exists(sDirectory) == false)
            {
                return false;
            }

            string sSlideFile = sDirectory + "\\Label.bmp";
            return File.Exists(sSlideFile);
        }
        //------------------------------------------------------------
        private string GetLabelFile(string sSwsFile)
        {
            // Returns the Label.bmp path once the folder exists, whether or not the image is
            // actually there.
            if (File.Exists(sSwsFile) == false)
            {
                return "";
            }

            string sName = Path.GetFileNameWithoutExtension(sSwsFile);
            string sDirectory = Path.GetDirectoryName(sSwsFile) + "\\" + sName;
            if (Directory.Exists(sDirectory) == false)
            {
                return "";
            }

            string sSlideFile = sDirectory + "\\Label.bmp";
            return sSlideFile;
        }
        //------------------------------------------------------------
        private string GetSlideFile(string sSwsFile)
        {
            // Returns the Prescan.bmp path once the folder exists; the bitmap itself is not
            // checked.
            if (File.Exists(sSwsFile) == false)
            {
                return "";
            }

            string sName = Path.GetFileNameWithoutExtension(sSwsFile);
            string sDirectory = Path.GetDirectoryName(sSwsFile) + "\\" + sName;
            if (Directory.Exists(sDirectory) == false)
            {
                return "";
            }

            string sSlideFile = sDirectory + "\\Prescan.bmp";
            return sSlideFile;
        }
        //------------------------------------------------------------
        private string GetScanInfoFile(string sSwsFile)
        {
            // Returns the ScanInfo.xml path once the folder exists; the XML itself is not checked.
            if (File.Exists(sSwsFile) == false)
            {
                return "";
            }

            string sName = Path.GetFileNameWithoutExtension(sSwsFile);
            string sDirectory = Path.GetDirectoryName(sSwsFile) + "\\" + sName;
            if (Directory.Exists(sDirectory) == false)
            {
                return "";
            }

            string sInfoFile = sDirectory + "\\ScanInfo.xml";
            return sInfoFile;

        }
        //------------------------------------------------------------
        public void ShowLoad()
        {
            string FileName = "";
            WsView.LoadWorkspace(FileName);
        }
        //------------------------------------------------------------
        public void UpdateScanInfo(string sSwsFile)
        {
            // Cleared before any check, so an absent workspace, folder or ScanInfo.xml leaves the
            // list empty rather than holding the previous workspace's settings.
            m_scanInfo.Clear();

            if (File.Exists(sSwsFile) == false)
            {
                return;
            }

            // The viewer's own workspace info is loaded whenever the .sws exists, even if the
            // sidecar folder is absent.
            WsView.LoadWorkspaceInfo(sSwsFile);

            string sName = Path.GetFileNameWithoutExtension(sSwsFile);
            string sDirectory = Path.GetDirectoryName(sSwsFile) + "\\" + sName;
            if (Directory.Exists(sDirectory) == false)
            {
                return;
            }

            string sInfoFile = sDirectory + "\\ScanInfo.xml";
            if (File.Exists(sInfoFile) == false)
            {
                return;
            }

            m_scanInfo.LoadFromXML(sInfoFile);
        }
        //----------------------------------------------------------
        private void CalibrateSlideImageFromInfo()
        {
            // Reads calibration from the scan-info settings. Setting names are compared in upper
            // case, so matching ignores case. When the same setting appears more than once, the
            // last one read wins.
            double fXMin = 0;
            double fYMin = 0;
            double fXMax = 0;
            double fYMax = 0;

            bool bValidXMin = false;
            bool bValidXMax = false;
            bool bValidYMin = false;
            bool bValidYMax = false;
            bool bLeftLabel = false;

            // With no scan info the objective data comes from the viewer instead; slide bounds and
            // label side are left unchanged.
            if (this.m_scanInfo.Count == 0)
            {
                CalibrateFromSwsFile();
                UpdateScannedAtField();
                return;
            }

            foreach (CSetting set in this.m_scanInfo)
            {
                // The four PREVIEW bounds go through ConvertCommaFormat and are then parsed with
                // the invariant culture. A value that still does not parse throws a
                // FormatException out of this method, which LoadWorkspace's catch reports.
                if (set.Category.ToUpper() == "PREVIEW")
                {
                    if (set.Name.ToUpper() == "XMIN")
                    {
                        bValidXMin = true;
                        string sConv = CSetting.ConvertCommaFormat(set.Value);
                        fXMin = Convert.ToDouble(sConv, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    if (set.Name.ToUpper() == "YMIN")
                    {
                        bValidYMin = true;
                        string sConv = CSetting.ConvertCommaFormat(set.Value);
                        fYMin = Convert.ToDouble(sConv, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    if (set.Name.ToUpper() == "XMAX")
                    {
                        bValidXMax = true;
                        string sConv = CSetting.ConvertCommaFormat(set.Value);
                        fXMax = Convert.ToDouble(sConv, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    if (set.Name.ToUpper() == "YMAX")
                    {
                        bValidYMax = true;
                        string sConv = CSetting.ConvertCommaFormat(set.Value);
                        fYMax = Convert.ToDouble(sConv, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                if ((set.Category.ToUpper() == "INFO") && (set.Name.ToUpper() == "LEFTSIDE LABEL"))
                {
                    // Convert.ToBoolean accepts only "True" or "False", in any case; any other
                    // text throws, as the bounds do.
                    bLeftLabel = Convert.ToBoolean(set.Value);
                }

                // The objective and case settings match in any category, not only INFO or PREVIEW.
                if (set.Name.ToUpper() == "OBJECTIVENAME")
                {
                    this.ObjectiveName = set.Value;
                }

                // Only the magnification parse is guarded: a bad value keeps the previous
                // ObjectiveMag, which starts at 10.
                if (set.Name.ToUpper() == "OBJECTIVEMAG")
                {
                    try
                    {
                        string sConv = CSetting.ConvertCommaFormat(set.Value);
                        this.ObjectiveMag = Convert.ToDouble(sConv, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    { }
                }

                if (set.Name.ToUpper() == "CASE ID")
                {
                    this.CaseID = set.Value;
                }
            }

            // The slide bounds are only applied when all four were found; with any one absent the
            // slide view keeps its earlier bounds.
            if (bValidXMin == true)
            {
                if (bValidXMax == true)
                {
                    if (bValidYMin == true)
                    {
                        if (bValidYMax == true)
                        {
                            this.slideView.SetSlideViewBounds(fXMin, fYMin, fXMax, fYMax);
                        }
                    }
                }
            }

            UpdateScannedAtField();


            // Runs whether or not bounds were found, and uses false when the scan info has no
            // LEFTSIDE LABEL setting.
            this.slideView.Arrange(bLeftLabel);
        }

        /// <summary>
        /// Shows the objective name and the magnification selector only when a name exists and the
        /// magnification is positive. Because this runs after CalibrateFromSwsFile, it can collapse
        /// a selector that call had just made visible.
        /// </summary>
        private void UpdateScannedAtField()
        {
            if (!string.IsNullOrEmpty(this.ObjectiveName) && (ObjectiveMag > 0.0))
            {
                labelObj.Content = "Scanned at: " + ObjectiveName;
                labelObj.Visibility = Visibility.Visible;
                expMags.Visibility = Visibility.Visible;
            }
            else
            {
                labelObj.Visibility = Visibility.Collapsed;
                expMags.Visibility = Visibility.Collapsed;
            }

        }

        //----------------------------------------------------------
        public void CalibrateFromSwsFile()
        {
            // Objective data is copied from the viewer into this control's fields; a magnification
            // of 0 collapses the magnification selector.
            double dmag = WsView.ObjectiveMag;
            this.ObjectiveMag = dmag;
            this.ObjectiveName = WsView.ObjectiveName;
            if (ObjectiveMag == 0) // indicates non-calibration
            {
                this.expMags.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.expMags.Visibility = Visibility.Visible;
            }
        }
        //----------------------------------------------------------
        public void UpdateDisplayInfo()
        {
            // Refreshes the zoom text, slider and magnification after each new frame. For example,
            // zoom 0.5 with a 20× objective shows 10×.
            this.labelZoom.Content = "Zoom=" + WsView.Zoom.ToString("F2", System.Globalization.CultureInfo.CurrentCulture);
            try
            {
                // Assigning the slider fires sliZoom_ValueChanged, which writes the value back to
                // the viewer when it changed. A failure here is ignored so the magnification below
                // is still updated.
                this.sliZoom.Value = WsView.Zoom;
            }
            catch {; }

            double magspecified = this.WsView.Zoom * this.ObjectiveMag;
            expMags.SetMag(magspecified);
        }
        //----------------------------------------------------------
        private void WsView_BitmapChanged(Int64 hBitmap)
        {
            // The handle is stored before any dispatch, so Render can pick it up. The four Invoke
            // calls run one after another on the control's dispatcher: first the new image, then
            // the slide overlay, zoom information and scale marker that depend on the new view.
            _Mapbmp = hBitmap;
            try
            {
                this.Dispatcher.Invoke((Action)(() =>
                        Render()));
                this.Dispatcher.Invoke((Action)(() =>
                    slideView.UpdateDisplayOverlay()));
                this.Dispatcher.Invoke((Action)(() =>
                    UpdateDisplayInfo()));
                this.Dispatcher.Invoke((Action)(() =>
                    AutoAdjustMarkerSize()
                    ));
            }
            catch
            {
                // comes as message when dispatcher no longer available - just ignore
            }
        }
        //----------------------------------------------------------
        private void WsView_PreviewBitmapChanged(Int64 hBitmap)
        {
        }

        //----------------------------------------------------------
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // resize - prompt a reload of the map
            WsView.Render();

            // The viewer is rendered, then resized and rendered again by UpdateView; the local
            // Render then displays whatever handle BitmapChanged left pending.
            UpdateView();
            Render();
           
        }
        //-----------------------------------------------------------
        private void UpdateMarkerPosition()
        {
            // Centres the scale marker horizontally but never lets it start inside the slide
            // preview. For example, a 1000-pixel control and a 200-pixel marker give 400; a
            // 300-pixel slide box with 10-pixel side margins sets the minimum at 320, so 400
            // stands. In a 500-pixel control, 150 is raised to 320.
            Thickness slidemargin = this.borderSlide.Margin;
            double centerx = (this.ActualWidth - borderMarker.ActualWidth) / 2.0;
            double xmin = this.borderSlide.ActualWidth + slidemargin.Left + slidemargin.Right;
            if (centerx < xmin)
            {
                centerx = xmin;
            }


            Thickness marginMarker = this.borderMarker.Margin;
            this.borderMarker.Margin = new Thickness(centerx, 0, 0, 0);
        }


        private void UserControl_LayoutUpdated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called from BitmapChanged, from resizing and at the end of loading. It does nothing
        /// unless a frame handle is pending.
        /// </summary>
        public void Render()
        {
            if ((WsView != null) && (_Mapbmp != 0))
            {
                this._bmpsrc = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap((IntPtr)_Mapbmp, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                
                // CreateBitmapSourceFromHBitmap copies the pixels into a managed bitmap, so the
                // GDI handle can be released here. _Mapbmp is cleared with it, so a second Render
                // before the next BitmapChanged draws nothing new instead of passing a deleted
                // handle.
                DeleteObject((IntPtr)_Mapbmp); 
                _Mapbmp = 0;
                
                // The brush is updated last, so the display only changes once a converted bitmap
                // exists.
                imgbrush.ImageSource = _bmpsrc;
            }
        }

        //------------------------------------------------------------------------------------------------------------
        // MOUSE --------------------------------------------------------------------------
        System.Windows.Point ptLastDrag;
        /// <summary>
        /// Wheel deltas are cast to short and negated when ZoomWheelReversed is set. The button
        /// code is 1 for left, 2 for right and 4 for middle; because the checks run in that order,
        /// the middle button wins when several are held.
        /// </summary>
        private void gridViewer_MouseWheel(object sender, MouseWheelEventArgs em)
        {
            short mousebutton = 0;
            short val = (short)em.Delta;
            if (ZoomWheelReversed)
            {
                val = (short)-val;
            }

            Point absPos = em.GetPosition(gridViewer);
            double pX = absPos.X;
            double pY = absPos.Y;

            if (em.LeftButton == MouseButtonState.Pressed)
            {
                mousebutton = 1;
            }
            if (em.RightButton == MouseButtonState.Pressed)
            {
                mousebutton = 2;
            }
            if (em.MiddleButton == MouseButtonState.Pressed)
            {
                mousebutton = 4;
            }

            // Convert.ToInt16 rounds the grid coordinates to whole pixels and throws
            // OverflowException outside −32768 to 32767.
            WsView.OnMouseWheel(mousebutton, val, System.Convert.ToInt16(pX), System.Convert.ToInt16(pY));

        }

        private void gridViewer_MouseMove(object sender, MouseEventArgs e)
        {
            // Ignored until a workspace is loaded, as are all the button handlers below.
            if (IsWorkspaceLoaded)
            {

                if (_bPerformingMouseMove == true)
                {
                    return;
                }

                _bPerformingMouseMove = true;

                short mousebutton = 0;
                Point absPos = e.GetPosition(gridViewer);
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    mousebutton = 1;
                }
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    mousebutton = 2;
                }
                if (e.MiddleButton == MouseButtonState.Pressed)
                {
                    mousebutton = 4;
                }

                double pX = absPos.X;
                double pY = absPos.Y;

                // While the left button drags, ptLastDrag follows the pointer in stage microns,
                // starting from the point recorded by the left-button-down handler.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    double xstage = this.ScreenToStageX(pX);
                    double ystage = this.ScreenToStageY(pY);
                     
                    double dsx = xstage - this.ptLastDrag.X;
                    double dsy = ystage - this.ptLastDrag.Y;

                    ptLastDrag.X = xstage;
                    ptLastDrag.Y = ystage;
                }

                // The viewer call runs synchronously, and the guard flag is only cleared after it
                // returns.
                this.Dispatcher.Invoke((Action)(() =>
                WsView.OnMouseMove(mousebutton, System.Convert.ToInt16(pX), System.Convert.ToInt16(pY))));

                _bPerformingMouseMove = false;
            }
        }


        private void gridViewer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsWorkspaceLoaded)
            {
                short mousebutton = 0;
                Point absPos = e.GetPosition(gridViewer);
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    mousebutton = 1;
                }
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    mousebutton = 2;
                }
                if (e.MiddleButton == MouseButtonState.Pressed)
                {
                    mousebutton = 4;
                }


                double pX = absPos.X;
                double pY = absPos.Y;

                // The press position is saved in stage microns so that drag moves have a starting
                // point.
                ptLastDrag.X = this.ScreenToStageX(pX);
                ptLastDrag.Y = this.ScreenToStageY(pY);

                this.Dispatcher.Invoke((Action)(() => 
                    WsView.OnLButtonDown(mousebutton, System.Convert.ToInt16(pX), System.Convert.ToInt16(pY))));
            }
        }


        private void gridViewer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsWorkspaceLoaded)
            {
                short mousebutton = 0;
                Point absPos = e.GetPosition(gridViewer);
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    mousebutton = 1;
                }
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    mousebutton = 2;
                }
                if (e.MiddleButton == MouseButtonState.Pressed)
                {
                    mousebutton = 4;
                }

                double pX = absPos.X;
                double pY = absPos.Y;

                this.Dispatcher.Invoke((Action)(() => 
                WsView.OnLButtonUp(mousebutton, System.Convert.ToInt16(pX), System.Convert.ToInt16(pY)))
                    );
            }
        }


        private void gridViewer_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsWorkspaceLoaded)
            {
                short mousebutton = 0;

                Point absPos = e.GetPosition(gridViewer);
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    mousebutton = 1;
                }
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    mousebutton = 2;
                }
                if (e.MiddleButton == MouseButtonState.Pressed)
                {
                    mousebutton = 4;
                }

                double pX = absPos.X;
                double pY = absPos.Y;


                this.Dispatcher.Invoke((Action)(() =>
                    WsView.OnRButtonDown(mousebutton, System.Convert.ToInt16(pX), System.Convert.ToInt16(pY))));
            }
        }


        private void gridViewer_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsWorkspaceLoaded)
            {
                short mousebutton = 0;

                Point absPos = e.GetPosition(gridViewer);
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    mousebutton = 1;
                }
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    mousebutton = 2;
                }
                if (e.MiddleButton == MouseButtonState.Pressed)
                {
                    mousebutton = 4;
                }

                double pX = absPos.X;
                double pY = absPos.Y;


                this.Dispatcher.Invoke((Action)(() =>
                                    WsView.OnRButtonUp(mousebutton, System.Convert.ToInt16(pX), System.Convert.ToInt16(pY))));
            }
        }

        /// <summary>
        /// A pinch changes the zoom slider rather than the viewer directly, so the slider's range
        /// limits the zoom. Scale factors between 0.95 and 1.05 are ignored. For example, with
        /// SmallChange 1, a scale of 1.1 adds 1.1 and a scale of 0.9 subtracts 1.1.
        /// </summary>
        private void gridViewer_ManipulationDelta(object sender, System.Windows.Input.ManipulationDeltaEventArgs e)
        {
            double xmin, ymin, xmax, ymax;
            WsView.GetViewLimitsInMicrons(out xmin, out ymin, out xmax, out ymax);

            if (e.DeltaManipulation.Scale.X > 1.05)
            {
                this.sliZoom.Value += sliZoom.SmallChange * e.DeltaManipulation.Scale.X;
            }

            if (e.DeltaManipulation.Scale.X < 0.95)
            {
                this.sliZoom.Value -= sliZoom.SmallChange * (1 + Math.Abs(1 - e.DeltaManipulation.Scale.X));
            }
            try
            {
                // The finger's pixel movement is scaled to the view's span in microns, and the
                // centre moves the opposite way so the image follows the finger. For example, a
                // 1000 µm view in a 500-pixel grid dragged 50 pixels moves the centre by −100 µm.
                // Errors are swallowed.
                double dSpanX = (xmax - xmin) * (e.DeltaManipulation.Translation.X / this.gridViewer.ActualWidth);
                double dSpanY = (ymax - ymin) * (e.DeltaManipulation.Translation.Y / this.gridViewer.ActualHeight);

                double cx = (xmax + xmin) / 2.0;
                double cy = (ymax + ymin) / 2.0;

                cx -= dSpanX;
                cy -= dSpanY;

                WsView.SetViewParams(cx, cy, WsView.ViewCalibrationX, WsView.ViewCalibrationY);
            }
            catch { ;}
        }

        /// <summary>
        /// Maps a grid x pixel linearly onto the view's micron limits. For example, limits 0 to
        /// 2000 µm across a 1000-pixel grid put pixel 250 at 500 µm. A grid with no width returns
        /// 0.
        /// </summary>
        private double ScreenToStageX(double ScreenX)
        {
            double top, left, bottom, right;
            WsView.GetViewLimitsInMicrons(out left, out top, out right, out bottom);

            if (this.gridViewer.ActualWidth <= 0)
            {
                return 0;
            }

            double xstage = left + (right - left) * (ScreenX / this.gridViewer.ActualWidth);
            return xstage;
        }

        /// <summary>
        /// Same linear mapping for y, from the top limit to the bottom limit, returning 0 while the
        /// grid has no height.
        /// </summary>
        private double ScreenToStageY(double ScreenY)
        {
            double top, left, bottom, right;
            WsView.GetViewLimitsInMicrons(out left, out top, out right, out bottom);

            if (this.gridViewer.ActualHeight <= 0)
            {
                return 0;
            }

            double ystage = top + (bottom - top) * (ScreenY / this.gridViewer.ActualHeight);
            return ystage;
        }

        //-------------------------------------------------------------
        // SCAN INFO
        //-------------------------------------------------------------
        private void toggleInfo_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// UpdateLayout runs first so ActualWidth and ActualHeight are current. The panel's minimum
        /// width is a fifth of the control width; its minimum height is half the control height,
        /// and its height and maximum height are two thirds. For example, a 900-pixel-tall control
        /// gives 450 and 600. It is shown but not expanded.
        /// </summary>
        private void ShowScanInfo(bool bShow)
        {
            if (bShow)
            {
                this.UpdateLayout();
                exScanInfo.SetListViewItemSource(m_scanInfo);
                exScanInfo.SetHeader(WsPath);
                exScanInfo.MinWidth = this.ActualWidth / 5.0;
                exScanInfo.MinHeight = this.ActualHeight / 2.0;
                exScanInfo.MaxHeight = 2.0 * this.ActualHeight / 3.0;
                exScanInfo.Height = 2.0 * this.ActualHeight / 3.0;
                exScanInfo.Visibility = Visibility.Visible;
                exScanInfo.IsExpanded = false;
            }
            else
            {
                exScanInfo.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Rebinds the list to the current settings and regroups it without changing the panel's
        /// size or visibility.
        /// </summary>
        private void ShowScanInfo()
        {
            exScanInfo.SetListViewItemSource(m_scanInfo);
            exScanInfo.UpdateListViewGroups();
        }

        private void scanInfo_CloseRequest(object sender, RoutedEventArgs e)
        {
            ShowScanInfo(false);
        }

        //---------------------------------------------------------------
        private void labelView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the enlarged label hides it and opens the scan-info panel.
            labelView.Visibility = Visibility.Collapsed;
            ShowScanInfo(true);
        }
        //---------------------------------------------------------------
        private void labelView_MouseLeave(object sender, MouseEventArgs e)
        {
            this.labelView.Visibility = Visibility.Collapsed;
            // A rotation changed in the label view is copied back to the slide view only when it
            // differs, and only then is the parent's workspace list marked for an update.
            if (this.slideView.m_LabelRotationAngle != this.labelView.LabelRotationAngle)
            {
                this.slideView.SetLabelRotation(this.labelView.LabelRotationAngle);
                if (this.ParentViewer != null)
                {
                    this.ParentViewer.WsList.UpdateRequired = true;
                }
            }
        }
        //---------------------------------------------------------------
        private void slideView_LabelMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }
        //---------------------------------------------------------------
        private void slideView_LabelMouseLeave(object sender, RoutedEventArgs e)
        {
        }
        //---------------------------------------------------------------
        private void slideView_LabelMouseEnter(object sender, RoutedEventArgs e)
        {
            // Places the enlarged label against whichever edge of the slide box is nearer the
            // pointer. For example, with a slide view at left margin 0 and 200 pixels wide, a
            // pointer at x = 50 is 50 from the left and 150 from the right, so the label goes
            // left.
            Point point = Mouse.GetPosition(borderSlide);

            double l1 = Math.Abs(point.X - slideView.Margin.Left);// distance to left
            double l2 = Math.Abs(point.X - (slideView.Margin.Left + slideView.ActualWidth));// distance to right
            bool bLeft = l1 < l2;

            if (bLeft == true)
            {
                labelView.Margin = new Thickness(borderSlide.Margin.Left, 0, 0, 0);
            }
            else
            {
                labelView.Margin = new Thickness((borderSlide.Margin.Left + borderSlide.ActualWidth) - labelView.Width, 0, 0, 0);
            }

            labelView.Visibility = Visibility.Visible;
            labelView.LabelRotationAngle = this.slideView.m_LabelRotationAngle;
        }


        /// <summary>
        /// Clicking the objective label sets the viewer back to a zoom factor of 1.
        /// </summary>
        private void labelObj_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.WsView.Zoom = 1;
        }

        #region application commands

        /// <summary>
        /// Moves the view one screen width, less the overlap, along the rotated horizontal axis;
        /// iDir gives the direction and PanReversed flips it. For example, a 1000 µm view with
        /// overlap 0.2 moves 800 µm. At rotation 0 that is +800 in x; at 90° it becomes about −800
        /// in y. The calibration is kept, so the zoom does not change.
        /// </summary>
        public void StepViewX(int iDir, double OverlapFactor) // N=WIDTH-OVERLAP*WIDTH  OverlapFactor=0.0-1.0
        {
            if (PanReversed)
            {
                iDir = -iDir;
            }
            // update position
            double xmin;
            double ymin;
            double xmax;
            double ymax;

            WsView.GetViewLimitsInMicrons(out xmin, out ymin, out xmax, out ymax);

            double newcenter_x;
            double newcenter_y;

            double deltax = (1 - OverlapFactor) * (xmax - xmin);
            double centerx = (xmax + xmin) / 2.0;
            double centery = (ymax + ymin) / 2.0;
            double angle = -this.sliderRotate.Value;
            angle = angle / 180 * Math.PI;// radians
            double dxa = deltax * Math.Cos(angle);
            double dya = deltax * Math.Sin(angle);

            newcenter_x = centerx + iDir * dxa;
            newcenter_y = centery + iDir * dya; // negative = up
            WsView.SetViewParams(newcenter_x, newcenter_y, WsView.ViewCalibrationX, WsView.ViewCalibrationY);
        }


        /// <summary>
        /// Like StepViewX, but along the rotated vertical axis using the view height; the angle is
        /// 90° minus the rotation, so at rotation 0 all of the step goes to y.
        /// </summary>
        public void StepViewY(int iDir, double OverlapFactor) // N=WIDTH-OVERLAP*WIDTH  OverlapFactor=0.0-1.0
        {
            
            if (PanReversed)
            {
                iDir = -iDir;
            }
            // update position
            double xmin;
            double ymin;
            double xmax;
            double ymax;

            WsView.GetViewLimitsInMicrons(out xmin, out ymin, out xmax, out ymax);

            double newcenter_x;
            double newcenter_y;

            double deltay = (1 - OverlapFactor) * (ymax - ymin);
            double centerx = (xmax + xmin) / 2.0;
            double centery = (ymax + ymin) / 2.0;
            double angle = 90 - this.sliderRotate.Value;
            angle = angle / 180 * Math.PI;// radians
            double dxa = deltay * Math.Cos(angle);
            double dya = deltay * Math.Sin(angle);

            newcenter_x = centerx + iDir * dxa;
            newcenter_y = centery + iDir * dya; // negative = up
            WsView.SetViewParams(newcenter_x, newcenter_y, WsView.ViewCalibrationX, WsView.ViewCalibrationY);
        }

        /// <summary>
        ///  in microns - shift position of view but keep calibration
        /// </summary>
        /// <param name="Amount"></param>
        public void ShiftX(double Amount)
        {
            // update position
            double xmin;
            double ymin;
            double xmax;
            double ymax;

            // Moves the view centre by Amount microns along the rotated horizontal axis, always in
            // the positive direction; the sign of Amount sets the way and PanReversed is not used.
            WsView.GetViewLimitsInMicrons(out xmin, out ymin, out xmax, out ymax);

            double newcenter_x;
            double newcenter_y;

            int iDir = 1;
            double deltax = Amount;
            double centerx = (xmax + xmin) / 2.0;
            double centery = (ymax + ymin) / 2.0;

            double angle = -this.sliderRotate.Value;
            angle = angle / 180 * Math.PI;// radians
            double dxa = deltax * Math.Cos(angle);
            double dya = deltax * Math.Sin(angle);

            newcenter_x = centerx + iDir * dxa;
            newcenter_y = centery + iDir * dya; // negative = up

            WsView.SetViewParams(newcenter_x, newcenter_y, WsView.ViewCalibrationX, WsView.ViewCalibrationY);
        }

        /// <summary>
        /// in microns - shift position of view but keep calibration
        /// </summary>
        /// <param name="Amount"></param>
        public void ShiftY(double Amount) // in microns - shift position of view but keep calibration
        {
            // update position
            double xmin;
            double ymin;
            double xmax;
            double ymax;

            // Moves the view centre by Amount microns along the rotated vertical axis, again
            // ignoring PanReversed.
            WsView.GetViewLimitsInMicrons(out xmin, out ymin, out xmax, out ymax);

            double newcenter_x;
            double newcenter_y;

            int iDir = 1;
            double deltay = Amount;
            double centerx = (xmax + xmin) / 2.0;
            double centery = (ymax + ymin) / 2.0;
            double angle = 90 - this.sliderRotate.Value;
            angle = angle / 180 * Math.PI;// radians
            double dxa = deltay * Math.Cos(angle);
            double dya = deltay * Math.Sin(angle);

            newcenter_x = centerx + iDir * dxa;
            newcenter_y = centery + iDir * dya; // negative = up

            WsView.SetViewParams(newcenter_x, newcenter_y, WsView.ViewCalibrationX, WsView.ViewCalibrationY);

        }

        #endregion
        /// <summary>
        /// Gives the x and y components of a move of Amount microns along the rotated horizontal
        /// axis without moving the view. For example, 100 µm at rotation 0 gives (100, 0).
        /// </summary>
        public void GetXShift(double Amount, out double xval, out double yval)
        {
            // update position
            double xmin;
            double ymin;
            double xmax;
            double ymax;

            WsView.GetViewLimitsInMicrons(out xmin, out ymin, out xmax, out ymax);

            double deltax = Amount;

            double angle = -this.sliderRotate.Value;
            angle = angle / 180 * Math.PI;// radians
            xval = deltax * Math.Cos(angle);
            yval = deltax * Math.Sin(angle);
        }


        /// <summary>
        /// Vertical counterpart of GetXShift: at rotation 0, 100 µm gives about (0, 100).
        /// </summary>
        public void GetYShift(double Amount, out double xval, out double  yval)
        {
            // update position
            double xmin;
            double ymin;
            double xmax;
            double ymax;

            WsView.GetViewLimitsInMicrons(out xmin, out ymin, out xmax, out ymax);

            double deltay = Amount;
            double angle = 90 - this.sliderRotate.Value;
            angle = angle / 180 * Math.PI;// radians

            xval = deltay * Math.Cos(angle);
            yval = deltay * Math.Sin(angle);
        }

        /// <summary>
        /// Adds the rotated components of both moves and shifts the centre once. For example, (100,
        /// 50) µm at rotation 0 moves the centre by (100, 50); the zoom calibration is kept.
        /// </summary>
        public void PanXY(double DeltaXum, double DeltaYum) // in microns - shift position of view but keep calibration
        {
            // update position
            double xmin;
            double ymin;
            double xmax;
            double ymax;

            WsView.GetViewLimitsInMicrons(out xmin, out ymin, out xmax, out ymax);

            double newcenter_x;
            double newcenter_y;

            int iDir = 1;

            double centerx = (xmax + xmin) / 2.0;
            double centery = (ymax + ymin) / 2.0;

            double xx;
            double xy;

            double yx;
            double yy;

            GetXShift(DeltaXum, out xx, out xy);
            GetYShift(DeltaYum, out yx, out yy);

            double deltax = xx + yx;
            double deltay = xy + yy;


            newcenter_x = centerx + iDir * deltax;
            newcenter_y = centery + iDir * deltay; // negative = up

            WsView.SetViewParams(newcenter_x, newcenter_y, WsView.ViewCalibrationX, WsView.ViewCalibrationY);
        }

        //-------------------------------------------------------------------------------------
        private void sliderRotate_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The rotation transform turns about the control's centre. The slide view is told the
            // same angle, and the pan and step methods read sliderRotate.Value so that moves
            // follow the rotated axes.
            viewRotation.Angle = sliderRotate.Value;
            viewRotation.CenterX = this.ActualWidth / 2.0;
            viewRotation.CenterY = this.ActualHeight / 2.0;
            labelAngle.Content = sliderRotate.Value.ToString("F0", System.Globalization.CultureInfo.CurrentCulture) + "°";
            slideView.SetViewRotation(viewRotation.Angle);
        }

        /// <summary>
        /// Double-clicking the rotation slider sets it back to 0, which runs ValueChanged and
        /// removes the rotation.
        /// </summary>
        private void sliderRotate_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            sliderRotate.Value = 0;
        }

        /// <summary>
        /// The angle readout is only shown while the slider is being pressed.
        /// </summary>
        private void sliderRotate_MouseDown(object sender, MouseButtonEventArgs e)
        {
            labelAngle.Visibility = Visibility.Visible;
        }

        private void sliderRotate_MouseUp(object sender, MouseButtonEventArgs e)
        {
            labelAngle.Visibility = Visibility.Collapsed;
        }


        //-----------------------------------------------------------
        #region ANNOTATIONS
        //-----------------------------------------------------------
        private void toggleAnn_Click(object sender, RoutedEventArgs e)
        {

            // Editing mode shows annotations and turns off the viewer's auto-scrolling, so drags
            // draw shapes instead of scrolling. Leaving it turns auto-scrolling back on, and an
            // error while switching editing off is ignored. The tool strip is hidden but keeps its
            // space.
            bool bActive = (bool)toggleAnn.IsChecked;

            if (bActive == true)
            {
                toggleAnnVisible.IsChecked = true; 
                WsView.ShowAnnotations = true;
                WsView.EnableAutoScrolling = false;
                WsView.EnableAnnotationEditing = true;
            }
            else
            {
                try
                {
                    WsView.EnableAnnotationEditing = false;
                }
                catch { ;}
                WsView.EnableAutoScrolling = true;
            }
            // stackAnnTools
            stackAnnTools.Visibility = (bActive == true) ? Visibility.Visible : Visibility.Hidden;
        }

        //-----------------------------------------------------------
        private void toggleAnnVisible_Click(object sender, RoutedEventArgs e)
        {
            // Only the display flag changes; editing mode is left as it is.
            WsView.ShowAnnotations = (bool)toggleAnnVisible.IsChecked;
        }
        //-----------------------------------------------------------
        private void btnAnnInfo_Click(object sender, RoutedEventArgs e)
        {
            // One list window is reused while open; its Closed handler sets the field back to null
            // so the next click creates a new one.
            if (_AnnList == null)
            {
                _AnnList = new Annotations.AnnotationsListWin(this);
                if (OwnerWindow != null)
                {
                    _AnnList.Owner = OwnerWindow;
                }
                _AnnList.Closed += new EventHandler(_AnnList_Closed);
            }
            _AnnList.UpdateGUI();
            _AnnList.Show();
        }
        //-----------------------------------------------------------
        private void optAnnNone_Click(object sender, RoutedEventArgs e)
        {
            // Each tool option sets the shape type before switching the mouse into annotate mode.
            // AnnotationObjAdded switches back to nothing once a shape is finished, so each click
            // draws one shape.
            WsView.MouseAction = _OIMouseActions.oiMouseNothing;
        }
        //-----------------------------------------------------------
        private void optAnnLine_Click(object sender, RoutedEventArgs e)
        {
            WsView.OIAnnotationType = _oiAnnotationType.oiLine;
            WsView.MouseAction = _OIMouseActions.oiMouseAnnotate;
        }
        //-----------------------------------------------------------
        private void optAnnArrow_Click(object sender, RoutedEventArgs e)
        {
            WsView.OIAnnotationType = _oiAnnotationType.oiArrow;
            WsView.MouseAction = _OIMouseActions.oiMouseAnnotate;
        }
        //-----------------------------------------------------------
        private void optAnnCircle_Click(object sender, RoutedEventArgs e)
        {
            WsView.OIAnnotationType = _oiAnnotationType.oiOval;
            WsView.MouseAction = _OIMouseActions.oiMouseAnnotate;
        }
        //-----------------------------------------------------------
        private void optAnnRect_Click(object sender, RoutedEventArgs e)
        {
            WsView.OIAnnotationType = _oiAnnotationType.oiRectangle;
            WsView.MouseAction = _OIMouseActions.oiMouseAnnotate;
        }
        //-----------------------------------------------------------
        private void optAnnText_Click(object sender, RoutedEventArgs e)
        {
            WsView.OIAnnotationType = _oiAnnotationType.oiText;
            WsView.MouseAction = _OIMouseActions.oiMouseAnnotate;
        }
        //-----------------------------------------------------------
        private void _AnnList_Closed(object sender, EventArgs e)
        {
            _AnnList = null;
        }
        //-----------------------------------------------------------
        private void WsView_AnnotationObjSelected(OIAnnotationObj pObj, _OIAnnotationActions action)
        {
            // Stored for every action so the context menu acts on the object last touched. A right
            // press opens the "menuAnn" resource at the grid. Left presses and releases refresh
            // the properties dialog only while it is visible.
            _AnnCurrent = pObj;
            switch (action)
            {
                case _OIAnnotationActions.oiMouseRButtonDown:
                    ContextMenu cm = this.gridViewer.FindResource("menuAnn") as ContextMenu;
                    cm.PlacementTarget = this.gridViewer;
                    cm.IsOpen = true;
                    break;
                case _OIAnnotationActions.oiMouseLButtonDown:
                    if ((_AnnProps != null) && (_AnnProps.Visibility == Visibility.Visible))
                    {
                        _AnnProps.SetAnnObject(pObj);
                    }
                    break;
                case _OIAnnotationActions.oiMouseLButtonUp:
                    // feedback properties if opened
                    if ((_AnnProps != null) && (_AnnProps.Visibility == Visibility.Visible))
                    {
                        _AnnProps.SetAnnObject(pObj);
                    }
                    break;
                default:
                    break;
            }

        }
        // called when a new annotation object is created
        private void WsView_AnnotationObjAdded(OIAnnotationObj pObj, _OIAnnotationActions action)
        {
            // On the press that creates a shape, its style is copied from the matching template;
            // any type not listed, text included, uses the text template. On release the tool goes
            // back to none, text shapes open the properties dialog, and the list is saved.
            switch (action)
            {
                case _OIAnnotationActions.oiMouseLButtonDown:
                    // copy default object properties to the new object
                    switch (pObj.Type)
                    {
                        case _oiAnnotationType.oiArrow:
                            CopyAnnProps(_AnnDefArrow, pObj);
                            break;
                        case _oiAnnotationType.oiLine:
                            CopyAnnProps(_AnnDefLine, pObj);
                            break;
                        case _oiAnnotationType.oiOval:
                            CopyAnnProps(_AnnDefOval, pObj);
                            break;
                        case _oiAnnotationType.oiRectangle:
                            CopyAnnProps(_AnnDefRect, pObj);
                            break;
                        default:
                            CopyAnnProps(_AnnDefText, pObj);
                            break;
                    }
                    break;
                case _OIAnnotationActions.oiMouseLButtonUp:
                    WsView.MouseAction = _OIMouseActions.oiMouseNothing;
                    optAnnNone.IsChecked = true; // return to none
                                                 // if text, open properties
                    if (pObj.Type == _oiAnnotationType.oiText)
                    {
                        if (_AnnProps == null)
                        {
                            ShowAnnotationProps(pObj);
                        }
                        else
                        {
                            if (_AnnProps.Visibility != Visibility.Visible)
                            {
                                _AnnProps.Show();
                            }
                            _AnnProps.SetAnnObject(pObj);
                        }
                    }
                    this.SaveAnnotations();
                    break;
                default:
                    break;
            }

            // Runs for every action, so the list and visibility buttons come on as soon as the
            // first object exists.
            if (WsView.OIAnnotationObjs.Count > 0)
            {
                toggleAnnVisible.IsEnabled = true;
                btnAnnInfo.IsEnabled = true;
            }

        }

        // hooked to AnnotationsPropsDlg
        public void OnAnnotationPropChange(OIAnnotationObj pObj)
        {
            // Copies in the opposite direction to AnnotationObjAdded: the edited object's style
            // becomes the template for its type, so the next new shape of that type looks the
            // same. The change is then announced and saved.
            if (pObj == null)
            {
                return;
            }
            switch (pObj.Type)
            {
                case _oiAnnotationType.oiArrow:
                    CopyAnnProps(pObj, _AnnDefArrow);
                    break;
                case _oiAnnotationType.oiLine:
                    CopyAnnProps(pObj, _AnnDefLine);
                    break;
                case _oiAnnotationType.oiOval:
                    CopyAnnProps(pObj, _AnnDefOval);
                    break;
                case _oiAnnotationType.oiRectangle:
                    CopyAnnProps(pObj, _AnnDefRect);
                    break;
                default:
                    CopyAnnProps(pObj, _AnnDefText);
                    break;
            }

            FireAnnotationPropsChangedEvent(pObj.ObjIndex);

            this.SaveAnnotations();
        }

        /// <summary>
        /// Clears the viewer's list through OIViewCtrl and redraws before saving, so the view and
        /// Annotation.xml both end up empty.
        /// </summary>
        public void DeleteAllAnnotations()
        {
            // Only a visible properties dialog is closed before the list is cleared. The cleared
            // list is saved, as after a change.
            if ((_AnnProps != null) && (_AnnProps.Visibility == Visibility.Visible))
            {
                _AnnProps.Close();
            }

            OIViewCtrl.OIAnnotationObjs.Clear();
            OIViewCtrl.RefreshView();
            SaveAnnotations();
        }

        private void WsView_AnnotationObjChanged(OIAnnotationObj pObj)
        {
            // Every change the viewer reports is written to disk straight away.
            SaveAnnotations();
        }

        //-----------------------------------------------------------
        public void SaveAnnotations(string sFile="")
        {
            // With no argument the current workspace is the target; a different path writes this
            // viewer's annotations into that workspace's folder. Nothing is written if the .sws
            // file or its folder is absent, and the folder is not created.
            string sWsFile = "";
            if (sFile.Length < 1)
            {
                sWsFile = this.WsPath;
            }
            else
            {
                sWsFile = sFile;
            }

            if (System.IO.File.Exists(sWsFile) == false)
            {
                return;
            }

            string sName = Path.GetFileNameWithoutExtension(sWsFile);
            string sDirectory = Path.GetDirectoryName(sWsFile) + "\\" + sName;
            if (Directory.Exists(sDirectory) == false)
            {
                return;
            }

            string sAnnotationFile = sDirectory + "\\Annotation.xml";

            WsView.OIAnnotationObjs.SaveAnnotations(sAnnotationFile);
            
        }

        public void LoadSwsAnnotations(string SwsFile)
        {
            // Reads Annotation.xml from the sidecar folder into the viewer's list; an absent .sws
            // or folder leaves the list untouched.
            if (System.IO.File.Exists(SwsFile) == false)
            {
                return;
            }

            string sName = Path.GetFileNameWithoutExtension(SwsFile);
            string sDirectory = Path.GetDirectoryName(SwsFile) + "\\" + sName;
            if (Directory.Exists(sDirectory) == false)
            {
                return;
            }

            string sAnnotationFile = sDirectory + "\\Annotation.xml";

            WsView.OIAnnotationObjs.LoadAnnotations(sAnnotationFile);

        }

        //-----------------------------------------------------------
        public void CopyAnnProps(OIAnnotationObj Src, OIAnnotationObj Dest)
        {
            // Copies only the eight style properties, not position or geometry. A null source or
            // target does nothing.
            if (Src == null)
            {
                return;
            }
            if (Dest == null)
            {
                return;
            }
            Dest.Linewidth = Src.Linewidth;
            Dest.LineColor = Src.LineColor;
            Dest.FontFamily = Src.FontFamily;
            Dest.FontSize = Src.FontSize;
            Dest.BackgroundColor = Src.BackgroundColor;
            Dest.Color = Src.Color;
            Dest.FontStyle = Src.FontStyle;
            Dest.TextLocation = Src.TextLocation;
        }
        //-----------------------------------------------------------
        public void ShowAnnotationProps(OIAnnotationObj pObj)
        {
            // Reuses the open dialog when there is one. Its Closed handler sets the field back to
            // null so a later call creates a new dialog.
            if (_AnnProps == null)
            {
                _AnnProps = new Annotations.AnnotationPropsDlg(this);
                if (OwnerWindow != null)
                {
                    _AnnProps.Owner = OwnerWindow;
                }
                _AnnProps.Closed += new EventHandler(_AnnProps_Closed);
            }
            _AnnProps.SetAnnObject(pObj);
            _AnnProps.Show();
        }
        //-----------------------------------------------------------
        private void _AnnProps_Closed(object sender, EventArgs e)
        {
            _AnnProps = null;
        }
        //-----------------------------------------------------------
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Closing both windows runs their Closed handlers, which set the fields back to null.
            if (_AnnList != null)
                _AnnList.Close();
            if (_AnnProps != null)
                _AnnProps.Close();
        }

        #endregion

        /// <summary>
        /// tipx and tipy position the scroll indicator, and the line runs from the end point to the
        /// tip, because dlen is 0. AutoScrolling records whether the overlay is showing: the first
        /// active event shows it, later active events only move it, and any inactive event hides it
        /// and clears the flag.
        /// </summary>
        private void WsView_AutoScrollChanged(bool vbActive, int tipx, int tipy, int endx, int endy)
        {
            // tip = start position
            if (AutoScrolling == false)
            {
                if (vbActive == true)
                {
                    this.AutoScrolling = true;
                    canvasOverlay.Visibility = Visibility.Visible;

                    this.autoscroll.Margin = new Thickness(tipx - autoscroll.ActualWidth / 2, tipy - autoscroll.ActualHeight / 2, 0, 0);

                    double dlen = 0;

                    double xtip = endx;
                    double xpre;

                    if (tipx < endx)
                    {
                        xpre = tipx + dlen;
                    }
                    else
                    {
                        xpre = tipx - dlen;
                    }


                    double ytip = endy;
                    double ypre;

                    if (tipy < endy)
                    {
                        ypre = tipy + dlen;
                    }
                    else
                    {
                        ypre = tipy - dlen;
                    }

                    this.lineJoy.X1 = xtip;
                    this.lineJoy.X2 = xpre;
                    this.lineJoy.Y1 = ytip;
                    this.lineJoy.Y2 = ypre;

                    // Centred on the end point. Width is used because the overlay may not have
                    // been laid out yet, which leaves ActualWidth at 0.
                    this.elliBase.Margin = new Thickness(endx - elliBase.Width/2, endy - elliBase.Height/2, 0, 0);
                }
                else
                {
                    canvasOverlay.Visibility = Visibility.Hidden;
                    this.AutoScrolling = false;
                }
            }
            else
            {
                if (vbActive == true)
                {
                    // automatically update position
                    this.autoscroll.Margin = new Thickness(tipx - autoscroll.ActualWidth / 2, tipy - autoscroll.ActualHeight / 2, 0, 0);

                    double dlen = 0;
                    double xtip = endx;
                    double xpre;

                    if (tipx < endx)
                    {
                        xpre = tipx + dlen;
                    }
                    else
                    {
                        xpre = tipx - dlen;
                    }


                    double ytip = endy;
                    double ypre;

                    if (tipy < endy)
                    {
                        ypre = tipy + dlen;
                    }
                    else
                    {
                        ypre = tipy - dlen;
                    }

                    this.lineJoy.X1 = xtip;
                    this.lineJoy.X2 = xpre;
                    this.lineJoy.Y1 = ytip;
                    this.lineJoy.Y2 = ypre;

                    // While scrolling continues, the base circle stays centred on the end point.
                    this.elliBase.Margin = new Thickness(endx - elliBase.ActualWidth/2, endy-elliBase.ActualHeight/2, 0, 0);
                }
                else
                {
                    canvasOverlay.Visibility = Visibility.Hidden;
                    this.AutoScrolling = false;
                }
            }

        }
        /// <summary>
        /// Adjusts the marker
        /// </summary>
        public void AutoAdjustMarkerSize()
        {
            // Sizes the scale bar to a rounded distance near what a fifth of the control width
            // covers. For example, a 2000 µm span over 1000 pixels gives a 200-pixel fifth
            // covering 400 µm. That is kept at 400, so the bar is 200 pixels wide and reads
            // "400µm".
            double top;
            double left;
            double bottom;
            double right;

            WsView.GetViewLimitsInMicrons(out left, out top, out right, out bottom);

            double cw = this.ActualWidth;
            double ch = this.ActualHeight;
            double xspan = Math.Abs(right - left);
            double mx = this.ActualWidth / 5.0;

            // The marker is collapsed when the control has no size, the view has no horizontal
            // span, or a fifth of the width is under 10 pixels; otherwise both MarkerVisible and
            // ControlsVisible must be true.
            if ((cw == 0) || (ch == 0) || (xspan == 0) || (mx < 10))
            {
                stackMarker.Visibility = Visibility.Collapsed;
            }
            else
            {
                stackMarker.Visibility = ((MarkerVisible == true)&&(ControlsVisible==true)) ? Visibility.Visible : Visibility.Collapsed;
            }

            double mic_per_pixel = Math.Abs(right - left) * mx / cw;

            double wm = mx; // in pixels

            double dValMicrons = mic_per_pixel;

            

                // find actual displayval in microns

                if ((dValMicrons >= 0) && (dValMicrons <= 10))
                {
                    // Rounding steps by size: up to 10 µm to whole microns, up to 100 to tens, up
                    // to 10000 to hundreds, and beyond that to thousands. Math.Round sends exact
                    // halves to the even value. For example, 3456 becomes 3500.
                    dValMicrons = Math.Round(dValMicrons);
                }
                else if ((dValMicrons > 10) && (dValMicrons <= 100))
                {
                    dValMicrons = Math.Round(dValMicrons / 10.0) * 10.0;
                }
                else if ((dValMicrons > 100) && (dValMicrons <= 10000))
                {
                    dValMicrons = Math.Round(dValMicrons / 100.0) * 100.0;
                }
                else if (dValMicrons > 10000)
                {
                    dValMicrons = Math.Round(dValMicrons / 1000.0) * 1000.0;
                }

                wm = dValMicrons * cw / xspan;

            // The bar is redrawn to the rounded distance, so its width in pixels differs slightly
            // from mx.
            borderMarker.Width = (dValMicrons) * cw / xspan;

            // Label units: above 10000 µm, whole millimetres; above 1000, millimetres to one
            // decimal (3500 shows "3.5mm"); above 100, whole microns; otherwise microns to one
            // decimal.
            if (dValMicrons > 10000)
            {
                labelMarker.Content = (dValMicrons / 1000).ToString("F0", System.Globalization.CultureInfo.CurrentCulture) + "mm";
            }
            else if (dValMicrons > 1000)
            {
                labelMarker.Content = (dValMicrons / 1000).ToString("F1", System.Globalization.CultureInfo.CurrentCulture) + "mm";
            }
            else if (dValMicrons > 100)
            {
                labelMarker.Content = (dValMicrons ).ToString("F0", System.Globalization.CultureInfo.CurrentCulture) + "µm";
            }
            else
            {
                labelMarker.Content = (dValMicrons).ToString("F1", System.Globalization.CultureInfo.CurrentCulture) + "µm";
            }

            UpdateMarkerPosition();
        }

        private void mnuProperties_Click(object sender, RoutedEventArgs e)
        {
            // Only acts when an object has been selected since the control was created.
            if (_AnnCurrent != null)
            {
                ShowAnnotationProps(_AnnCurrent);
            }
        }

        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            // temporarily turn off editing
            bool bEnabled = WsView.EnableAnnotationEditing;
            // Editing is turned off during the removal and then set back to its earlier state. The
            // view is then refreshed and the file saved.
            WsView.EnableAnnotationEditing = false;
            WsView.OIAnnotationObjs.RemoveOIAnnotationObj(_AnnCurrent);
            WsView.EnableAnnotationEditing = bEnabled;
            WsView.RefreshView();
            SaveAnnotations();
        }

        private void sliZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Every slider change, whether from dragging, a pinch or UpdateDisplayInfo, sets the
            // viewer's zoom factor directly.
            WsView.Zoom = sliZoom.Value;
        }
    }
}
