/*
 * A clickable tab for one workspace: it shows a title, paints its border with one of two brushes
 * depending on IsSelected, and turns mouse clicks into bubbling routed events. A click on the
 * title raises SelectRequest carrying the tab's Index. A click on the close image raises
 * CloseRequest carrying the Index and the workspace path. Both events are registered as plain
 * RoutedEventHandler, so a handler must cast the arguments to SelectRequestArgs or
 * CloseRequestArgs to read these values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GalveVel
{
    /// <summary>
    /// Arguments for SelectRequest; handlers receive them typed as RoutedEventArgs and must cast to
    /// reach ZeroIndex.
    /// </summary>
    public class SelectRequestArgs : RoutedEventArgs
    {
        public SelectRequestArgs(RoutedEvent e) : base(e) { }
        public int ZeroIndex { get; set; }
    }

    public class CloseRequestArgs : RoutedEventArgs
    {
        public CloseRequestArgs(RoutedEvent e) : base(e) { }
        public int ZeroIndex { get; set; }
        public string WSPath { get; set; }
    }    
 
    
    /// <summary>
    /// Interaction logic for WSTabCtrl.xaml
    /// </summary>
    public partial class WSTabCtrl : UserControl
    {
        /// <summary>
        /// The IsSelected setter reads these brushes only at the moment it runs, so changing a
        /// brush repaints nothing until IsSelected is assigned again.
        /// </summary>
        public Brush SelectedBrush;
        public Brush UnselectedBrush;

        public int Index { get; set; }
        public string WSPath { get; set; }
        private string _WSTitle;
        public string WSTitle
        {
            get { return _WSTitle; }
            set
            {
                _WSTitle = value;
                // Writes straight to the XAML label, so this setter only works after
                // InitializeComponent has created labelTitle.
                labelTitle.Content = _WSTitle;
            }
        }
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                if (_IsSelected) borderMain.Background = SelectedBrush;
                else borderMain.Background = UnselectedBrush;
            }
        }
        
        /// <summary>
        /// InitializeComponent must run first because the WSTitle setter touches labelTitle.
        /// IsSelected is not set here, so the border keeps its XAML background until the owner
        /// assigns IsSelected.
        /// </summary>
        public WSTabCtrl(int ZeroBasedIndex, string WsFilePath, string WsFileTitle)
        {
            InitializeComponent();
            Index = ZeroBasedIndex;
            WSPath = WsFilePath;
            WSTitle = WsFileTitle;
            SelectedBrush = Brushes.LightBlue;
            UnselectedBrush = Brushes.LightGray;
        }

        #region Click Type Events
        private void labelTitle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Sends the Index held at click time, so an owner that renumbers tabs (for example
            // after a close) must also update Index.
            FireSelectRequestEvent(Index);
        }
        private void imageClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FireCloseRequestEvent(Index,WSPath);
        }
        #endregion

        #region Routed Events
        /// <summary>
        /// Bubble routing lets a container handle clicks from all its tabs with one AddHandler on
        /// this event.
        /// </summary>
        public static readonly RoutedEvent SelectRequestEvent = EventManager.RegisterRoutedEvent(
            "SelectRequest", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WSTabCtrl));
        // Provide CLR accessors for assigning an event handler
        public event RoutedEventHandler SelectRequest
        {
            add { AddHandler(SelectRequestEvent, value); }
            remove { RemoveHandler(SelectRequestEvent, value); }
        }
        public void FireSelectRequestEvent(int Index)
        {
            SelectRequestArgs args = new SelectRequestArgs(SelectRequestEvent);
            args.ZeroIndex = Index;
            RaiseEvent(args);
        }

        public static readonly RoutedEvent CloseRequestEvent = EventManager.RegisterRoutedEvent(
            "CloseRequest", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WSTabCtrl));
        // Provide CLR accessors for assigning an event handler
        public event RoutedEventHandler CloseRequest
        {
            add { AddHandler(CloseRequestEvent, value); }
            remove { RemoveHandler(CloseRequestEvent, value); }
        }
        public void FireCloseRequestEvent(int Index, string WsPath)
        {
            // Index and path are copied into the arguments when the event is raised.
            CloseRequestArgs args = new CloseRequestArgs(CloseRequestEvent);
            args.ZeroIndex = Index;
            args.WSPath = WsPath;
            RaiseEvent(args);
        }
        #endregion
    }
}
