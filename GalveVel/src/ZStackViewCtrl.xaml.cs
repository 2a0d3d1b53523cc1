/*
 * Links a Z-stack slider and a checkbox to a WSViewCtrl that owns the focal planes. SetViewer must
 * be called before UpdateGUI, which uses the viewer with no null check. UpdateGUI then reads the
 * plane range and stacking method to set up the controls. The event handlers return early while no
 * viewer is set. Once set up, they write the chosen plane back to the viewer's ActiveFocalPlane.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalveVel
{
    /// <summary>
    /// Interaction logic for ZStackViewCtrl.xaml
    /// </summary>
    public partial class ZStackViewCtrl : UserControl
    {
        private WSViewCtrl _Viewer;

        /// <summary>
        /// When false, UpdateGUI hides the panel whatever the number of focal planes.
        /// </summary>
        public bool AllowVisible { get; set; }

        public ZStackViewCtrl()
        {
            InitializeComponent();
            AllowVisible = true;
        }

        public void SetViewer(WSViewCtrl viewer)
        {
            _Viewer = viewer;
        }

        public void UpdateGUI()
        {
            _Viewer.LogMessage("ZStackViewCtrl::UpdateGUI");
            _Viewer.LogMessage("AllowVisible=" + AllowVisible.ToString());
            _Viewer.LogMessage("Map Z planes="+_Viewer.NumberOfFocalPlanes.ToString());
            // The panel shows only with two or more planes; otherwise it becomes Hidden, which
            // still reserves its layout space, unlike Collapsed.
            if (_Viewer.NumberOfFocalPlanes > 1 && AllowVisible)
            {
                gridZView.Visibility = Visibility.Visible;
                int minF, maxF, Best;
                _Viewer.GetFocalPlaneRange(out minF, out maxF, out Best);
                sliderZStack.Minimum = minF;
                // The slider's top is maxF minus one: with minF 0 and maxF 5 the slider runs 0 to
                // 4.
                sliderZStack.Maximum = maxF-1;
                sliderZStack.SmallChange = 1.0;
                sliderZStack.LargeChange = 2.0;
                sliderZStack.IsSnapToTickEnabled = true;
                sliderZStack.TickFrequency = 1.0;
                sliderZStack.Tag = Best; // tag to store best focal plane
                // Changing Minimum, Maximum or Value can raise ValueChanged, which writes
                // ActiveFocalPlane back and unchecks chkBest.
                sliderZStack.Value = _Viewer.ActiveFocalPlane;
                bool BestStackMethod = false;
                // Only methods 2, 8, 9 and 10 show the checkbox; every other value collapses it.
                switch (_Viewer.ZStackMethod)
                {
                    case 2: BestStackMethod=true; break;
                    case 8: BestStackMethod=true; break;
                    case 9: BestStackMethod=true; break;
                    case 10: BestStackMethod=true; break;
                    default: BestStackMethod=false; break;
                }
                if (BestStackMethod)
                    chkBest.Visibility=System.Windows.Visibility.Visible;
                else
                    chkBest.Visibility=System.Windows.Visibility.Collapsed;
                // The caption depends only on the method number: 2 gives Best, while 8, 9 and 10
                // give EDF.
                if (_Viewer.ZStackMethod>=8)
                {
                    // EDF
                    chkBest.Content = _Viewer.Translate("EDF","EDF");
                }
                else
                {
                    // BEST
                    chkBest.Content = _Viewer.Translate("Best","Best");
                }
            }
            else
            {
                gridZView.Visibility = Visibility.Hidden;
            }
        }

        private void sliderZStack_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_Viewer==null) return;
            // Snapping to ticks one apart keeps the value whole, so the cast does not lose a
            // fractional plane.
            int zval = (int)sliderZStack.Value;
            _Viewer.ActiveFocalPlane = zval;
            // Shows the plane's Z position with two decimals in the current culture, followed by
            // the translated micron unit.
            string zvalstr = _Viewer.CurrentFocalPlaneZPos.ToString("F2",System.Globalization.CultureInfo.CurrentCulture) + _Viewer.Translate("UnitsMicron", "µm");
            labelZPos.Content = zvalstr;
            sliderZStack.ToolTip = _Viewer.Translate("ZPlaneEq", "Z plane=") + _Viewer.ActiveFocalPlane.ToString();
            labelZPos.ToolTip = sliderZStack.ToolTip;
            // Update Best-Z or EDF
            chkBest.IsChecked = false;
        }

        private void chkBest_Click(object sender, RoutedEventArgs e)
        {
            if (_Viewer == null) return;
            int minF, maxF, Best;
            // The range is fetched again here; only Best is used, and min and max are just logged.
            _Viewer.GetFocalPlaneRange(out minF, out maxF, out Best);
            _Viewer.LogMessage("Select Z-best, p=" + Best.ToString());
            _Viewer.LogMessage("Min=" + minF.ToString() + ", Max=" + maxF.ToString());
            // Checking jumps to the best plane without moving the slider. Unchecking restores the
            // plane the slider still shows.
            if (chkBest.IsChecked.Value == true)
                _Viewer.ActiveFocalPlane = Best;
            else
                _Viewer.ActiveFocalPlane = (int)sliderZStack.Value;
        }

        private void sliderZStack_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel down (negative Delta) raises the value by one, and wheel up lowers it by one,
            // each kept within the slider's range.
            if (e.Delta < 0)
            {
                if (sliderZStack.Value < sliderZStack.Maximum) sliderZStack.Value += 1.0;
            }
            else if (e.Delta > 0)
            {
                if (sliderZStack.Value > sliderZStack.Minimum) sliderZStack.Value -= 1.0;
            }
            // Marking the event handled stops the wheel from also reaching the slider's default
            // handling or a scrolling parent.
            e.Handled = true;
        }
    }
}
