/*
 * Small holder types that pair a viewer enum value with a display name, one each for annotation
 * type, text location and text content.
 */
using System.Windows.Controls;
using NorveZo;
using System.Windows;

namespace GalveVel.Annotations
{
    public class AnnType
    {
        public AnnType(_oiAnnotationType AnnType, string AnnName){
            OIType = AnnType;
            Name = AnnName;
        }
        public _oiAnnotationType OIType { get; set; }
        public string Name { get; set; }
    }

    public class TextLoc
    {
        public _OIAnnotationTextLocation OILoc { get; set; }
        public System.Windows.Media.Imaging.BitmapSource BmpSrc { get; set; }
        public string Name { get; set; }
    }
    public class TextType
    {
        public _OIIncludeInTextAnnotation OITextType { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Marks whether this text content option is chosen.
        /// </summary>
        public bool Selected { get; set; }
    }
}
