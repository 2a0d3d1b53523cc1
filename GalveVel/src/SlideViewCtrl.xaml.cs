using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using NorveZo;
using System.Globalization;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Runtime.InteropServices;
using Path = System.IO.Path;

namespace GalveVel
{
    /// <summary>
    /// Interaction logic for SlideViewCtrl.xaml
    /// </summary>
    public partial class SlideViewCtrl : UserControl
    {
        public static readonly RoutedEvent LabelMouseEnterEvent = EventManager.RegisterRoutedEvent("LabelMouseEnter", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(SlideViewCtrl));

        public static readonly RoutedEvent LabelMouseLeaveEvent = EventManager.RegisterRoutedEvent("LabelMouseLeave", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(SlideViewCtrl));

        public static readonly RoutedEvent LabelMouseLeftButtonDownEvent = EventManager.RegisterRoutedEvent("LabelMouseLeftButtonDown", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(SlideViewCtrl));

        public bool GotContent { get; set; }
        public bool ContentSet { get; set; }
        public enum ClickModes { ChangeView, RelocateStage};   // Modes to change on mouse click
        public ClickModes ClickMode { get; set; }
        private bool _bAllowNavigation;
        public string WorkspaceFilePath { get; set; }
        public string m_sSlideFile;
        public string m_sLabelFile;

        public string WsSource
        {
            set
            {
                WorkspaceFilePath = value;
                LoadWorkspace(WorkspaceFilePath);
            }
            get { return WorkspaceFilePath; }
        }

        public bool AllowNavigation
        {
            set
            {
                _bAllowNavigation = value;
                // Hiding the marker goes with disabling click navigation. UpdateDisplayOverlay
                // enforces the same rule again.
                locmarker.Visibility = (value == true ) ? Visibility.Visible : Visibility.Collapsed;
            }
            get { return _bAllowNavigation; }
        }

        private bool m_bPanActive; // Only pan if the right button was pressed inside
        private Point m_pointLast; // The position of the pointer on the last update
        private double m_dZoom = 1.0;
        private double m_dPanX = 1.0;
        private double m_dPanY = 1.0;
        private bool m_bPanning = true;            // Set to true to enable zooming and panning
        private Rect m_viewbox;
        public bool IsViewRectVisible { get; set; }
        public bool LabelOnLeft { get; set; }
        public double ViewRotation { get; set; }
     
        public Window ParentWindow;  // Reference element for mouse positions while panning
        public NorveZo.ViewerCntrl WsView;

        [DllImport("OIWorkspaceReader.dll", CharSet = CharSet.Ansi, EntryPoint = "SWS_OpenWorkspaceFile")]
        public static extern int SWS_OpenWorkspaceFile( string text);

        [DllImport("OIWorkspaceReader.dll", EntryPoint = "SWS_CloseWorkspaceFile")]
        public static extern int SWS_CloseWorkspaceFile();

        [DllImport("OIWorkspaceReader.dll", EntryPoint = "SWS_GetTileCount")]
        public static extern int SWS_GetTileCount(out long lTiles);

        [DllImport("OIWorkspaceReader.dll", EntryPoint = "SWS_GetTileXYZ")]
        public static extern int SWS_GetTileXYZ(long lTile, out double X, out double Y, out double Z);


        private DispatcherTimer m_timer;
        private DispatcherTimer m_timerFinishLoad;
        public double m_LabelRotationAngle;

        public double _Xmin;
        public double _Ymin;
        public double _Xmax;
        public double _Ymax;
        public bool _bCalOk;
        private Size m_sizeBitmap;

        private ObservableCollection<Rectangle> ScanAreas;


        public Image m_imageSlide;
        public SlideMarkerCtrl locmarker;
        private CScanInfo m_scanInfo;

        public SlideViewCtrl()
        {
            InitializeComponent();

            stackRotate.Opacity = 0;

            m_timer = new DispatcherTimer();
            m_timer.Tick += new EventHandler(Timer_Tick);
            m_timer.Interval = new TimeSpan(0,0,0,0,200);

            m_timerFinishLoad = new DispatcherTimer();
            m_timerFinishLoad.Tick += new EventHandler(m_timerFinishLoad_Tick);
            m_timerFinishLoad.Interval = new TimeSpan(0,0,0,0,100);

            ContentSet = false;
            ClickMode = ClickModes.ChangeView;

            m_imageSlide = new Image();
            m_imageSlide.MouseLeftButtonDown += m_imageSlide_MouseLeftButtonDown;
            m_imageSlide.Visibility = Visibility.Hidden;

        
            locmarker = new SlideMarkerCtrl();
            locmarker.HorizontalAlignment = HorizontalAlignment.Left;
            locmarker.VerticalAlignment = VerticalAlignment.Top;
            locmarker.Opacity = 0.8;
            locmarker.Visibility = Visibility.Visible;

            ScanAreas = new ObservableCollection<Rectangle>();
            WorkspaceFilePath = "";

            m_scanInfo = new CScanInfo();
            LabelOnLeft = true;
            AllowNavigation = true;
            IsViewRectVisible = true;
            ViewRotation = 0;
        }
       /// <summary>
       /// The viewer may raise this off the UI thread, so the overlay update is marshalled to the
       /// dispatcher.
       /// </summary>
       private void WsView_BitmapChanged(long hBitmap)
        {
            //... Called after a new bitmap is updated in the View ...
            this.Dispatcher.Invoke(new Action(delegate
            {
                UpdateDisplayOverlay();
            }));
        }


    #region Events

    // Provide CLR accessors for the event
    public event RoutedEventHandler LabelMouseEnter
        {
            add { AddHandler(LabelMouseEnterEvent, value); }
            remove { RemoveHandler(LabelMouseEnterEvent, value); }
        }


        // This method raises the LabelMouseEnter event
        public void FireLabelMouseEnterEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(SlideViewCtrl.LabelMouseEnterEvent);
            RaiseEvent(newEventArgs);
        }


        // Provide CLR accessors for the event
        public event RoutedEventHandler LabelMouseLeave
        {
            add { AddHandler(LabelMouseLeaveEvent, value); }
            remove { RemoveHandler(LabelMouseLeaveEvent, value); }
        }



