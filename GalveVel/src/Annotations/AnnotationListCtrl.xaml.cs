/*
 * Shows the viewer's annotations as rows in the data grid and keeps the grid and the viewer in
 * step in both directions. Events from the viewer (select, change, add) and the host's
 * properties-changed event rebuild the rows through UpdateGUI and move the grid selection. Cell
 * edits, deletes and the navigation buttons write back to the viewer's annotation collection, then
 * refresh the view and save. Grid row r maps to collection position r + 1 throughout, because the
 * rows are built from positions 1 to Count. Double-click and Prev/Next recenter the viewer on the
 * chosen annotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using NorveZo;

namespace GalveVel.Annotations
{
    public partial class AnnotationListCtrl : UserControl, IComponentConnector
    {
        #region Private Member Variables
        private WSViewCtrl _WsView;
        /// <summary>
        /// Yields null when no host view is set, so every use below needs the constructor's viewer
        /// argument and its OIViewCtrl to be non-null.
        /// </summary>
        private NorveZo.ViewerCntrl NorvoLin
        {
            get { 
                if (_WsView != null)
                    return _WsView.OIViewCtrl;
                else
                    return null;
            }
        }
        /// <summary>
        /// Created by the constructor and rebuilt in place by UpdateGUI.
        /// </summary>
        List<AnnotationObject> Annotations;
        #endregion  // End of Private Member Variables

        #region Constructor
        public AnnotationListCtrl(WSViewCtrl viewer)
        {
            InitializeComponent();

            _WsView = viewer;
            Annotations = new List<AnnotationObject>();

            // These subscriptions dereference NorvoLin at once, so a null viewer or a null
            // OIViewCtrl throws here.
            NorvoLin.AnnotationObjSelected += NorvoLin_AnnotationObjSelected;
            NorvoLin.AnnotationObjChanged += NorvoLin_AnnotationObjChanged;
            NorvoLin.AnnotationObjAdded += NorvoLin_AnnotationObjAdded;
            _WsView.AnnotationPropsChanged += _WsView_AnnotationPropsChanged;
            dgAnn.CellEditEnding += dgAnn_CellEditEnding;
        }
        #endregion  // End of Constructor

        #region Event Handlers
        private void _WsView_AnnotationPropsChanged(Object sender, RoutedEventArgs e)
        {
            UpdateGUI();
        }

        private void dgAnn_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Cancelled edits are ignored; only committed text is written back to the annotation.
            if (e.EditAction == DataGridEditAction.Commit)
            {
                DataGridBoundColumn columnBinding = e.Column as DataGridBoundColumn;
                if (columnBinding != null)
                {
                    // The edited column is identified by the property path of its binding; edits
                    // in columns bound to any other property are not written back.
                    string bindingPath = (columnBinding.Binding as Binding).Path.Path;
                    if (bindingPath == "Text")
                    {
                        int indx = e.Row.GetIndex();
                        TextBox textbox = e.EditingElement as TextBox;
                        // Row index plus one addresses the matching annotation, e.g. row 0 edits
                        // position 1; the view is redrawn and the annotations are saved right
                        // away.
                        _WsView.OIViewCtrl.OIAnnotationObjs[indx+1].Text = textbox.Text;
                        _WsView.OIViewCtrl.RefreshView();
                        _WsView.SaveAnnotations();
                    }
                    else if (bindingPath == "UserText")
                    {
                        int indx = e.Row.GetIndex();
                        TextBox textbox = e.EditingElement as TextBox;
                        _WsView.OIViewCtrl.OIAnnotationObjs[indx + 1].UserText = textbox.Text;
                        _WsView.OIViewCtrl.RefreshView();
                        _WsView.SaveAnnotations();
                    }
                }
            }
        }

        private void NorvoLin_AnnotationObjSelected(NorveZo.OIAnnotationObj pObj, NorveZo._OIAnnotationActions action)
        {
            int indx = pObj.ObjIndex;
            // Converts the annotation's position to a grid row, e.g. ObjIndex 3 selects row 2.
            dgAnn.SelectedIndex = indx - 1;
        }

        private void NorvoLin_AnnotationObjChanged(NorveZo.OIAnnotationObj pObj)
        {
            // The index is read before UpdateGUI, because the rebuild resets DataContext and loses
            // the grid's selection, which is then restored.
            int indx = pObj.ObjIndex;
            UpdateGUI();
            dgAnn.SelectedIndex = indx - 1;
        }
        private void NorvoLin_AnnotationObjAdded(NorveZo.OIAnnotationObj pObj, NorveZo._OIAnnotationActions action)
        {
            int indx = pObj.ObjIndex;
            // Only an add that finishes on left-button release rebuilds the list; other add
            // actions are ignored.
            switch (action)
            {
                case _OIAnnotationActions.oiMouseLButtonUp:
                    UpdateGUI();
                    dgAnn.SelectedIndex = indx - 1;
                    break;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateGUI();
        }

        #endregion  // End of Event Handlers

        #region Public Methods
        public void UpdateGUI()
        {
            // The list object is reused, so assigning it again would be the same reference and
            // would not rebind; clearing DataContext first makes the grid pick up the rebuilt
            // rows.
            dgAnn.DataContext = null;
            Annotations.Clear();

            for (int i = 0; i < NorvoLin.OIAnnotationObjs.Count; i++)
            {
                AnnotationObject obj = new AnnotationObject();
                // The loop runs i from 0 to Count - 1 and reads positions 1 to Count, so with 3
                // annotations it reads positions 1, 2 and 3 and assigns IDs 1 to 3.
                NorveZo.OIAnnotationObj oiObj = NorvoLin.OIAnnotationObjs[i + 1];
                obj.ID = i + 1;
                obj.TypeName = oiObj.Type.ToString();
                obj.X = oiObj.XPosition;
                obj.Y = oiObj.YPosition;
                obj.Text = oiObj.Text;
                obj.UserText = oiObj.UserText;
                obj.LengthMicrons = oiObj.dMicronLength;
                obj.Breadth = oiObj.dMicronHeight;
                obj.Area = oiObj.dMicronArea;
                obj.ShapeGraphic = new StackPanel();
                obj.ShapeGraphic.Width = 24;
                obj.ShapeGraphic.Height = 24;
                obj.ShapeGraphic.Margin = new Thickness(4);
                // The stored colour is an OLE colour value; it is converted to a
                // System.Drawing.Color and copied into a WPF brush with alpha forced to 255, so
                // the icons are always opaque.
                System.Drawing.Color LineColor = System.Drawing.ColorTranslator.FromOle((int)oiObj.LineColor);
                switch (oiObj.Type)
                {
                    // Each case builds a small coloured icon of about 20 to 24 units inside the 24
                    // by 24 panel, chosen by the annotation type.
                    case _oiAnnotationType.oiOval:
                        Ellipse el = new Ellipse();
                        el.StrokeThickness = 2;
                        el.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, LineColor.R, LineColor.G, LineColor.B));
                        el.Width = 20;
                        el.Height = 20;
                        obj.ShapeGraphic.Children.Add(el);
                        break;
                    case _oiAnnotationType.oiRectangle:
                        Rectangle rect = new Rectangle();
                        rect.StrokeThickness = 2;
                        rect.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, LineColor.R, LineColor.G, LineColor.B));
                        rect.Width = 20;
                        rect.Height = 20;
                        obj.ShapeGraphic.Children.Add(rect);
                        break;
                    case _oiAnnotationType.oiText:
                        TextBlock teb = new TextBlock();
                        teb.Text = "T";
                        teb.FontFamily = new FontFamily("Courier New");
                        teb.FontSize = 24;
                        teb.FontWeight = System.Windows.FontWeights.Bold;
                        teb.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, LineColor.R, LineColor.G, LineColor.B));
                        teb.VerticalAlignment = VerticalAlignment.Top;
                        teb.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        obj.ShapeGraphic.VerticalAlignment = VerticalAlignment.Top;
                        obj.ShapeGraphic.Children.Add(teb);
                        break;
                    case _oiAnnotationType.oiArrow:
                        Polygon ar = new Polygon();
                        ar.StrokeThickness = 2;
                        ar.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, LineColor.R, LineColor.G, LineColor.B));
                        ar.Fill = ar.Stroke;
                        double minv = 0;
                        double maxv = 20.0;
                        double diff = 10;
                        // The points trace a diagonal from (0,20) to (20,0), then an arrowhead
                        // through (10,3) and (17,10) that closes at the tip (20,0), filled with
                        // the stroke colour.
                        Point P0 = new Point(minv, maxv);
                        Point P1 = new Point(maxv, minv);
                        Point P2 = new Point(maxv - diff,  minv + 3);
                        Point P3 = new Point(maxv - 3, diff);
                        Point P4 = new Point(maxv, minv);
                        PointCollection pc = new PointCollection();
                        pc.Add(P0);
                        pc.Add(P1);
                        pc.Add(P2);
                        pc.Add(P3);
                        pc.Add(P4);
                        ar.Points = pc;
                        obj.ShapeGraphic.Children.Add(ar);
                        break;
                    case _oiAnnotationType.oiLine:
                        Polygon line = new Polygon();
                        line.StrokeThickness = 2;
                        line.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, LineColor.R, LineColor.G, LineColor.B));
                        line.Fill = line.Stroke;
                        // A two-point polygon draws a single diagonal stroke across the 24-unit
                        // panel.
                        Point L1 = new Point(0, 23);
                        Point L2 = new Point(23, 0);
                        PointCollection pol = new PointCollection();
                        pol.Add(L1);
                        pol.Add(L2);
                        line.Points = pol;
                        obj.ShapeGraphic.Children.Add(line);
                        break;
                    default:
                        // Unlisted types get a thin rectangle with no explicit size.
                        Rectangle rectDefault = new Rectangle();
                        rectDefault.StrokeThickness = 1;
                        rectDefault.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, LineColor.R, LineColor.G, LineColor.B));
                        obj.ShapeGraphic.Children.Add(rectDefault);
                        break;
                }
                Annotations.Add(obj);
            }
            dgAnn.DataContext = Annotations;
        }

        private void dgAnn_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            int indx = dgAnn.SelectedIndex;
            // Nothing happens when no row is selected.
            if (indx < 0)
                return;
            RelocateToIndex(indx);
        }

        public void RelocateToIndex(int index)
        {
            // The row index is converted to a collection position by adding one.
            NorveZo.OIAnnotationObj obj = _WsView.OIViewCtrl.OIAnnotationObjs[index + 1];
            double x1 = obj.XPosition;
            double y1 = obj.YPosition;
            // The end point starts equal to the position, so if GetLinePoints leaves it unchanged
            // the midpoint is the annotation's own position.
            double x2 = x1;
            double y2 = y1;
            obj.GetLinePoints(ref x1, ref y1, ref x2, ref y2);
            // The view is centred on the midpoint of the two points, e.g. (100,40) and (300,80)
            // give (200,60); passing the current calibration back keeps the zoom and changes only
            // the centre.
            double newx = (x1 + x2) / 2.0;
            double newy = (y1 + y2) / 2.0;
            _WsView.OIViewCtrl.SetViewParams(newx, newy, _WsView.OIViewCtrl.ViewCalibrationX, _WsView.OIViewCtrl.ViewCalibrationY);

        }

        /// <summary>
        /// Deletes all annotations, but only after the user confirms with OK.
        /// </summary>
        private void btnAnnDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult btn = MessageBox.Show("Are you sure you want to delete all annoations?", "Delete All", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
            if (btn == MessageBoxResult.OK)
            {
                // After deletion the view is redrawn and the grid rebuilt, so the grid shows no
                // stale rows.
                _WsView.DeleteAllAnnotations();
                _WsView.OIViewCtrl.RefreshView();
                UpdateGUI();
            }  

        }

        private void btnAnnDel_Click(object sender, RoutedEventArgs e)
        {
            int indx = dgAnn.SelectedIndex;
            if (indx < 0)
                return;
            try { 
                // Any exception from the removal is swallowed; the view is still refreshed, saved
                // and rebuilt, so the grid shows whatever the collection then holds.
                _WsView.OIViewCtrl.OIAnnotationObjs.RemoveOIAnnotationObj(_WsView.OIViewCtrl.OIAnnotationObjs[indx + 1]);
            }
            catch 
            {
            }
            _WsView.OIViewCtrl.RefreshView();
            _WsView.SaveAnnotations();
            UpdateGUI();
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            int indx = dgAnn.SelectedIndex;
            // Returns when nothing is selected (-1) or the first row is selected (0), since there
            // is no earlier row.
            if (indx < 1)
                return;
             
            dgAnn.SelectedIndex = indx - 1;
            RelocateToIndex(indx-1);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (_WsView.OIViewCtrl.OIAnnotationObjs.Count < 1)
                return;
            int indx = dgAnn.SelectedIndex;
            // With no selection, navigation starts at the first row; otherwise it moves one row
            // forward.
            if (indx < 0)
                indx = 0;
            else
                indx++;
            // Stops at the end, e.g. with 3 annotations and row 2 selected, index 3 is out of
            // range and nothing changes.
            if (indx >= _WsView.OIViewCtrl.OIAnnotationObjs.Count)
                return;
            dgAnn.SelectedIndex = indx;
            RelocateToIndex(indx);
        }
        #endregion  // End of Public Methods
    }
}
