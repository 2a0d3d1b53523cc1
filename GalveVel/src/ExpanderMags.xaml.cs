/*
 * Presents a dropdown of magnification choices inside an expander. A fixed table of eight
 * objectives (1X to 100X, ascending) feeds a list whose first item is Fit, followed by every
 * objective not above MaximumMag. Picking an item raises the bubbling MagSelected routed event
 * with the list index and its magnification (-1 for Fit), and the expander collapses. SetMag
 * writes a magnification into the header next to the nearest objective's small image. SetMaxMag
 * rebuilds the list without selecting anything. A positive ScannedMag shows objectives above it in
 * italics and the scanned one in bold.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Globalization;


#endregion Using

namespace GalveVel {
    public partial class ExpanderMags : UserControl {
        /// <summary>
        /// Filled once by BuildObjList in ascending Mag order. List index i (i &gt;= 1) maps to
        /// _ObjInfo[i - 1], which holds because the MaximumMag filter always keeps a leading run of
        /// this ascending table.
        /// </summary>
        private List<ObjectiveInfo> _ObjInfo;

        #region Constructor

        public ExpanderMags() {
            InitializeComponent();
            _ObjInfo = new List<ObjectiveInfo>();
            // The table has to exist before Loaded calls PopulateVirtualMags.
            BuildObjList();

            // 100 keeps all eight objectives. A ScannedMag of -1 means none is known, which turns
            // off italics and header tinting.
            MaximumMag = 100.0;
            ScannedMag = -1.0;
        }
        #endregion Constructor

        #region Properties

        public bool IsExpanded {
            get {
                return expander.IsExpanded;
            }
            set {
                expander.IsExpanded = value;
            }

        }
        public double MaximumMag {
            get;
            set;
        }

        public double ScannedMag {
            get;
            set;
        }
        #endregion Properties

        /// <summary>
        /// Populates only while the list is empty, so a repeated Loaded neither rebuilds it nor
        /// reselects Fit. The first load selects Fit, which raises MagSelected with -1.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            if (listMags.Items.Count == 0) {
                PopulateVirtualMags(true);
            }
        }

        public void SetHeader(string sHeader) {
            labelTitle.Content = sHeader;
        }

        public void SetMag(double dMag) {
            // F1 in the current culture, so 12.5 becomes "Mag = 12.5X", with the culture's decimal
            // separator.
            SetHeader("Mag = " + dMag.ToString("F1", CultureInfo.CurrentCulture) + "X");
            // Tints only when a scanned magnification is known: translucent yellow above it,
            // translucent white otherwise. With ScannedMag at -1 the background is left as it was.
            if (ScannedMag > 0.0) {
                if (dMag > ScannedMag) {
                    labelTitle.Background = new SolidColorBrush(Color.FromArgb(0xa2, 0xff,0xff,0));
                } else {
                    labelTitle.Background = new SolidColorBrush(Color.FromArgb(0xb2, 0xff, 0xff, 0xff));
                }
            }
            // Picks the nearest objective's small image. For 7.5, 5X and 10X tie, and 5X wins
            // because the earlier match is kept.
            string ImgRes = LookupLensImageResource(dMag, false);
            var bitmapLens = new BitmapImage();
            bitmapLens.BeginInit();
            bitmapLens.UriSource = new Uri(ImgRes, UriKind.Relative);
            bitmapLens.EndInit();
            imageLens.Source = bitmapLens;
            imageLens.Width = 24; // draw small
            imageLens.Height = 16; // draw small
            // Leaves no selection, so picking any item, even the last one chosen, raises
            // SelectionChanged again. If an item was selected, this raises SelectionChanged with
            // -1, which fires no MagSelected but still collapses the expander.
            listMags.SelectedIndex = -1;
        } // SetMag

        #region MagSelectedEvent
        // Provide CLR accessors for the event
        public event RoutedEventHandler MagSelected {
            add {
                AddHandler(MagSelectedEvent, value);
            }
            remove {
                RemoveHandler(MagSelectedEvent, value);
            }
        }
        // This method raises the MagSelected event
        public void FireMagSelectedEvent(int index) {
            // Index 0 is Fit and 1..Count map to _ObjInfo[index - 1]. The -1 that comes from a
            // cleared selection returns without raising anything.
            if ((index < 0) || (index > _ObjInfo.Count)) {
                return;
            }
            MagSelectedArgs args = new MagSelectedArgs(MagSelectedEvent);
            args.Index = index;
            if (index == 0) {
                // NO mag object
                args.Mag = -1.0;
            } else {
                args.Mag = _ObjInfo[index - 1].Mag;
            }
            // The event bubbles, so ancestors of this control can handle MagSelected.
            RaiseEvent(args);
        } // FireMagSelectedEvent 

        // Create a custom routed event
        public static readonly RoutedEvent MagSelectedEvent = EventManager.RegisterRoutedEvent(
            "MagSelected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WSViewCtrl));
        #endregion MagSelectedEvent
        #region MagListEvents
        public void SetMaxMag(double MaxMag) 
        {
            // The list is rebuilt even if the value is unchanged. Nothing is selected, so
            // MagSelected is not raised and the view keeps its zoom.
            MaximumMag = MaxMag; // get potentially new max mag
            PopulateVirtualMags(false);
         } // SetMaxMag 

        /// <summary>
        /// Rebuilds every item from scratch: a Fit entry with the scan icon, then one
        /// image-and-label panel per objective with Mag &lt;= MaximumMag. With MaximumMag 20 the
        /// list holds Fit, 1X, 2X, 5X, 10X and 20X.
        /// </summary>
        private void PopulateVirtualMags(bool DoSelect = true) {
            listMags.Items.Clear(); // empty the list
            Image image;
            BitmapImage bi;
            StackPanel panel;
            Label lab;

            string s = "/GalveVel;component/Images/ViewScan.ico";
            bi = new BitmapImage();
            image = new Image();
            panel = new StackPanel();
            lab = new Label();

            bi.BeginInit();
            bi.UriSource = new Uri(s, UriKind.Relative);
            bi.EndInit();
            image.Source = bi;
            image.Width = 24;  // draw small
            image.Height = 24;  // draw small
            lab.Content = "Fit";
            lab.FontSize = 14;

            panel.Orientation = Orientation.Horizontal;
            panel.VerticalAlignment = VerticalAlignment.Center;
            panel.Children.Add(image);
            panel.Children.Add(lab);
            listMags.Items.Add(panel);

            foreach (ObjectiveInfo objInf in _ObjInfo) {
                if (objInf.Mag <= MaximumMag) {
                    s = objInf.ResImageName;

                    bi = new BitmapImage();
                    image = new Image();
                    panel = new StackPanel();
                    lab = new Label();

                    // F0, so labels show whole numbers such as "40X".
                    lab.Content = objInf.Mag.ToString("F0", CultureInfo.CurrentCulture) + "X";
                    lab.VerticalAlignment = VerticalAlignment.Center;
                    lab.FontSize = 14;
                    // Uses exact equality, so only a ScannedMag equal to a table value makes an
                    // entry bold.
                    if (objInf.Mag == ScannedMag) {
                        lab.FontWeight = FontWeights.Bold;
                    } else {
                        lab.FontWeight = FontWeights.Normal;
                    }
                    // Italics apply only when a scanned magnification is known. Entries above it
                    // are italic, meaning beyond what was scanned.
                    if (ScannedMag > 0.0) {
                        if (objInf.Mag > ScannedMag) {
                            lab.FontStyle = FontStyles.Italic;
                        } else {
                            lab.FontStyle = FontStyles.Normal;
                        }
                    }
                    bi.BeginInit();
                    bi.UriSource = new Uri(s, UriKind.Relative);
                    bi.EndInit();
                    image.Source = bi;
                    image.Width = 24;  // draw small
                    image.Height = 24;  // draw small

                    panel.Orientation = Orientation.Horizontal;
                    panel.Children.Add(image);
                    panel.Children.Add(lab);
                    listMags.Items.Add(panel);
                } // if mag okay
            } // foreach
            // Setting index 0 raises SelectionChanged, so a repopulate with DoSelect announces Fit
            // and collapses the expander.
            if (DoSelect)
                listMags.SelectedIndex = 0;
        } // PopulateVirtualMags

        /// <summary>
        /// Entries must stay in ascending Mag order, because the index mapping in
        /// FireMagSelectedEvent relies on the filtered items forming a prefix.
        /// </summary>
        private void BuildObjList() {
            _ObjInfo.Clear();
            ObjectiveInfo inf = new ObjectiveInfo();
            
            inf.Mag = 1.0;
            inf.ResImageName = @"/GalveVel;component/Images/1X.png";
            inf.ResImageSmallName = @"/GalveVel;component/Images/1X_24x16.png";
            _ObjInfo.Add(inf);
            
            inf = new ObjectiveInfo();
            inf.Mag = 2.0;
            inf.ResImageName = @"/GalveVel;component/Images/2X.png";
            inf.ResImageSmallName = @"/GalveVel;component/Images/2X_24x16.png";
            _ObjInfo.Add(inf);
               
            inf = new ObjectiveInfo();
            inf.Mag = 5.0;
            inf.ResImageName = @"/GalveVel;component/Images/5X.png";
            inf.ResImageSmallName = @"/GalveVel;component/Images/5X_24x16.png";
            _ObjInfo.Add(inf);
               
            inf = new ObjectiveInfo();
            inf.Mag = 10.0;
            inf.ResImageName = @"/GalveVel;component/Images/10X.png";
            inf.ResImageSmallName = @"/GalveVel;component/Images/10X_24x16.png";
            _ObjInfo.Add(inf);
               
            inf = new ObjectiveInfo();
            inf.Mag = 20.0;
            inf.ResImageName = @"/GalveVel;component/Images/20X.png";
            inf.ResImageSmallName = @"/GalveVel;component/Images/20X_24x16.png";
            _ObjInfo.Add(inf);
               
            inf = new ObjectiveInfo();
            inf.Mag = 40.0;
            inf.ResImageName = @"/GalveVel;component/Images/40X.png";
            inf.ResImageSmallName = @"/GalveVel;component/Images/40X_24x16.png";
            _ObjInfo.Add(inf);

            inf = new ObjectiveInfo();
            inf.Mag = 60.0;
            inf.ResImageName = @"/GalveVel;component/Images/60X.png";
            inf.ResImageSmallName = @"/GalveVel;component/Images/60X_24x16.png";
            _ObjInfo.Add(inf);

            inf = new ObjectiveInfo();
            inf.Mag = 100.0;
            inf.ResImageName = @"/GalveVel;component/Images/100X.png";
            inf.ResImageSmallName = @"/GalveVel;component/Images/100X_24x16.png";
            _ObjInfo.Add(inf);

        } // BuildObjList

        /// <summary>
        /// A linear scan for the objective nearest dLensMag that returns its large or small
        /// resource path. The strict &lt; keeps the first of equal distances. An empty string is
        /// returned only when the table is empty or every objective is at least 1.0E6 away.
        /// </summary>
        public string LookupLensImageResource(double dLensMag, bool UseLarge) {
            double Diff = 1.0E6;
            double CurDiff = 0.0;
            string ImgRes = "";
            foreach (ObjectiveInfo objInf in _ObjInfo) {
                CurDiff = Math.Abs(objInf.Mag - dLensMag);
                if (CurDiff < Diff) {
                    Diff = CurDiff;
                    if (UseLarge) {
                        ImgRes = objInf.ResImageName;
                    } else {
                        ImgRes = objInf.ResImageSmallName;
                    }
                }
            }
            return ImgRes;
        } // LookupLensImageResource

        /// <summary>
        /// The same nearest-objective search, but it returns the magnification itself. For 30, 20X
        /// and 40X tie and 20 is returned. It returns 0.0 only when the table is empty or
        /// everything is at least 1.0E8 away.
        /// </summary>
        public double FindCloseLensForMag(double dMag) {
            double retObjMag = 0.0;
            double Diff = 1.0E8;
            double CurDiff;
            foreach (ObjectiveInfo objInf in _ObjInfo) {
                CurDiff = Math.Abs(objInf.Mag - dMag);
                if (CurDiff < Diff) {
                    Diff = CurDiff;
                    retObjMag = objInf.Mag;
                }
            }
            return retObjMag;
        } // FindCloseLensForMag 
        #endregion MagListEvents

        #region Events

        /// <summary>
        /// Runs for user picks and for changes made in code, such as Fit at first load or the clear
        /// in SetMag. The expander collapses in every case.
        /// </summary>
        private void listMags_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            int index = listMags.SelectedIndex;
            FireMagSelectedEvent(index);
            expander.IsExpanded = false;
        } // listMags_SelectionChanged
        
        /// <summary>
        /// Marks Space as handled so handlers later on the event route ignore it.
        /// </summary>
        private void expander_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Space) {
                e.Handled = true;
            }
        } // expander_KeyDown
        #endregion Events
    } // class
}