        // This method raises the LabelMouseLeave event
        public void FireLabelMouseLeaveEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(SlideViewCtrl.LabelMouseLeaveEvent);
            RaiseEvent(newEventArgs);
        }


        // Provide CLR accessors for the event
        public event RoutedEventHandler LabelMouseLeftButtonDown
        {
            add { AddHandler(LabelMouseLeftButtonDownEvent, value); }
            remove { RemoveHandler(LabelMouseLeftButtonDownEvent, value); }
        }



        // This method raises the LabelMouseLeftButtonDown event
        public void FireLabelMouseLeftButtonDownEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(SlideViewCtrl.LabelMouseLeftButtonDownEvent);
            RaiseEvent(newEventArgs);
        }
        #endregion


        /// <summary>
        /// Sets the visible bounds in stage coordinates of the slide image
        /// </summary>
        /// <param name="xmin">minmum x in stage coordinates of the entire slide in microns</param>
        /// <param name="ymin">minmum y in micron of the slide</param>
        /// <param name="xmax">max x in micron of the slide</param>
        /// <param name="ymax">max y in microns of the slide</param>
        public void SetSlideViewBounds(Double xmin,Double ymin,Double xmax,Double ymax)
        {
            _Xmin = xmin;
            _Ymin = ymin;
            _Xmax = xmax;
            _Ymax = ymax;

            _bCalOk = true;


        }

        public void EnableLocationTimer(bool bEnabled)
        {
            m_timer.IsEnabled = bEnabled;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
        }



        /// <summary>
        /// Clears the slide and label images
        /// </summary>
        public void ClearImages()
        {
            m_imageLabel.Source = null;
            m_imageSlide.Source = null;
        }


        /// <summary>
        /// Arranges the slide and label pictures to be displayed side by side
        /// </summary>
        /// <param name="bLabelOnLeft"></param>
        public void Arrange(bool bLabelOnLeft)
        {
            int imagecount = 0;  // number of pictures being displayed

            // Arrange only needs to know whether a label path is set, so the path length is
            // enough. An empty or null path collapses the label column to zero width.
            if (m_sLabelFile != null)
            {
                if (m_sLabelFile.Length < 1)
                    imagecount = 0;
                else
                    imagecount = m_sLabelFile.Length;
            }
            
            // Label and slide columns swap sides, and in both layouts the slide gets twice the
            // label's width.
            if (bLabelOnLeft)
            {
                if (imagecount == 0)
                    gridMain.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Star);
                else
                    gridMain.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                gridMain.ColumnDefinitions[1].Width = new GridLength(2, GridUnitType.Star);
                Grid.SetColumn(gridLabel, 0);
                Grid.SetColumn(gridSlide, 1);

            }
            else
            {
                gridMain.ColumnDefinitions[0].Width = new GridLength(2, GridUnitType.Star);
                if (imagecount == 0)
                    gridMain.ColumnDefinitions[1].Width = new GridLength(0,  GridUnitType.Star);
                else
                    gridMain.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                Grid.SetColumn(gridLabel, 1);
                Grid.SetColumn(gridSlide, 0);
   
            }

        }


        private void ApplyZoomAndPan()
        {
            // The pan values are used as the scale centre, not as a translation. At zoom 1.0 the
            // brush is unchanged whatever the pan.
            var zoomTransform = new ScaleTransform(m_dZoom, m_dZoom, m_dPanX, m_dPanY);
            imgbrush.Transform = zoomTransform;

            return;
        }



        private void m_imageSlide_MouseLeftButtonDown(Object sender, MouseButtonEventArgs  e)
        {
            if (!_bCalOk)
                return;

            if (gridSlide.ActualWidth <= 0)
                return;
            if (gridSlide.ActualHeight <= 0)
                return;

            Point p = e.GetPosition(gridSlide);

            double dXstage;
            double dYstage;

            bool bValidCoordinates = ImageToStageX(p.X, out dXstage);
            if (!bValidCoordinates)
            {
                // Provide Calibration warning
                return;
            }

            bValidCoordinates = ImageToStageY(p.Y, out dYstage);
        }

        private void gridSlide_MouseMove(object sender, MouseEventArgs e)
        {
            // A left-drag keeps moving the view while the button is held. It needs calibration and
            // a laid-out grid, or the stage mapping divides by zero-sized values.
            if (e.LeftButton == MouseButtonState.Pressed && AllowNavigation && _bCalOk
                && gridSlide.ActualWidth > 0 && gridSlide.ActualHeight > 0)
            {
                double dXstage;
                double dYstage;

                Point p = e.GetPosition(gridSlide);
                Point ImageP = new Point(p.X, p.Y);
                // Pointer positions are relative to the grid and must lose the letterbox offset
                // before the stage mapping, which expects bitmap pixels. Without a laid-out
                // bitmap there is nothing to map to.
                if (!ConvertScreenToImagePos(p.X, p.Y, ref ImageP))
                    return;

                bool bValidCoordinates = ImageToStageX(ImageP.X, out dXstage);
                if (!bValidCoordinates)
                {
                    // Provide Calibration warning
                    return;
                }

                bValidCoordinates = ImageToStageY(ImageP.Y, out dYstage);
                if (!bValidCoordinates)
                {
                    // Provide Calibration warning
                    return;
                }

                // Only the centre changes. Passing the viewer's current calibration keeps its zoom
                // level.
                WsView.SetViewParams(dXstage, dYstage, WsView.ViewCalibrationX, WsView.ViewCalibrationY);
                e.Handled = true;
            }

            if (e.RightButton == MouseButtonState.Pressed && m_bPanning && m_bPanActive)
            {

                // Positions are taken relative to ParentWindow so the delta stays steady while the
                // brush transform moves content under the grid. ParentWindow must be set before
                // right-drag panning.
                Point PtCurrent = e.GetPosition(ParentWindow);  // note this is to the main window

                var deltapt = (PtCurrent - m_pointLast);
                // An identity matrix leaves the delta unchanged, so the pan moves one pixel per
                // pixel of mouse travel. X is subtracted and Y is added, so the two axes follow
                // the drag in opposite senses.
                var deltaPix = (new Matrix()).Transform(deltapt);
              
                // Store the point before applying the delta so the next move measures only new
                // travel.
                m_pointLast = PtCurrent;

                m_dPanX -= deltaPix.X;
                m_dPanY += deltaPix.Y;
           
                ApplyZoomAndPan();
            }
        }

        private void gridSlide_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!AllowNavigation)
                return;

            // A double-click is ignored so that its second press does not send the view a second
            // time.
            if (e.ClickCount > 1 )
                return;

            //... Move the view to the clicked on position, using loaded workspace data   ...

            if (_bCalOk)
            {
                if (gridSlide.ActualWidth <= 0)
                    return;
                if (gridSlide.ActualHeight <= 0)
                    return;

                 double dXstage;
                double dYstage;

                Point p = e.GetPosition(gridSlide);
                Point ImageP = new Point(p.X, p.Y);
                if (!ConvertScreenToImagePos(p.X, p.Y, ref ImageP))
                    return;

                bool bValidCoordinates = ImageToStageX(ImageP.X, out dXstage);
                if (!bValidCoordinates)
                {
                    // Provide Calibration warning
                    return;
                }

                bValidCoordinates = ImageToStageY(ImageP.Y, out dYstage);
                if (!bValidCoordinates)
                {
                    // Provide Calibration warning
                    return;
                }

                // Handled stops the click from bubbling to parents once the view has moved.
                WsView.SetViewParams(dXstage, dYstage, WsView.ViewCalibrationX, WsView.ViewCalibrationY);
                e.Handled = true;

     
            }
 
        }



        public void SetViewRotation(Double Angle)
        {
            ViewRotation = Angle;
            // The marker turns opposite to the view so that it matches the rotated view area.
            locmarker.rotation.Angle = -Angle;
          
        }


        /// <summary>
        /// Displays Scan Areas ( rects ) in the Slide Viewer based on info in a supplied Workspace file
        /// </summary>
        /// <param name="SwsFile">A SWS file containing elements of Scan Area info</param>
        public void ShowScanAreas(string SwsFile)
        {
            this.UpdateLayout();   // make sure the display is updated before checking size

            if (WsView == null)
                return;

            if (!File.Exists(SwsFile))
                return;

            SolidColorBrush ScanAreaBrush = new SolidColorBrush();
            ScanAreaBrush.Color = Color.FromArgb(0xCF, 0x00, 0xC8, 0x00);  // semi-transparent green

            double Xmin;
            double Ymin;
            double Xmax;
            double Ymax;

            double Xleft;
            double Ytop;
            double Xright;
            double Ybottom;

            // Rebuild from scratch. Clearing the grid also removes the marker, which is re-added
            // after the areas so that it is drawn on top of them.
            ScanAreas.Clear();
            gridSlide.Children.Clear();

            // The viewer switches to workspace data just for the pattern queries and is switched
            // back at the end. An early return from the loop skips that reset.
            WsView.UseWorkspaceInfo = true;
            WsView.LoadWorkspaceInfo(SwsFile);
            // Refresh the calibration from this workspace's scan info before the pattern limits
            // are mapped to pixels.
            UpdateScanInfo(SwsFile);

            long numScanAreas = WsView.NumberOfScanPatterns;

            for ( int i = 0 ; i < numScanAreas; i++)
            {
                try
                {
                    // Pattern indices passed to the viewer are 1-based, while i is 0-based.
                    WsView.GetPatternLimitsInMicrons(i + 1, out Xmin, out Ymin, out Xmax, out Ymax);

                    StageToImageX(Xmin, out Xleft);
                    StageToImageX(Xmax, out Xright);

                    StageToImageY(Ymin, out Ytop);
                    StageToImageY(Ymax, out Ybottom);

                    Point pLeft = new Point(Xleft, Ytop);                                  // left corner scaled to image
                    ConvertImageToScreen(Xleft, Ytop, ref pLeft);

                   Point pRight = new Point(Xright, Ybottom);                                  // right corner scaled to image
                    ConvertImageToScreen(Xright, Ybottom, ref pRight);

                    // Width is always a positive number
                    double width = pRight.X - pLeft.X;
                    double height = pRight.Y - pLeft.Y;

                    // Rectangles are clipped to the control's size and floored at zero, so
                    // inverted corners give an invisible rectangle rather than a layout exception.
                    if (width > this.ActualWidth)
                        width = this.ActualWidth;
                    if (height > this.ActualHeight)
                        height = this.ActualHeight;

                    if (width < 0)
                        width = 0;
                    if (height < 0)
                        height = 0;

                    Rectangle rectArea = new Rectangle();
                    rectArea.VerticalAlignment = VerticalAlignment.Top;
                    rectArea.HorizontalAlignment = HorizontalAlignment.Left;
        
                    rectArea.Stroke = ScanAreaBrush;
                    rectArea.StrokeThickness = 1;
                    rectArea.Width = width;
                    rectArea.Height = height;

                    // A NaN size ends the whole method, not just this area, so the Z label and the
                    // marker are not updated.
                    if (double.IsNaN(rectArea.Width))
                        return;
                    if (double.IsNaN(rectArea.Height))
                        return;


                    double midX = (pLeft.X + pRight.X-width ) / 2;
                    double midY = (pLeft.Y + pRight.Y - height) / 2;

                    try
                     {
                        rectArea.Margin = new Thickness(midX, midY, 0, 0);
                    }
                    catch
                    {

                    }

                    ScanAreas.Add(rectArea);
                    // The new rectangle is shown, not ScanAreas[i]: after an iteration fails and is
                    // swallowed, the list is shorter than i.
                    rectArea.Visibility = Visibility.Visible;
                    gridSlide.Children.Add(rectArea);
                }

                catch (Exception)
                {

                }
            }

            // The Z label is shown only for workspaces with more than one focal plane.
            if (WsView.NumberOfFocalPlanes > 1)
                labelZ.Visibility = Visibility.Visible;    // show the Z Pane tracker if more than 1 plane
            else
                labelZ.Visibility = Visibility.Hidden;

            gridSlide.Children.Add(locmarker);

            UpdateDisplayOverlay();
            WsView.UseWorkspaceInfo = false;
        }

        /// <summary>
        /// To be called whenever a new workspace is loaded
        /// Loads thumnail,slide, and label pictures from the workspace
        /// </summary>
        /// <param name="SwsFile"></param>
        /// <returns></returns>
        public bool LoadWorkspace(string SwsFile)
        {
          if (!File.Exists(SwsFile ))
                return false;

            string name = Path.GetFileNameWithoutExtension(SwsFile);
            // Workspace assets live in a folder beside the .sws file with the same base name. For
            // example, C:\scans\a.sws uses C:\scans\a\.
            string Dir = Path.GetDirectoryName(SwsFile) + "\\" + name;

            if (!Directory.Exists(Dir))
                return false;

            string ThumbnailFile = Dir + "\\preview.bmp";
            string SlidePicFile = Dir + "\\Prescan.bmp";
            string LabelPicFile = Dir + "\\Label.bmp";

            // Images load before the scan info, and Arrange then uses LabelOnLeft as read from
            // that info.
            bool bSuccess =  LoadSlideImages(SlidePicFile, LabelPicFile , ThumbnailFile);

            if (bSuccess)
            {
                UpdateScanInfo(SwsFile);
                Arrange(LabelOnLeft);
                // The overlay and label rotation need laid-out sizes, so they are deferred by one
                // 100 ms tick and run after layout.
                m_timerFinishLoad.Start();  // wait for the view to get setup
            }

            return bSuccess;
        }


        private void m_timerFinishLoad_Tick(object sender, EventArgs e)
        {
            // One-shot: stopping first keeps the tick from repeating every 100 ms.
            m_timerFinishLoad.Stop();  // kill it

            m_timerFinishLoad.IsEnabled = false;

            UpdateDisplayOverlay();   // Makes sure the stage rect aligns with overview picture
            // Reapplies the saved angle. SetLabelRotation does nothing when the angle already
            // matches the field, so a saved 0 is never re-applied.
            SetLabelRotation(GetLabelRotation());  // update the rotation of the label image
        }

        /// <summary>
        /// Loads background stage image from the given filename, resizes it to allow display on a form
        /// Note the background stage image represents the entire stage area
        /// </summary>
        /// <param name="sPreviewFile">Full path and file of the stage image to load</param>
        /// <param name="sLabelFile">Full path and file of the label image to load</param>
        /// <param name="sThumbnail">Full path and FileName of the stage image to load</param>
        /// <returns>true if successful</returns>
        public bool LoadSlideImages(String sPreviewFile,String sLabelFile,String sThumbnail )
        {
            GotContent = false;

            bool bGotImage = false;
            bool bGotLabel = false;

            // Nothing is loaded until the host has set ContentSet. The constructor leaves it
            // false.
            if (!ContentSet)
                return false;

            // Main overview image
            try
            {
                // Prescan is preferred and the preview thumbnail is the fallback. m_sizeBitmap
                // takes the chosen image's pixel size, which all coordinate conversions divide by.
                if ((File.Exists(sPreviewFile)) || (File.Exists(sThumbnail)))
                {
                    if (File.Exists(sPreviewFile))
                        m_sSlideFile = sPreviewFile;
                    else
                        m_sSlideFile = sThumbnail;

                    // Copying the file into memory and decoding with OnLoad means the bitmap does
                    // not keep the file open, so the workspace folder can be changed or deleted
                    // while the control shows the image.
                    FileStream ImageStreamSource = File.OpenRead(m_sSlideFile);
                    MemoryStream bufMemoryStream = new MemoryStream();
                    ImageStreamSource.CopyTo(bufMemoryStream);
                    bufMemoryStream.Seek(0, SeekOrigin.Begin);
                    ImageStreamSource.Close();

                    BitmapImage bmpNew = new BitmapImage();
                    bmpNew.BeginInit();
                    bmpNew.StreamSource = bufMemoryStream;
                    bmpNew.CacheOption = (BitmapCacheOption.OnLoad);
                    bmpNew.EndInit();

                    m_imageSlide.Source = bmpNew;
                    m_imageSlide.Margin = new Thickness(4);
                    m_imageSlide.VerticalAlignment = VerticalAlignment.Center;

                    gridSlide.Visibility = Visibility.Visible;
                    GotContent = true;

                    bGotImage = true;

                    BitmapSource bitmap = (BitmapSource)m_imageSlide.Source;
                    m_sizeBitmap.Width = bitmap.PixelWidth;
                    m_sizeBitmap.Height = bitmap.PixelHeight;

                    // The visible overview is the grid's background brush. m_imageSlide stays
                    // hidden and only holds the source.
                    imgbrush.ImageSource = m_imageSlide.Source;

                    locmarker.Visibility = Visibility.Visible;
                }
                else
                {
                    m_imageSlide.Source = null;
                    m_sSlideFile = "";
                }
            }
            catch (Exception e)
            {
                // A file that does not decode leaves no overview, so the previous scan's image
                // and size are not mapped with this scan's calibration.
                m_imageSlide.Source = null;
                imgbrush.ImageSource = null;
                m_sizeBitmap = new Size();
                m_sSlideFile = "";
            }



            // Label image
            try
            {
                if (File.Exists(sLabelFile))
                {
                    m_sLabelFile = sLabelFile;

                    FileStream ImageStreamSource = File.OpenRead(sLabelFile);
                    MemoryStream bufMemoryStream = new MemoryStream();
                    ImageStreamSource.CopyTo(bufMemoryStream);
                    bufMemoryStream.Seek(0, SeekOrigin.Begin);
                    ImageStreamSource.Close();

                    BitmapImage bmpNew = new BitmapImage();
                    bmpNew.BeginInit();
                    bmpNew.StreamSource = bufMemoryStream;
                    bmpNew.CacheOption = (BitmapCacheOption.OnLoad);
                    bmpNew.EndInit();

                    m_imageLabel.Source = bmpNew;
                    m_imageLabel.Margin = new Thickness(4);
                    m_imageLabel.VerticalAlignment = VerticalAlignment.Center;

                    // Height comes from the hidden slide image, which is never assigned a Height,
                    // so it stays Auto.
                    m_imageLabel.Height = m_imageSlide.Height;

                    // A newly loaded label starts unrotated. The saved angle is applied later by
                    // the finish-load timer.
                    m_LabelRotationAngle = 0;
                    m_imageLabel.RenderTransform = new RotateTransform(m_LabelRotationAngle);

                    gridSlide.Visibility = Visibility.Visible;
                    GotContent = true;
                    bGotLabel = true;

                }
                else
                {
                    m_imageLabel.Source = null;
                    m_sLabelFile = "";
                }

            }
            catch (Exception e)
            {

            }

            // Success means either picture loaded. False only when both are missing or failed.
            if (!bGotImage)
                return bGotLabel;
            return true;  // we have at least the overall picture

        }

       /// <summary>
        /// Should we rotate the image CCW ?
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void btnRotateCCW_Click(object sender, RoutedEventArgs e)
        {
            // Steps are 90 degrees. Reaching a full turn in either direction resets to 0, so the
            // angle stays within -270 to 270.
            m_LabelRotationAngle -= 90.0;

            if (m_LabelRotationAngle == 360)
                m_LabelRotationAngle = 0;
            if (m_LabelRotationAngle == -360)
                m_LabelRotationAngle = 0;

            ApplyLabelRotation();

        }

        /// <summary>
        /// Should the image be rotated clockwise ?
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void btnRotateCW_Click(object sender, RoutedEventArgs e)
        {
            m_LabelRotationAngle += 90.0;
            if (m_LabelRotationAngle == 360)
                m_LabelRotationAngle = 0;
            if (m_LabelRotationAngle == -360)
                m_LabelRotationAngle = 0;

            ApplyLabelRotation();
        }



        /// <summary>
        /// Call to apply any rotation to the label picture
        /// </summary>
        public void ApplyLabelRotation()
        {
            // Rotation waits for layout, because the pivot is the image's centre in laid-out size.
            // Before layout the angle is neither applied nor saved.
            if (m_imageLabel.ActualWidth > 0 && m_imageLabel.ActualHeight > 0)
            {
                m_imageLabel.RenderTransform = new RotateTransform(m_LabelRotationAngle, m_imageLabel.ActualWidth / 2.0, m_imageLabel.ActualHeight / 2.0);
                
                // Each applied rotation is persisted to ScanInfo.xml right away.
                SetLabelRotationSetting(m_LabelRotationAngle);
            }
        }

        /// <summary>
        /// Sets the angle to rotate the displayed label
        /// </summary>
        /// <param name="dAngleDegrees"></param>
        public void SetLabelRotation(double dAngleDegrees)
        {
            // Exact comparison of doubles: the same angle is not re-applied or re-saved.
            if(m_LabelRotationAngle != dAngleDegrees)
            {
                m_LabelRotationAngle = dAngleDegrees;
                ApplyLabelRotation();
            }
        }

        /// <summary>
        /// To be called when the mouse is over the rotation tool
        /// Tool changes opacity to indicate mouse is over.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StackPanel_MouseEnter(object sender, MouseEventArgs e)
        {

            // The fade-in starts only if the panel is still mostly transparent, so moving the
            // pointer over it again does not restart it from 0.
            if (stackRotate.Opacity < 0.7)
            {
                DoubleAnimation anim1 = new DoubleAnimation();
                anim1.From = 0.0;
                anim1.To = 0.9;
                anim1.Duration = new Duration(TimeSpan.Parse("0:0:0.2"));

                stackRotate.BeginAnimation(StackPanel.OpacityProperty, anim1);

            }
        }

        private void StackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            DoubleAnimation anim1 = new DoubleAnimation();
            anim1.To = 0.0;
            anim1.Duration = new Duration(TimeSpan.Parse("0:0:0.5"));

            stackRotate.BeginAnimation(StackPanel.OpacityProperty, anim1);
        }

        /// <summary>
        /// Positions the location marker over the slide picture to show the current view area
        /// </summary>
        public void UpdateDisplayOverlay()
        {
            // Search the children elements to find one from a slide marker control
            double Xmin;
            double Ymin;
            double Xmax;
            double Ymax;

            // if this doesnt contain a marker, add it


            Boolean bfoundMarker = false;

            int i, j;

            // Search through our child controls to find the marker
            for (j = VisualTreeHelper.GetChildrenCount(gridSlide), i = 0; i < j; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(gridSlide, i);
                SlideMarkerCtrl smc = child as SlideMarkerCtrl;
                if (smc != null)
                {
                    bfoundMarker = true;
                }
            }

            if (!bfoundMarker)
                gridSlide.Children.Add(locmarker);



            if (!_bCalOk)
                return;

            if (!AllowNavigation)
            {
                locmarker.Visibility = Visibility.Hidden;
                return;
            }
            else
            {
                locmarker.Visibility = Visibility.Visible;
            }

            if (WsView == null)
                return;

            WsView.GetViewLimitsInMicrons(out Xmin, out Ymin, out Xmax, out Ymax);

            // A degenerate view rectangle would give a zero marker size and NaN aspect ratios.
            if (Xmin == Xmax || Ymin == Ymax)
                return;

 
            double Xleft;
            double Xright;
            double Ytop;
            double Ybottom;

            bool bValidCoordinates = StageToImageX(Xmin, out Xleft);
            if (!bValidCoordinates)
            {
                return;  // test coordinate conversion
            }
            bValidCoordinates = StageToImageY(Ymin, out Ytop);
            if (!bValidCoordinates)
            {
                return;  // test coordinate conversion
            }

            Point pLeft = new Point(Xleft, Ytop);                                  // left corner scaled to image

            ConvertImageToScreen(Xleft, Ytop, ref pLeft);

            //Convert to Image Coordinates

            bValidCoordinates = StageToImageX(Xmax, out Xright);
            if (!bValidCoordinates)
            {
                return;  // test coordinate conversion
            }
            bValidCoordinates = StageToImageY(Ymax, out Ybottom);
            if (!bValidCoordinates)
            {
                return;  // test coordinate conversion
            }

            Point pRight = new Point(Xright, Ybottom);                                  // right corner scaled to image

            ConvertImageToScreen( Xright, Ybottom, ref pRight);

            // Width is always a positive number
            double width = pRight.X - pLeft.X;
            // Corners come from the view's min and max stage limits. If a stage axis runs opposite
            // to the image axis, the difference is negative, which then fails the minimum-size
            // check below.
            double height = pRight.Y - pLeft.Y;

            // The marker cannot be drawn smaller than two of its corner lengths. Below that it
            // keeps a visible size and drops its corner decorations.
            double dMinMarkerSize=2*locmarker._dLength;  // Minimum marker size

            Boolean bMarkerVisible=true;

            if (width < dMinMarkerSize || height < dMinMarkerSize )   // if smaller than the minimum marker size, hide the corners
            {
                bMarkerVisible = false;
            }
            else
            {
                bMarkerVisible = true;
            }

            locmarker.ShowCorners(bMarkerVisible);

            if (width < dMinMarkerSize)
            {
                width = dMinMarkerSize;
                // Growing one side keeps the stage aspect. Example: with a view 2000 by 1000
                // microns wide and dMinMarkerSize 20, width 20 gives height 10, and the next check then
                // raises height to 20 and width to 40.
                height = width * ((Ymax - Ymin) / (Xmax - Xmin));
            }

            if (height < dMinMarkerSize)
            {
                height = dMinMarkerSize;
                width = height * ((Xmax - Xmin) / (Ymax - Ymin));
            }

            // Restrict to screen box
            if (width > this.ActualWidth)
                width = this.ActualWidth;
            if (height > this.ActualHeight)
                height = this.ActualHeight;


            locmarker.Width = width;
            locmarker.Height = height;

            // Bail out before positioning if a size came out NaN, for example from a zero stage
            // span in the aspect formulas.
            if (double.IsNaN(locmarker.Width))
                return;
            if (double.IsNaN(locmarker.Height))
                return;

          

            // Left and top of a box of the final width centred on the midpoint of the two corners.
            // This keeps the marker centred even after it has been enlarged or clipped.
            double midX = (pLeft.X + pRight.X - width)/ 2;
            double midY = (pLeft.Y + pRight.Y - height)/ 2;

            try
            {
                locmarker.Margin = new Thickness(midX, midY, 0, 0);
            }
            catch
            {

            }



        }

        internal void GetWorkspaceStageLimits(out double xmin,out double ymin, out double xmax, out double ymax)
        {
            // Start with inverted extremes so the first tile sets all four limits. If there are no
            // tiles they stay inverted, with min greater than max.
            xmin = ymin = 1000000000.0;
            xmax = ymax = -1000000000.0;

            if (WorkspaceFilePath.Length == 0)
                return;

            // Open and close bracket the tile queries. The tile calls read whichever file the
            // reader has open, so the close must follow the loop.
            SWS_OpenWorkspaceFile(WorkspaceFilePath);

            double x;
            double y;
            double z;


            long ltiles=0;

            SWS_GetTileCount(out ltiles);

            // Tile indices run from 0 to ltiles-1. Only tile X and Y are used and Z is ignored.
            for (long l = 0; l < ltiles; l++)
            {
                SWS_GetTileXYZ(l, out x,out y, out z);

                if (x < xmin)
                    xmin = x;
                if (x > xmax)
                    xmax = x;
                if (y < ymin)
                    ymin = y;
                if (y > ymax)
                    ymax = y;
            }


            SWS_CloseWorkspaceFile();
        }


        internal void UpdateScanAreaDisplay()
        {
            SolidColorBrush ScanAreaBrush = new SolidColorBrush();
            SolidColorBrush DefaultBrush = new SolidColorBrush();

            ScanAreaBrush.Color = Color.FromArgb(0xCF, 0x00, 0x00, 0xC8);  // semi-transparent blue
            DefaultBrush.Color = Color.FromArgb(0xCF, 0x00, 0xC8, 0x00);  // semi-transparent green

            if (WsView == null)
                return;

            double Xleft;
            double Ytop;
            double Xright;
            double Ybottom;

            double Xmin;
            double Ymin;
            double Xmax;
            double Ymax;


            WsView.GetWorkspaceLimitsInMicrons(out Xmin, out Ymin, out Xmax, out Ymax);


            bool bValidCoordinates = StageToImageX(Xmin, out Xleft);
            if (!bValidCoordinates)
            {
                return;  // test coordinate conversion
            }

            bValidCoordinates = StageToImageY(Ymin, out Ytop);
            if (!bValidCoordinates)
            {
                return;  // test coordinate conversion
            }
            Point pLeft = new Point(Xleft, Ytop);                                  // left corner scaled to image

            ConvertImageToScreen(Xleft, Ytop, ref pLeft);

            bValidCoordinates = StageToImageX(Xmax, out Xright);
            if (!bValidCoordinates)
            {
                return;  // test coordinate conversion
            }

            bValidCoordinates = StageToImageY(Ymax, out Ybottom);
            if (!bValidCoordinates)
            {
                return;  // test coordinate conversion
            }

            Point pRight = new Point(Xright, Ybottom);                                  // right corner scaled to image
            ConvertImageToScreen(Xright, Ybottom, ref pRight);


            // Width is always a positive number
            double width = pRight.X - pLeft.X;
            double height = pRight.Y - pLeft.Y;


            if (width > this.ActualWidth)
                width = this.ActualWidth;
            if (height > this.ActualHeight)
                height = this.ActualHeight;

            if (width < 0)
                width = 0;
            if (height < 0)
                height = 0;
        }

        /// <summary>
        /// Converts x-coordinate in overview image to microns on the stage
        /// </summary>
        /// <param name="Ximage"></param>
        /// <returns></returns>
        private bool ImageToStageX(Double Ximage, out Double Xstage)
        {
            try
            {
                // Maps an overview-image pixel linearly onto the calibrated stage range. Example:
                // with _Xmin 0, _Xmax 75000 and a 1500 px wide bitmap, pixel 300 gives 15000.
                // Double division by a zero width gives Infinity or NaN rather than an exception,
                // so the catch does not guard an unloaded bitmap.
                Xstage = _Xmin + Ximage * ( _Xmax - _Xmin ) / m_sizeBitmap.Width;

                return true;

            }
            catch
            {
                Xstage = 0;
                return false;
            }
        }
        /// <summary>
        /// Converts y-coordinate in overview image to microns in the stage
        /// </summary>
        /// <param name="Yimage"></param>
        /// <returns></returns>
        private bool ImageToStageY(Double Yimage, out double Ystage)
        {

            try
            {
                Ystage = _Ymin + Yimage * (_Ymax - _Ymin) / (double)m_sizeBitmap.Height;

                return true;

            }
            catch
                {
                Ystage = 0;
                return false;
                }

        }

        /// <summary>
        /// Convert stage coordinate to overlay (ImageSlide) coordinate
        /// </summary>
        /// <param name="Xstage"></param>
        /// <param name="Ximage"></param>
        /// <returns></returns>
        private bool StageToImageX(Double Xstage, out Double Ximage)
        {
            if ((_bCalOk == false) || (_Xmax == _Xmin))
            {
                Ximage = 0;
                return false;
            }


            try
            {
                // Inverse of ImageToStageX. Example: with _Xmin 0, _Xmax 75000 and a 1500 px wide
                // bitmap, stage 15000 gives pixel 300. The check above rejects an uncalibrated or
                // zero-width range before this divides.
                Ximage = ((Xstage - _Xmin ) * ( m_sizeBitmap.Width / (_Xmax - _Xmin)));

                return true;
               }
            catch
            {
                Ximage = 0;
                return false;
            }


        }
        /// <summary>
        /// Converts y coordinates in stage units to y coordinates in image pixel space
        /// </summary>
        /// <param name="Ystage"></param>
        /// <param name="Yimage"></param>
        /// <returns></returns>
        private bool StageToImageY(double Ystage, out double Yimage)
        {
            if ((_bCalOk == false) || (_Ymax == _Ymin))
            {
                Yimage = 0;
                return false;
            }

            try
            {
                // Inverse of ImageToStageY: with _Ymin 0, _Ymax 25000 and a 500 px high bitmap,
                // stage 5000 gives pixel 100.
                Yimage = (Ystage - _Ymin) * (m_sizeBitmap.Height / (_Ymax - _Ymin));
                return true;
            }
            catch
            {
                Yimage = 0;
                return false;
            }
        }


      
 
        /// <summary>
        /// Determines the current scaling value to go between image pixels and window client pixels
        /// </summary>
        /// <returns></returns>
        private Double GetImageScaling()
        {
            Double dScaling = 0;

            try
            {
                // Uniform stretch fits the bitmap by whichever side runs out first. If the grid's
                // aspect is at least the bitmap's, the height limits the scale. Example: a 600x300
                // grid with a 1500x500 bitmap gives 2.0 against 3.0, so the scale is 600/1500 =
                // 0.4.
                double scW = gridSlide.ActualWidth / gridSlide.ActualHeight;  // image scale factor
                double imagew = m_sizeBitmap.Width / m_sizeBitmap.Height;       // is the image wider than tall, or vice versa ?

                if (scW >= imagew)
                    dScaling = gridSlide.ActualHeight / m_sizeBitmap.Height;
                else
                    dScaling = gridSlide.ActualWidth / m_sizeBitmap.Width;

                return dScaling;

            }
            catch
            {
                return 0;
            }
        }





        /// <summary>
        /// Determines the horizontal and vertical offset scaling the current overview picture to the size of the window
        /// The image is scaled to fit
        /// </summary>
        /// <param name="xOffset"></param>
        /// <param name="yOffset"></param>
        /// <returns></returns>
        private bool GetWebcamImageOffsets(ref double xOffset, ref double yOffset)
        {
            if (m_sizeBitmap.Width == 0)
                return false;
            if (m_sizeBitmap.Height == 0)
                return false;
            if (gridSlide.ActualWidth == 0)
                return false;
            if (gridSlide.ActualHeight == 0)
                return false;

            try
            {
                double ImageScale;
                // Same fit rule as GetImageScaling, but only the axis with letterboxing gets a
                // non-zero offset.
                double scW = gridSlide.ActualWidth / gridSlide.ActualHeight;  // image scale factor
                double imagew = m_sizeBitmap.Width / m_sizeBitmap.Height;       // is the image wider than tall, or vice versa ?

                if (scW >= imagew)
                {
                    ImageScale = gridSlide.ActualHeight / m_sizeBitmap.Height;
                    yOffset = 0;
                    xOffset = m_sizeBitmap.Width * ImageScale;
                    xOffset = (gridSlide.ActualWidth - xOffset) / 2.0;

                }
                else
                {
                    ImageScale = gridSlide.ActualWidth / m_sizeBitmap.Width;

                    xOffset = 0;
                    yOffset = m_sizeBitmap.Height * ImageScale;
                    yOffset = (gridSlide.ActualHeight - yOffset) / 2.0;
                }

                return true;
            }
            catch
            {
                return false;
            }

        }



        /// <summary>
        /// converts a position from window screen coordinates to pixel coordinates on the overview image
        /// </summary>
        /// <param name="xScreen"></param>
        /// <param name="yScreen"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        private bool ConvertScreenToImagePos(double xScreen, double yScreen, ref System.Windows.Point p)
        {
            Double ImageScale=1;
            p.X = 0;
            p.Y = 0;

            if (m_sizeBitmap.Width == 0)
                return false;
            if (m_sizeBitmap.Height == 0)
                return false;
            if (gridSlide.ActualWidth == 0)
                return false;
            if (gridSlide.ActualHeight == 0)
                return false;

            ImageScale = GetImageScaling();
            if (ImageScale == 0)
                return false;

            try
            {
                double offsetx;
                double offsety;

                // Centring offset from Uniform stretch. In the 600x300 grid with a 1500x500 bitmap
                // at scale 0.4, the drawn image is 600x200, so offsetx is 0 and offsety is 50.
                // This must match how the ImageBrush lays out the bitmap, or clicks map to the
                // wrong stage position.
                offsetx = m_sizeBitmap.Width * ImageScale;
                offsetx = (gridSlide.ActualWidth - offsetx) / 2.0;

                offsety = m_sizeBitmap.Height * ImageScale;
                offsety = (gridSlide.ActualHeight - offsety) / 2.0;


                // Screen point (300,150) becomes image pixel ((300-0)/0.4, (150-50)/0.4) = (750,
                // 250), the bitmap centre.
                p.X = (xScreen - offsetx) / ImageScale;

                p.Y =  (yScreen - offsety) / ImageScale;

                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Converts a image point, e.g. a point in pixel coordinates on the overview image, into a pixel coordinate in the current window
        /// </summary>
        /// <param name="xImage"></param>
        /// <param name="yImage"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        private bool ConvertImageToScreen(double xImage, double yImage, ref System.Windows.Point p)
        {
            Double ImageScale = 1;
            p.X = 0;
            p.Y = 0;

            if (m_sizeBitmap.Width == 0)
                return false;
            if (m_sizeBitmap.Height == 0)
                return false;
            if (gridSlide.ActualWidth == 0)
                return false;
            if (gridSlide.ActualHeight == 0)
                return false;

            ImageScale = GetImageScaling();
            if (ImageScale == 0)
                return false;


            try
            {
                double offsetx;
                double offsety;

                offsetx = m_sizeBitmap.Width * ImageScale;
                offsetx = (gridSlide.ActualWidth - offsetx) / 2.0;

                offsety = m_sizeBitmap.Height * ImageScale;
                offsety = (gridSlide.ActualHeight - offsety) / 2.0;

                // Exact inverse of ConvertScreenToImagePos, so that markers drawn with it line up
                // with the points clicks resolve to.
                p.X = offsetx + xImage * ImageScale;

                p.Y = offsety + yImage*ImageScale;

                return true;
            }
            catch
            {
                return false;
            }

        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void gridSlide_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_bPanActive = true;
            m_bPanning = true;
        }

        private void gridSlide_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_bPanning = false;
            m_bPanActive = false;
        }

        private void gridSlide_MouseWheel(object sender, MouseWheelEventArgs e)
        {
        } 

    private void m_imageLabel_MouseEnter(object sender, MouseEventArgs e)
    {
        FireLabelMouseEnterEvent();

    }

    private void m_imageLabel_MouseLeave(object sender, MouseEventArgs e)
    {
        FireLabelMouseLeaveEvent();

    }

    private void m_imageLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        FireLabelMouseLeftButtonDownEvent();

    }



    public void UpdateScanInfo(string sSwsFile)
    {
        if (!File.Exists(sSwsFile))
            return;

        string name = Path.GetFileNameWithoutExtension(sSwsFile);
        string Dir = Path.GetDirectoryName(sSwsFile) + "\\" + name;

        if (!Directory.Exists(Dir))
            return;

        string InfoFile = Dir + "\\ScanInfo.xml";

        if (!File.Exists(InfoFile))
            return;

        // Calibration and label side come from ScanInfo.xml. If the file is missing, the previous
        // values stay in place.
        m_scanInfo.LoadFromXML(InfoFile);


        CalibrateSlideImageFromInfo();




    }
    /// <summary>
    /// Reads the preview bounds from the scan info and updates the calibration of the overview image accordingly
    /// </summary>
    private void CalibrateSlideImageFromInfo()
    {
        double Xmin = 0;
        double Ymin = 0;
        double Xmax = 0;
        double Ymax = 0;

        bool bXmin = false;
        bool bYmin = false;
        bool bXmax = false;
        bool bYmax = false;

        string sValue;

        foreach (CSetting s in m_scanInfo)
        {

            if (s.Category.ToUpper() == "PREVIEW")
            {
                if (s.Name.ToUpper() == "XMIN")
                {
                    bXmin = true;
                    sValue = CSetting.ConvertCommaFormat(s.Value);
                    // Values go through ConvertCommaFormat and invariant parsing so the number
                    // format does not depend on the machine's culture. A value that cannot be
                    // parsed throws to the caller.
                    Xmin = System.Convert.ToDouble(sValue, CultureInfo.InvariantCulture);
                }

                if (s.Name.ToUpper() == "YMIN")
                {
                    bYmin = true;
                    sValue = CSetting.ConvertCommaFormat(s.Value);
                    Ymin = System.Convert.ToDouble(sValue, CultureInfo.InvariantCulture);
                }

                if (s.Name.ToUpper() == "XMAX")
                {
                    bXmax = true;
                    sValue = CSetting.ConvertCommaFormat(s.Value);
                    Xmax = System.Convert.ToDouble(sValue, CultureInfo.InvariantCulture);
                }

                if (s.Name.ToUpper() == "YMAX")
                {
                    bYmax = true;
                    sValue = CSetting.ConvertCommaFormat(s.Value);
                    Ymax = System.Convert.ToDouble(sValue, CultureInfo.InvariantCulture);
                }
            }

            if (s.Category.ToUpper()=="INFO")
            {
                if (s.Name.ToUpper()=="LEFTSIDE LABEL")
                {
                    // Convert.ToBoolean accepts only "True" or "False", with any casing. Any other
                    // text throws.
                    LabelOnLeft = Convert.ToBoolean(s.Value);
                }
            }
        }

        // Bounds are applied only when all four Preview limits are present. Otherwise the earlier
        // calibration, or none, remains.
        if (bXmin)
            if (bYmin)
                if (bXmax)
                    if (bYmax)
                    {
                        SetSlideViewBounds(Xmin, Ymin, Xmax, Ymax);
                    }

    }

    /// <summary>
    /// Returns the rotation angle of the displayed LabelBitmap
    /// </summary>
    /// <returns>Angle in degrees</returns>
    public double GetLabelRotation()
    {
        string sAngle;

        foreach (CSetting s in m_scanInfo)
        {
            if (s.Category.ToUpper()=="INFO")
            {
                if (s.Name.ToUpper() == "LABEL ROTATION")
                {
                    double dVal;

                    try
                    {
                        // A malformed angle reads as 0 instead of throwing.
                        sAngle = CSetting.ConvertCommaFormat(s.Value);
                        dVal = System.Convert.ToDouble(sAngle, CultureInfo.InvariantCulture);
                        return dVal;

                    }
                    catch
                    {

                        return 0;
                    }
                }
            }
        }

        // With no saved setting the label is shown unrotated.
        return 0;
    }


    /// <summary>
    /// Saves the rotation of the displayed label bitmap
    /// </summary>
    /// <param name="dval">Angle in degrees (double)</param>
    public void SetLabelRotationSetting(double dval)
    {
        bool bFound = false;

        foreach (CSetting s in m_scanInfo)
        {
            if (s.Category.ToUpper() == "INFO")
            {
                if (s.Name.ToUpper() == "LABEL ROTATION")
                {
                    bFound = true;
                    // The stored value is written from the field, not from dval, with three
                    // decimals and an invariant format, for example "90.000", so it reads back the
                    // same in any culture.
                    s.Value = m_LabelRotationAngle.ToString("F3", CultureInfo.InvariantCulture);
                }
            }
        }
        if (!bFound)
        {
            CSetting Setting = new CSetting("Label Rotation", m_LabelRotationAngle.ToString("F3", CultureInfo.InvariantCulture), "Info");
            m_scanInfo.Add(Setting);
        }

        // Saving happens only if a workspace path is set and its ScanInfo.xml already exists. The
        // file is never created here.
        if (WorkspaceFilePath.Length > 0)
            SaveScanInfo(WorkspaceFilePath);
    }

    /// <summary>
    /// Saves scan info to the Workspace folder, using the name of the Slide to uniquely define the file
    /// </summary>
    /// <param name="sSwsFile"></param>
    public void SaveScanInfo(string sSwsFile)
    {
        if (!File.Exists(sSwsFile))
            return;

        string name = Path.GetFileNameWithoutExtension(sSwsFile);
        string Dir = Path.GetDirectoryName(sSwsFile) + "\\" + name;

        if (!Directory.Exists(Dir))
            return;

        string InfoFile = Dir + "\\ScanInfo.xml";

        if (!File.Exists(InfoFile))
            return;

        m_scanInfo.SaveToXML(InfoFile);




    }

    }
}
