/*
 * Fills a list box with one bordered row per scan, replacing any rows already shown. Each row
 * shows the scan ID in bold and the scan date, then the file name, then, when ShowSlideView is
 * set, a small slide view preview of the workspace. ShowScans copies each scan into a workspace
 * info object and passes it to AddScanAndLabelToListObject, which builds the row and stores the
 * preview back on that object. Call SetViewerCtrl before ShowScans whenever previews are on,
 * because each preview is wired to the viewer's view control.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BelraTec;
using System.Collections.ObjectModel;


namespace GalveVel
{
    public partial class ScansListCtrl : UserControl
    {
        ObservableCollection<ScanData> _ScanData;
        WSViewCtrl _Viewer;

        public bool ShowSlideView { get; set; } // show a slideview overview of each workspace

        public double SlideViewDesiredHeight { get; set; } // how tall the slideview will be

        public double SlideViewDesiredWidth { get; set; } // how wide the slideview will be

        public double CaseLabelFontSize { get; set; } // size of the case label in the list

        public double SubItemFontSize { get; set; } // size of the text labels in the list

        /// <summary>
        /// Maps multi-select to Extended mode only; a list set to Multiple elsewhere reads back as
        /// false.
        /// </summary>
        public bool AllowMultiSelect
        {
            get
            {
                if (listScans.SelectionMode == System.Windows.Controls.SelectionMode.Extended)
                    return true;
                return false;
            }

            set
            {
                if (value)
                    listScans.SelectionMode = System.Windows.Controls.SelectionMode.Extended;
                else listScans.SelectionMode = System.Windows.Controls.SelectionMode.Single;
            }
        }

        public System.Windows.Controls.ListBox ScansListBox
        {
            get
            {
                return listScans;
            }
        }

        public ScansListCtrl()
        {
            InitializeComponent();
            _ScanData = new ObservableCollection<ScanData>();
            CaseLabelFontSize = 18.0;
            SubItemFontSize = 14.0;
            ShowSlideView = true;

            SlideViewDesiredHeight = 100;
            SlideViewDesiredWidth = 250;
            AllowMultiSelect = false;

        }

        /// <summary>
        /// Must come before ShowScans when ShowSlideView is true, since building a preview reads
        /// _Viewer.OIViewCtrl.
        /// </summary>
        public void SetViewerCtrl(WSViewCtrl viewer)
        {
            _Viewer = viewer;
        }

        /// <summary>
        /// The list's items are the Border rows themselves, not scan objects, so rows are rebuilt
        /// from scratch on every call.
        /// </summary>
        public void ShowScans(List<CaseScan> scans)
        {
            // clear the list 
            _ScanData.Clear();
            listScans.Items.Clear();

            // now add the workspaces
            foreach (CaseScan ws in scans)
            {
                CWorkspaceInfo wsinfo = new CWorkspaceInfo();
                Border border = new Border();
                border.Background = null;
                // A one-pixel bottom edge draws a separator line under each row.
                border.BorderThickness = new Thickness(0.0,0.0,0.0,1.0);
                border.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.DarkGray);
                // The border's Tag holds the scan ID, which is the only link from a list item back
                // to its scan.
                border.Tag = ws.ScanID;

                wsinfo.ScanID = ws.ScanID;
                wsinfo.Filename = ws.SwsFile;
                wsinfo.LastAccessed = ws.DateScanned;

                // Rows use 95% of the control's current width; before the first layout ActualWidth
                // is 0, and the row then keeps its natural widths.
                AddScanAndLabelToListObject(wsinfo, 0.95 * ActualWidth, border);

                listScans.Items.Add(border);
                
                // Scan areas are drawn on the preview only after its row is in the list, and only
                // when a preview was created.
                if (wsinfo.SlideView != null)
                    wsinfo.SlideView.ShowScanAreas(wsinfo.Filename);
              
            }
        }

        // create a composite object that has a slide view rendering of this workspace, and the both the filename and last
        // modified date

        private void AddScanAndLabelToListObject(CWorkspaceInfo ws, double DesiredWidth, Border border)
        {
            // set up the overall stackpanel
            StackPanel mainObj = new StackPanel();
            mainObj.Background = null;

            StackPanel stackinfo = new StackPanel();
            stackinfo.Background = null;

            Label labelCase = new Label();
            Label labelDate = new Label();
            Label labelFile = new Label();

            labelCase.Content = ws.ScanID;
            labelCase.FontSize = CaseLabelFontSize;
            labelCase.FontWeight = FontWeights.Bold;

            labelDate.FontSize = SubItemFontSize;
            labelDate.Content = ws.LastAccessed.ToShortDateString();

            stackinfo.Orientation = System.Windows.Controls.Orientation.Vertical;
            stackinfo.Children.Add(labelCase);
            stackinfo.Children.Add(labelDate);

            labelFile.Content = ws.Filename;
            labelFile.FontSize = SubItemFontSize;

            // now add the slide view

            double WSPreviewWidth = 0.0;
            // Stays null and the preview width stays 0 when previews are off, so the text then
            // gets the whole row width.
            SlideViewCtrl wsView = null;

            // set up the slideview
            if (ShowSlideView)
            {
                wsView = new SlideViewCtrl();

                // Each preview shares the viewer's view control and has navigation turned off, so
                // it only displays the workspace.
                wsView.WsView = _Viewer.OIViewCtrl;
                wsView.AllowNavigation = false;
                wsView.ContentSet = true;
                wsView.LoadWorkspace(ws.Filename);

                wsView.Width = SlideViewDesiredWidth;
                wsView.Height = SlideViewDesiredHeight;

                WSPreviewWidth = wsView.Width;

            }

            ws.SlideView = wsView;

            // Skips fixed widths when the width is unknown or zero. Example: 950 wide with a 250
            // preview leaves 700, giving about 233 for the ID and date column and about 467 for
            // the file name.
            if (!Double.IsNaN(DesiredWidth) && DesiredWidth > 0)
            {
                double remainingWidth = DesiredWidth - WSPreviewWidth;
                stackinfo.Width = remainingWidth / 3.0;
                labelFile.Width = 2.0 * remainingWidth / 3.0;
            }

            mainObj.Children.Add(stackinfo);
            mainObj.Children.Add(labelFile);

            if (ShowSlideView && wsView != null)
                mainObj.Children.Add(wsView);

            mainObj.Orientation = System.Windows.Controls.Orientation.Horizontal;

            border.Child = mainObj;
        }
    }
}
