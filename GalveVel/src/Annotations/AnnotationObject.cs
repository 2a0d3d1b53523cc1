/*
 * One grid row, filled by AnnotationListCtrl.UpdateGUI from an annotation in the viewer.
 */
using System.Windows.Controls;
using NorveZo;
using System.Windows;
using System.Windows.Markup;


namespace GalveVel.Annotations
{
    public class AnnotationObject
    {
        public int ID { get; set; }
        public string TypeName { get; set; }
        /// <summary>
        /// An icon built from the annotation's type and line colour.
        /// </summary>
        public StackPanel ShapeGraphic { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public string Text { get; set; }
        public string UserText { get; set; }
        public double LengthMicrons { get; set; }
        public double Breadth { get; set; }
        public double Area { get; set; }
    }
}
