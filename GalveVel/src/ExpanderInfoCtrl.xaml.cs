/*
 * A WPF user control that wraps an expander with a title label and a list of scan info. Callers
 * set the header, bind the list to a CScanInfo and can then group its rows by a Category property.
 * The expander_Expanded and expander_Collapsed handlers re-raise the inner expander's state
 * changes as this control's own bubbling Expanded and Collapsed events.
 */
namespace GalveVel
{
    #region Usings

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.ComponentModel;

    #endregion // Usings

    /// <summary>
    /// Interaction logic for ExpanderInfoCtrl.xaml
    /// </summary>
    public partial class ExpanderInfoCtrl : UserControl
    {
        /// <summary>
        /// Bubble routing lets any ancestor element handle the event without a direct reference to
        /// this control.
        /// </summary>
        public static readonly RoutedEvent ExpandedEvent = EventManager.RegisterRoutedEvent(
            "Expanded", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), 
            typeof(ExpanderInfoCtrl));

        public static readonly RoutedEvent CollapsedEvent = EventManager.RegisterRoutedEvent(
            "Collapsed", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(ExpanderInfoCtrl));

        /// <summary>
        /// Passes straight through to the inner expander, so setting it changes that expander's
        /// state, and the change is re-raised as this control's events.
        /// </summary>
        public bool IsExpanded
        {
            get { return expander.IsExpanded; }
            set { expander.IsExpanded = value; }
        }

        #region Constructor

        public ExpanderInfoCtrl()
        {
            InitializeComponent();
        }

        #endregion // Constructor

        public void SetHeader(string sHeader)
        {
            labelTitle.Content = sHeader;
        }

        /// <summary>
        /// info must not be null, since its Count is read right after binding; an empty collection
        /// disables the expander so it cannot be opened.
        /// </summary>
        public void SetListViewItemSource( CScanInfo info)
        {
            listInfo.ItemsSource = info;

            // Set enable state based
            expander.IsEnabled = info.Count > 0;
        }

        /// <summary>
        /// Needs ItemsSource set first. Clearing before adding keeps repeated calls from stacking
        /// duplicate Category groupings.
        /// </summary>
        public void UpdateListViewGroups()
        {
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(listInfo.ItemsSource);
            PropertyGroupDescription groupDescription = new PropertyGroupDescription("Category");
            view.GroupDescriptions.Clear();
            view.GroupDescriptions.Add(groupDescription);
        }

        #region Custom Routed Events

        public event RoutedEventHandler Expanded
        {
            add { AddHandler(ExpandedEvent, value); }
            remove { RemoveHandler(ExpandedEvent, value); }
        }

        public void FireExpandedEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ExpanderInfoCtrl.ExpandedEvent);
            RaiseEvent(newEventArgs);
        }

        public event RoutedEventHandler Collapsed
        {
            add { AddHandler(CollapsedEvent, value); }
            remove { RemoveHandler(CollapsedEvent, value); }
        }

        /// <summary>
        /// Translates the inner expander's event into this control's Expanded event, which starts
        /// at this control rather than at the expander.
        /// </summary>
        void expander_Expanded(object sender, RoutedEventArgs e)
        {
            FireExpandedEvent();
        }

        void expander_Collapsed(object sender, RoutedEventArgs e)
        {
            FireCollapsedEvent();
        }

        public void FireCollapsedEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ExpanderInfoCtrl.CollapsedEvent);
            RaiseEvent(newEventArgs);
        }

        #endregion //Custom Routed Events

    }
}
