/*
 * Edits the display properties of one annotation object and writes them back. The constructor
 * fills three fixed lists: shape types, text locations and text-display kinds. SetAnnObject stores
 * the target and UpdateGUI copies its text, color, font, type, line width, text location and
 * text-display flags into the controls; each combo item is built by hand, so its index equals its
 * position in the matching list. Apply reads the controls back through those indices, refreshes
 * the viewer and calls Viewer.OnAnnotationPropChange. The font button is the exception: it writes
 * to the annotation as soon as the dialog closes with OK, without waiting for Apply.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using NorveZo;
using Xceed.Wpf.Toolkit;

namespace GalveVel.Annotations
{
    /// <summary>
    /// Interaction logic for AnnotationPropsCtrl.xaml
    /// </summary>
    public partial class AnnotationPropsCtrl : UserControl
    {
        /// <summary>
        /// Owner of this control; Apply reports each change to it through OnAnnotationPropChange,
        /// and btnFont_Click refreshes its OIViewCtrl.
        /// </summary>
        private WSViewCtrl Viewer;
        /// <summary>
        /// The viewer's OIViewCtrl, captured once in the constructor; Apply calls RefreshView on it
        /// so changes become visible.
        /// </summary>
        private ViewerCntrl CylaVo;

        /// <summary>
        /// Annotation being edited. While it is null, UpdateGUI and Apply return at once, and the
        /// Fill methods use defaults such as black icons and the first entry.
        /// </summary>
        public OIAnnotationObj CurrentAnnObj;

        // Array of annotations types supported
        private List<AnnType> SupportAnnTypes;
        // Array of possible text locations
        private List<TextLoc> TextLocations;

        // Array of text types
        private List<TextType> TextTypes;
        // ==================================
        // Public Constructor
        // ==================================
        public AnnotationPropsCtrl(WSViewCtrl viewer)
        {
            // Initialize GUI
            InitializeComponent();

            // The three lists below must be filled before UpdateGUI or Apply runs, because both
            // index into them by combo position.
            Viewer = viewer;

            // Find viewer
            CylaVo = viewer.OIViewCtrl;

            // Create Array of supported annotations
            SupportAnnTypes = new List<AnnType>();

            // Create Array of possible text locations
            TextLocations = new List<TextLoc>();

            // Array of text types
            TextTypes = new List<TextType>();

            // Fill these
            BuildSupportedAnnList();
            // Each list's order becomes the item order of its combo box or list box, which Apply
            // depends on when mapping SelectedIndex back to a value.
            BuildTextLocations();
            BuildTextTypes();
        }

        // ========================================
        // Set the object to work on
        // PARAMETERS:
        //      OIAnnotationObj pObject
        // ========================================
        public void SetAnnObject(OIAnnotationObj pObj)
        {
            // Replaces the target and immediately reloads every control from it, dropping any
            // unapplied edits made for the previous object.
            CurrentAnnObj = pObj;  
            UpdateGUI();
        }

        public void UpdateGUI()
        {
            // With no object there is nothing to show, so the controls keep whatever they last
            // displayed.
            if (CurrentAnnObj == null)
            {
                return;
            }

            // Fill text data
            textText.Text = CurrentAnnObj.Text;
            // Text is the annotation's own text; UserText is the comment that the "Comment"
            // text-display flag can include.
            textComment.Text = CurrentAnnObj.UserText;

            // Convert RGB color int to normal color int
            System.Drawing.Color color = System.Drawing.ColorTranslator.FromOle((int)CurrentAnnObj.LineColor);
            // FromOle reads the stored value as BGR, so 0x000000FF gives R=255 (red). Alpha is
            // forced to 255 because the stored value holds none.
            colorPicker.SelectedColor = Color.FromArgb(255, color.R, color.G, color.B);

            // Get font info
            labelFont.Content = CurrentAnnObj.FontFamily.ToString() + ", Size=" + CurrentAnnObj.FontSize.ToString(System.Globalization.CultureInfo.CurrentCulture);
            // Shows the font name in that font, as a preview.
            labelFont.FontFamily = new System.Windows.Media.FontFamily(CurrentAnnObj.FontFamily);

            // Use list for Annotation type
            FillObjectTypeList();

            // Use list for annotation line widths
            FillLineSizes();

            // Change const text location to list
            FillTextLocations();

            // Update Text Types list to correct checking
            FillTextTypes();
        }

        // ========================================
        // Close the tool and update annotation
        // ========================================
        public void Apply()
        {
            // Without a target nothing is written and the viewer is not notified.
            if (CurrentAnnObj == null)
            {
                return;
            }

            // Set text properties
            CurrentAnnObj.Text = textText.Text;
            // The color picker's value is read without a null check, so a color must already be
            // selected when Apply runs.
            CurrentAnnObj.UserText = textComment.Text;

            // Set color
            System.Windows.Media.Color color = colorPicker.SelectedColor.Value;
            // ToOle below packs R, G and B into BGR order and ignores alpha; red (255,0,0) becomes
            // 0x0000FF, which is 255.
            System.Drawing.Color col = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);

            // Set Annotation color (read manual, its is actually RGB style, not our style)
            CurrentAnnObj.LineColor = (uint)System.Drawing.ColorTranslator.ToOle(col);
            // Both LineColor and Color receive the same BGR value.
            CurrentAnnObj.Color = CurrentAnnObj.LineColor;

            // Set Annotation type
            int iSel = cboType.SelectedIndex;
            // With no selection the first list entry, Rectangle, is used.
            if (iSel < 0)
                iSel = 0;
            // Works because FillObjectTypeList adds one combo item per SupportAnnTypes entry in
            // the same order.
            CurrentAnnObj.Type = SupportAnnTypes[iSel].OIType;

            // Set line width
            CurrentAnnObj.Linewidth = cboLineWidth.SelectedIndex + 1;

            // Set text location
            iSel = cboTextLocation.SelectedIndex;
            // With no selection the annotation keeps its current text location.
            if (iSel >= 0)
                CurrentAnnObj.TextLocation = TextLocations[iSel].OILoc;

            // Set include in text types
            int iTypeFlags = 0;
            // Each checked kind adds its enum value into one combined value. FillTextTypes reads
            // it back by testing each value with a bitwise AND; with Text and Length checked, the
            // result is oiAnnText plus oiLength.
            foreach (TextType type in TextTypes)
            {
                if (type.Selected)
                    iTypeFlags += (int)type.OITextType;
            }

            // The combined int is cast back to the flags enum the annotation stores.
            CurrentAnnObj.IncludeInTextDisplay = (NorveZo._OIIncludeInTextAnnotation)iTypeFlags;

            // Update Object type list
            FillObjectTypeList();

            // Notify OI viewer
            CylaVo.RefreshView();

            // Called after the refresh so the owner sees the already-updated object.
            Viewer.OnAnnotationPropChange(this.CurrentAnnObj);
        }


        // ===============================
        // Local methods
        // ===============================


        // ===============================
        // Build list of supported 
        // annotations
        // ===============================
        private void BuildSupportedAnnList()
        {
            // Build list of supported annotations
            SupportAnnTypes.Add(new AnnType(_oiAnnotationType.oiRectangle, GetTypeName(NorveZo._oiAnnotationType.oiRectangle)));
            // The insertion order here, Rectangle, Oval, Arrow, Line, Text, fixes the order of the
            // type combo.
            SupportAnnTypes.Add(new AnnType(_oiAnnotationType.oiOval, GetTypeName(NorveZo._oiAnnotationType.oiOval)));
            SupportAnnTypes.Add(new AnnType(_oiAnnotationType.oiArrow, GetTypeName(NorveZo._oiAnnotationType.oiArrow)));
            SupportAnnTypes.Add(new AnnType(_oiAnnotationType.oiLine, GetTypeName(NorveZo._oiAnnotationType.oiLine)));
            SupportAnnTypes.Add(new AnnType(_oiAnnotationType.oiText, GetTypeName(NorveZo._oiAnnotationType.oiText)));
        }


        // ==========================================
        // Fill local text type list
        // ==========================================
        private void BuildTextTypes()
        {
            // Order here fixes the check-box order in listTextType and the indices stored in each
            // box's Tag. The initial Selected values are replaced by the annotation's flags on
            // each FillTextTypes call.
            TextType type = new TextType();
            type.OITextType = _OIIncludeInTextAnnotation.oiAnnText;
            type.Name = "Text";
            type.Selected = true;
            TextTypes.Add(type);

            type = new TextType();
            type.OITextType = _OIIncludeInTextAnnotation.oiArea;
            type.Name = "Area";
            type.Selected = false;
            TextTypes.Add(type);

            type = new TextType();
            type.OITextType = _OIIncludeInTextAnnotation.oiBreadth;
            type.Name = "Breadth";
            type.Selected = false;
            TextTypes.Add(type);

            type = new TextType();
            type.OITextType = _OIIncludeInTextAnnotation.oiLength;
            type.Name = "Length";
            type.Selected = false;
            TextTypes.Add(type);

            type = new TextType();
            type.OITextType = _OIIncludeInTextAnnotation.oiUserText;
            type.Name = "Comment";
            type.Selected = false;
            TextTypes.Add(type);
        }


        // ==========================================
        // Fill local text locations list
        // ==========================================
        private void BuildTextLocations()
        {
            // Bottom
            TextLoc loc = new TextLoc();
            // The images are pack URIs for resources inside the GalveVel assembly.
            loc.OILoc = NorveZo._OIAnnotationTextLocation.oiTextBottom;
            // If the first image fails to load, the error text is shown in a message box and the
            // entry is still added with no image.
            try
            {
                loc.BmpSrc = new BitmapImage(new Uri("pack://application:,,,/GalveVel;Component/Images/TextLocBottom24.png", UriKind.Absolute));
            }
            catch (Exception e) //e.g. DirectoryNotFoundException
            {
                System.Windows.MessageBox.Show(e.ToString());
            }
            
            loc.Name = "Bottom";
            // The order of these Add calls, Bottom, Bottom-left, Bottom-right, Centre, Left,
            // Right, Top, Top-left, Top-right, fixes the order of the text-location combo.
            TextLocations.Add(loc);

            // Bottom left
            loc = new TextLoc();
            loc.OILoc = NorveZo._OIAnnotationTextLocation.oiTextBottomLeft;
            loc.BmpSrc = new BitmapImage(new Uri("pack://application:,,,/GalveVel;Component/Images/TextLocBL24.png", UriKind.Absolute));
            loc.Name = "Bottom-left";
            TextLocations.Add(loc);

            // Bottom right
            loc = new TextLoc();
            loc.OILoc = NorveZo._OIAnnotationTextLocation.oiTextBottomRight;
            loc.BmpSrc = new BitmapImage(new Uri("pack://application:,,,/GalveVel;Component/Images/TextLocBR24.png", UriKind.Absolute));
            loc.Name = "Bottom-right";
            TextLocations.Add(loc);

            // Center
            loc = new TextLoc();
            loc.OILoc = NorveZo._OIAnnotationTextLocation.oiTextCentre;
            loc.BmpSrc = new BitmapImage(new Uri("pack://application:,,,/GalveVel;Component/Images/TextLoCenter24.png", UriKind.Absolute));
            loc.Name = "Centre";
            TextLocations.Add(loc);

            // Left
            loc = new TextLoc();
            loc.OILoc = NorveZo._OIAnnotationTextLocation.oiTextLeft;
            loc.BmpSrc = new BitmapImage(new Uri("pack://application:,,,/GalveVel;Component/Images/TextLocLeft24.png", UriKind.Absolute));
            loc.Name = "Left";
            TextLocations.Add(loc);

            // Right
            loc = new TextLoc();
            loc.OILoc = NorveZo._OIAnnotationTextLocation.oiTextRight;
            loc.BmpSrc = new BitmapImage(new Uri("pack://application:,,,/GalveVel;Component/Images/TextLocRight24.png", UriKind.Absolute));
            loc.Name = "Right";
            TextLocations.Add(loc);

            // Top
            loc = new TextLoc();
            loc.OILoc = NorveZo._OIAnnotationTextLocation.oiTextTop;
            loc.BmpSrc = new BitmapImage(new Uri("pack://application:,,,/GalveVel;Component/Images/TextLocTop24.png", UriKind.Absolute));
            loc.Name = "Top";
            TextLocations.Add(loc);

            // Top left
            loc = new TextLoc();
            loc.OILoc = NorveZo._OIAnnotationTextLocation.oiTextTopLeft;
            loc.BmpSrc = new BitmapImage(new Uri("pack://application:,,,/GalveVel;Component/Images/TextLocTL24.png", UriKind.Absolute));
            loc.Name = "Top-left";
            TextLocations.Add(loc);

            // Top right
            loc = new TextLoc();
            loc.OILoc = NorveZo._OIAnnotationTextLocation.oiTextTopRight;
            loc.BmpSrc = new BitmapImage(new Uri("pack://application:,,,/GalveVel;Component/Images/TextLocTR24.png", UriKind.Absolute));
            loc.Name = "Top-right";
            TextLocations.Add(loc);
        }
        

        // ==========================================
        // Convert Object type to Object name
        // ==========================================
        public string GetTypeName(NorveZo._oiAnnotationType OIType)
        {
            // Gives the display name for the five supported types.
            switch (OIType)
            {
                case NorveZo._oiAnnotationType.oiRectangle: 
                    return "Rectangle";
                case NorveZo._oiAnnotationType.oiOval: 
                    return "Oval";
                case NorveZo._oiAnnotationType.oiArrow:
                    return "Arrow";
                case NorveZo._oiAnnotationType.oiText:
                    return "Text";
                case NorveZo._oiAnnotationType.oiLine:
                    return "Line";
            }
            // Any type outside the five cases is labelled "Mark".
            return "Mark";
        }


        // Fill object types into listbox
        public void FillObjectTypeList()
        {
            // Icon color and preselected type both come from the current object; with no object,
            // black and Rectangle are used.
            System.Drawing.Color color;
            _oiAnnotationType type = NorveZo._oiAnnotationType.oiRectangle;

            if (CurrentAnnObj != null)
            {
                // Convert RGB color int to normal color int
                color = System.Drawing.ColorTranslator.FromOle((int)CurrentAnnObj.LineColor);
                type = CurrentAnnObj.Type;
            }
            else
                color = System.Drawing.Color.Black;

            // Clear list first
            cboType.Items.Clear();

            // Add items
            int iSel = 0;
            // iSel starts at 0, so a type that is not in SupportAnnTypes selects the first item,
            // Rectangle.
            int i = 0;
            foreach (AnnType at in SupportAnnTypes)
            {
                // If filled then change index
                if (at.OIType == type)
                    iSel = i;
                
                // Create a stack panel
                StackPanel sp = new StackPanel();
                // Fixed row height keeps the 20–24 unit icons aligned with their labels.
                sp.Height = 32;
                sp.Orientation = Orientation.Horizontal;

                AddGraphicToStack(at.OIType, color, sp);

                Label l = new Label();
                l.Content = at.Name;
                l.VerticalAlignment = VerticalAlignment.Center;
                sp.Children.Add(l);

                cboType.Items.Add(sp);
                i++;
            }

            // Setting SelectedIndex after the rebuild selects the item matching the annotation's
            // type.
            cboType.SelectedIndex = iSel;   
        }


        // ==========================================
        // Add annotation type graphics to the 
        // provided stack panel.
        // ==========================================
        public void AddGraphicToStack(_oiAnnotationType OIAnnType, System.Drawing.Color color, StackPanel s)
        {
            // For each Type add a little visual
            switch (OIAnnType)
            {
                // Each case draws a small preview of the shape in the given color and adds it to
                // the panel, ahead of the label that callers add next.
                case NorveZo._oiAnnotationType.oiOval:
                    // Create visual
                    Ellipse elips = new Ellipse();
                    elips.StrokeThickness = 2;
                    // The stroke uses the color's own alpha; colors from FromOle carry alpha 255.
                    elips.Stroke = new SolidColorBrush (Color.FromArgb (color.A, color.R, color.G, color.B));
                    elips.Width = 20;
                    elips.Height = 20;
                    s.Children.Add(elips);
                    break;
                case NorveZo._oiAnnotationType.oiRectangle:
                    // Create visual
                    Rectangle rect = new Rectangle();
                    rect.StrokeThickness = 2;
                    rect.Stroke = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
                    rect.Width = 20;
                    rect.Height = 20;
                    s.Children.Add(rect);
                    break;
                case NorveZo._oiAnnotationType.oiText:
                    // Create visual
                    TextBlock tb = new TextBlock();
                    tb.Text = "T";
                    tb.FontFamily = new System.Windows.Media.FontFamily("Courier New");
                    tb.FontSize = 24;
                    tb.FontWeight = FontWeights.Bold;
                    tb.Foreground = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
                    tb.VerticalAlignment = VerticalAlignment.Top;
                    tb.HorizontalAlignment = HorizontalAlignment.Center;
                    // For text, the containing panel is also aligned to the top, not just the
                    // glyph.
                    s.VerticalAlignment = VerticalAlignment.Top;
                    s.Children.Add(tb);
                    break;
                case NorveZo._oiAnnotationType.oiArrow:
                    // Create visual
                    Polygon arrow = new Polygon();
                    arrow.StrokeThickness = 2;
                    arrow.Stroke = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
                    arrow.Fill = arrow.Stroke;
                    
                    // Create triangle pointer
                    double x = 0;
                    // x and y serve as the two corner coordinates; the shaft runs from (0,20) to
                    // (20,0).
                    double y = 20;

                    // Triangle helpers
                    double AH = 10; // Arrow height

                    // With x=0, y=20 and AH=10, the points are (0,20), (20,0), (10,3), (17,10),
                    // (20,0). This traces the shaft up to the tip and a filled triangular head at
                    // the top-right.
                    Point p1 = new Point(x, y);
                    Point p2 = new Point(y, x);
                    Point p3 = new Point((y - AH), (x + 3));
                    Point p4 = new Point((y - 3), AH);
                    Point p5 = new Point(y, x);

                    PointCollection points = new PointCollection();
                    points.Add(p1);
                    points.Add(p2);
                    points.Add(p3);
                    points.Add(p4);
                    points.Add(p5);

                    arrow.Points = points;
                    s.Children.Add(arrow);
                    break;
                case NorveZo._oiAnnotationType.oiLine:
                    // Create visual
                    Polygon line = new Polygon();
                    line.StrokeThickness = 2;
                    line.Stroke = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
                    line.Fill = line.Stroke;

                    // Two points give a polygon with no area, so only its stroke shows: a diagonal
                    // from bottom-left to top-right.
                    Point p11 = new Point(0, (23));
                    Point p12 = new Point((23), 0);

                    PointCollection points2 = new PointCollection();
                    points2.Add(p11);
                    points2.Add(p12);

                    line.Points = points2;

                    // Create visual
                    s.Children.Add(line);
                    break;

                // Any other type gets a 1-unit rectangle outline with no explicit size.
                default:
                    // Create visual
                    Rectangle rect2 = new Rectangle();
                    rect2.StrokeThickness = 1;
                    rect2.Stroke = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
                    s.Children.Add(rect2);
                    break;
            }        
        }

        /// <summary>
        /// Rebuilds the line-width combo with eight entries; item i-1 shows thickness i, which is
        /// the mapping Apply reverses.
        /// </summary>
        private void FillLineSizes()
        {
            System.Drawing.Color tColor;

            // The sample lines below are drawn with Brushes.Black regardless of this color.
            if (CurrentAnnObj != null)
            {
                // Convert RGB color int to normal color int
                tColor = System.Drawing.ColorTranslator.FromOle((int)CurrentAnnObj.LineColor);
            }
            else
                tColor = System.Drawing.Color.Black;

            // Clear list first
            cboLineWidth.Items.Clear();

            // Add items
            for (int i = 1; i <= 8; i++)
            {
                // Create a grid
                Grid g = new Grid();
                g.Width = 32;
                g.Height = 24;

                Line l = new Line();
                l.X1 = 0;
                l.X2 = 47;
                // A horizontal line at y=16 whose thickness equals the width it represents.
                l.Y1 = l.Y2 = 16;
                l.StrokeThickness = i;
                l.Stroke = System.Windows.Media.Brushes.Black;
                
                g.Children.Add(l);
                g.VerticalAlignment = VerticalAlignment.Center;

                StackPanel p = new StackPanel();
                p.Orientation = Orientation.Horizontal;
                p.Children.Add(g);

                Label lab = new Label();
                lab.Content = i.ToString();
                p.Children.Add(lab);
                  
                this.cboLineWidth.Items.Add(p);
            }

            // Linewidth 3 selects index 2. With no object, the combo is left without a selection.
            if (CurrentAnnObj != null)
                cboLineWidth.SelectedIndex = CurrentAnnObj.Linewidth - 1;


        }

        /// <summary>
        /// Rebuilds the text-location combo with one image and label row per TextLocations entry.
        /// It selects the entry matching the annotation's location, or the first entry, Bottom,
        /// when none matches or there is no object.
        /// </summary>
        private void FillTextLocations()
        {
            // Clear list first
            cboTextLocation.Items.Clear();

            int iSel = 0, i = 0;
            foreach (TextLoc tl in TextLocations)
            {
                // Create a stack panel
                StackPanel p = new StackPanel();
                p.Orientation = Orientation.Horizontal;

                // Create image
                Image img = new Image();
                img.Source = tl.BmpSrc;
                img.Width = 24;
                img.Height = 24;
                p.Children.Add(img);

                // Create label
                Label lab = new Label();
                lab.Content = tl.Name;
                p.Children.Add(lab);

                cboTextLocation.Items.Add(p);

                // Get the stored location
                if (CurrentAnnObj != null)
                {
                    if (tl.OILoc == CurrentAnnObj.TextLocation)
                        iSel = i;
                }

                i++;
            }

            cboTextLocation.SelectedIndex = iSel;

        }

        /// <summary>
        /// Reads CurrentAnnObj without a null check; UpdateGUI, its only caller here, has already
        /// returned when the object is null.
        /// </summary>
        private void FillTextTypes()
        {
            // Decode text types into our list
            int iTypes = (int)CurrentAnnObj.IncludeInTextDisplay;

            // Clear list first
            listTextType.Items.Clear();

            int i = 0;
            foreach (TextType tt in TextTypes)
            {
                // Create a stack panel
                StackPanel p = new StackPanel();
                p.Orientation = Orientation.Horizontal;

              
                // Create check
                CheckBox c = new CheckBox();
                // The Tag stores the list index so chk_Click can find which TextType to update.
                c.Tag = i;
                c.Click += new RoutedEventHandler(chk_Click);
                c.Content = tt.Name;
                // Sets both the stored Selected flag and the box state from the annotation's
                // flags; if the value has the oiArea bit set, "Area" starts checked. i is advanced
                // here, after Tag was set from the old value.
                c.IsChecked = (TextTypes[i++].Selected = (iTypes & (int)tt.OITextType) > 0 ? true : false);
                p.Children.Add(c);


                listTextType.Items.Add(p);
            }
        }

        /// <summary>
        /// Keeps TextTypes[].Selected in step with the check boxes, which is what Apply sums.
        /// </summary>
        private void chk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Get click object
            int iIndex = (int)((CheckBox)sender).Tag;

            // See if its actually valid.
            if (iIndex < 0)
                return;
            // Rejects any Tag outside the list before indexing.
            if (iIndex > this.TextTypes.Count - 1)
                return;

            // Ok Check the state
            TextTypes[iIndex].Selected = (bool)((CheckBox)sender).IsChecked;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Uses a Windows Forms FontDialog. On OK it writes family, size and style straight into
        /// the annotation and refreshes the viewer, so font changes take effect without Apply.
        /// </summary>
        private void btnFont_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentAnnObj == null)
                return;

            System.Windows.Forms.FontDialog frm = new System.Windows.Forms.FontDialog();
            System.Windows.Forms.DialogResult res = frm.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                CurrentAnnObj.FontFamily = frm.Font.FontFamily.Name;
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so 10.5 becomes
                // 10 and 11.5 becomes 12.
                CurrentAnnObj.FontSize = Convert.ToInt32(frm.Font.Size);
                System.Drawing.FontStyle style = frm.Font.Style;
                // The style flags become an int; Bold|Italic gives 3.
                CurrentAnnObj.FontStyle = Convert.ToInt32(style);

                labelFont.FontFamily = new System.Windows.Media.FontFamily(frm.Font.FontFamily.Name); 
                labelFont.Content = CurrentAnnObj.FontFamily + ", Size =" + CurrentAnnObj.FontSize.ToString(System.Globalization.CultureInfo.CurrentCulture);

                Viewer.OIViewCtrl.RefreshView();
                // Only the chosen font is the dialog's own; a cancelled dialog holds the shared
                // default font, which must stay.
                frm.Font.Dispose();
            }
            // Releases the dialog whether or not OK was chosen.
            frm.Dispose();
        }
    }
}
