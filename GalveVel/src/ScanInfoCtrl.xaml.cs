/*
 * Shows scan information in a list view grouped by category, and lets a host respond to its
 * title-bar buttons through two bubbling routed events, CloseRequest and CollapseRequest. A host
 * binds data with SetListViewItemSource and then calls UpdateListViewGroups, which applies
 * grouping to the default view of that source. Clicking the close button raises CloseRequest,
 * which travels up the element tree to any ancestor handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DRW = System.Drawing;
using DRWI = System.Drawing.Imaging;
using SIO = System.IO;
using System.Windows.Input;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Automation;

namespace GalveVel
{
    public partial class ScanInfoCtrl : UserControl
    {
        //-----------------------------------------------------
        // CONSTRUCTOR
        //-----------------------------------------------------
        public static readonly RoutedEvent CloseRequestEvent = EventManager.RegisterRoutedEvent("CloseRequest",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SlideViewCtrl));
        /// <summary>
        /// Reads and writes the close button's visibility; false uses Collapsed rather than Hidden,
        /// so the button gives up its layout space.
        /// </summary>
        public bool IsCloseButtonVisible
            { get { return btnClose.Visibility == Visibility.Visible; }
              set { btnClose.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
            }

        // Constructor: initializes the UI component
        public ScanInfoCtrl()
            { InitializeComponent();
            }

        // Close button-clicked event
        public event RoutedEventHandler CloseRequest
            {  add { this.AddHandler(CloseRequestEvent, value); }
               remove { this.RemoveHandler(CloseRequestEvent, value); } 
            }

        /// <summary>
        /// Raises CloseRequest with this control as the source; because the strategy is Bubble,
        /// handlers on this control run first, then those on each ancestor.
        /// </summary>
        public void FireCloseRequestEvent()
            { RoutedEventArgs args = new RoutedEventArgs(ScanInfoCtrl.CloseRequestEvent);
              this.RaiseEvent(args);
            }

        // Expand/Collapse button-clicked event
        public static readonly RoutedEvent CollapseRequestEvent = EventManager.RegisterRoutedEvent("CollapseRequest",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SlideViewCtrl));
        public event RoutedEventHandler CollapseRequest
            {
               add { this.AddHandler(CollapseRequestEvent, value); }
               remove { this.RemoveHandler(CollapseRequestEvent, value); }
            }
        /// <summary>
        /// Raises CollapseRequest the same way, bubbling from this control upward.
        /// </summary>
        public void FireCollapseRequestEvent()
            { RoutedEventArgs args = new RoutedEventArgs(ScanInfoCtrl.CollapseRequestEvent);
              this.RaiseEvent(args);
            }

        //-----------------------------------------------------
        // PUBLIC METHODS
        //-----------------------------------------------------
        // Bind ListView to data structure
        public void SetListViewItemSource(CScanInfo info)
            { listInfo.ItemsSource = info;
            }
        // Update ListVeiw to group by category
        public void UpdateListViewGroups()
        { 
            // The default view is shared by every control bound to the same source, so grouping
            // set here shows wherever that source is bound; ItemsSource must be set first, because
            // a null source yields no view to group.
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(listInfo.ItemsSource);
            PropertyGroupDescription groupDescription = new PropertyGroupDescription("Category");
            // Clearing first keeps repeated calls from stacking a second Category level, which
            // would add a redundant nested grouping.
            view.GroupDescriptions.Clear();
            view.GroupDescriptions.Add(groupDescription);
        }

        //-----------------------------------------------------
        private void listInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void listInfo_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        //-----------------------------------------------------
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        #region Title bar mouse event handlers. 
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            FireCloseRequestEvent();
        }

        private void btnInfo_Click(object sender, RoutedEventArgs e)
            {
            }

        #endregion

	}  // END class ScanInfoCtrl
}
