/*
 * Draws a visual overlay on the control's canvas: a small gradient-filled circle placed from the
 * control's size, and four blue L-shaped marks at the corners. The shapes are created once in the
 * constructor, then styled, positioned and added to the canvas when the control loads. Corner
 * marks take their positions from the width and height read at load time, while the circle's
 * margin is recomputed again on size and visibility changes.
 */
namespace GalveVel
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;

    /// <summary>
    /// Interaction logic for AutoScrollCtrl.xaml
    /// </summary>
    public partial class AutoScrollCtrl : UserControl
    {
        /// <summary>
        /// Circle shown over the canvas; its position is set only through its Margin.
        /// </summary>
        Ellipse elliTop;
        /// <summary>
        /// Corner marks, each a three-point L: top-left, bottom-left, top-right and bottom-right.
        /// </summary>
        Polyline pTL;
        Polyline pBL;
        Polyline pTR;
        Polyline pBR;
        Polyline xhair;

        /// <summary>
        /// The shapes are built here so each handler below works on the same instances.
        /// </summary>
        public AutoScrollCtrl()
        {
            this.InitializeComponent();

            pTL = new Polyline();
            pBL = new Polyline();
            pTR = new Polyline();
            pBR = new Polyline();
            xhair = new Polyline();
            elliTop = new Ellipse();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Draw ellipsis at top of control
            elliTop.Stroke = Brushes.Blue;
            elliTop.StrokeThickness = 1.0;
            elliTop.Opacity = 0.9;
            elliTop.Width = 12;
            elliTop.Height = 12;
            elliTop.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            elliTop.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            // Without hit testing, mouse input passes through the circle to elements beneath it.
            elliTop.IsHitTestVisible = false;

            // SET UP ELLIPS BRUSH
            Point gStartPoint = new Point(0.5, 0.0);
            // Vertical gradient: black at the top edge fading to light blue at the bottom.
            Point gEndPoint = new Point(0.5, 1.0);
            GradientStop gBlack = new GradientStop(Colors.Black, 0.0);
            GradientStop gBlue = new GradientStop(Color.FromArgb(255, 67, 183, 249), 1.0);
            GradientStopCollection gCollection = new GradientStopCollection();
            gCollection.Add(gBlack);
            gCollection.Add(gBlue);
            elliTop.Fill = new LinearGradientBrush(gCollection, gStartPoint, gEndPoint);

            // Draw L at corners of control
            // TOP LEFT
            double dMarkLength = 16;
            // Read once here, so corner marks stay where the load-time size put them.
            double H = this.ActualHeight;
            double W = this.ActualWidth;
            pTL.Points = new PointCollection();
            pTL.Points.Add(new Point(0.0, dMarkLength));
            pTL.Points.Add(new Point(0.0, 0.0));
            pTL.Points.Add(new Point(dMarkLength, 0.0));
            pTL.Stroke = Brushes.Blue;
            pTL.StrokeThickness = 2.0;
            pTL.Opacity = 0.7;
            // BOTTOM LEFT
            pBL.Points = new PointCollection();
            pBL.Points.Add(new Point(0.0, H - dMarkLength));
            pBL.Points.Add(new Point(0.0, H));
            pBL.Points.Add(new Point(dMarkLength, H));
            pBL.Stroke = Brushes.Blue;
            pBL.StrokeThickness = 2.0;
            pBL.Opacity = 0.7;
            // TOP RIGHT
            pTR.Points = new PointCollection();
            pTR.Points.Add(new Point(W, dMarkLength));
            pTR.Points.Add(new Point(W, 0.0));
            pTR.Points.Add(new Point(W - dMarkLength, 0.0));
            pTR.Stroke = Brushes.Blue;
            pTR.StrokeThickness = 2.0;
            pTR.Opacity = 0.7;
            // BOTTOM RIGHT
            pBR.Points = new PointCollection();
            // For W=200, H=100 the points are (200,84), (200,100), (184,100): a 16-unit L in the
            // bottom-right corner.
            pBR.Points.Add(new Point(W, H - dMarkLength));
            pBR.Points.Add(new Point(W, H));
            pBR.Points.Add(new Point(W - dMarkLength, H));
            pBR.Stroke = Brushes.Blue;
            pBR.StrokeThickness = 2.0;
            pBR.Opacity = 0.7;

            // PREP CONTROLS
            canvas.Children.Clear();
            canvas.Children.Add(elliTop);
            canvas.Children.Add(pTL);
            canvas.Children.Add(pBL);
            canvas.Children.Add(pTR);
            canvas.Children.Add(pBR);

            // SET MARGINS
            elliTop.Margin = new Thickness((this.ActualWidth - elliTop.ActualWidth) / 2.0, (this.ActualHeight - elliTop.ActualHeight) / 2.0, 0, 0);
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // For a 200 by 100 control and a 12-unit circle, the margin is (94, 44).
            elliTop.Margin = new Thickness((this.ActualWidth - elliTop.ActualWidth) / 2.0, (this.ActualHeight - elliTop.ActualHeight) / 2.0, 0, 0);
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same centring as on resize, so the circle is re-placed when the control is shown.
            elliTop.Margin = new Thickness((this.ActualWidth - elliTop.ActualWidth) / 2.0, (this.ActualHeight - elliTop.ActualHeight) / 2.0, 0, 0);
        }
    }
}
