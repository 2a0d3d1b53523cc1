/*
 * Draws a marker on a grid: a small crosshair at its centre plus corner brackets drawn as
 * polylines. The grid's SizeChanged handler recomputes the line and bracket points from the grid's
 * actual size, and ShowCorners shows or hides the four corner brackets.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalveVel
{
    public partial class SlideMarkerCtrl : UserControl
    {
        /// <summary>
        /// Each crosshair arm reaches this far from the centre, and each corner bracket arm has
        /// this length.
        /// </summary>
        public double _dLength = 5.0; // length of the corner indicators


        public SlideMarkerCtrl()
        {
            InitializeComponent();
        }

        public void DrawMarker()
        {



        }

        public void ShowCorners(bool bShow)
        {
            // toggle the corner marker visibility
            polyUL.Visibility = bShow ? Visibility.Visible : Visibility.Hidden;
            polyUR.Visibility = bShow ? Visibility.Visible : Visibility.Hidden;
            polyLL.Visibility = bShow ? Visibility.Visible : Visibility.Hidden;
            polyLR.Visibility = bShow ? Visibility.Visible : Visibility.Hidden;
        }


        private void gridMarker_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // resize the marker to match the grid

            // cross hairs first

            lineCrossH.X1 = gridMarker.ActualWidth / 2.0 - _dLength;
            lineCrossH.X2 = gridMarker.ActualWidth / 2.0 + _dLength;
            lineCrossH.Y1 = gridMarker.ActualHeight / 2.0;
            lineCrossH.Y2 = gridMarker.ActualHeight / 2.0;

            lineCrossV.X1 = gridMarker.ActualWidth / 2.0;
            lineCrossV.X2 = gridMarker.ActualWidth / 2.0;
            lineCrossV.Y1 = gridMarker.ActualHeight / 2.0 - _dLength;
            lineCrossV.Y2 = gridMarker.ActualHeight / 2.0 + _dLength;

            // corner markers

            double dRight = gridMarker.ActualWidth - 1.0;
            double dBottom = gridMarker.ActualHeight - 1.0;

            // upper right
            PointCollection urPoints = new PointCollection();
            urPoints.Add(new Point(dRight - _dLength, 0));
            urPoints.Add(new Point(dRight, 0));
            urPoints.Add(new Point(dRight, _dLength));
            polyUR.Points = urPoints;

            PointCollection lrPoints = new PointCollection();
            lrPoints.Add(new Point(dRight - _dLength, dBottom));
            lrPoints.Add(new Point(dRight, dBottom));
            lrPoints.Add(new Point(dRight, dBottom - _dLength));
            polyLR.Points = lrPoints;

            PointCollection llPoints = new PointCollection();
            llPoints.Add(new Point(0, dBottom - _dLength));
            llPoints.Add(new Point(0, dBottom));
            llPoints.Add(new Point(_dLength, dBottom));
            polyLL.Points = llPoints;



        }
    }
}
