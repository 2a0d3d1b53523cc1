namespace NorveZo
{
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Diagnostics.Eventing;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using System.Security;
    using System.Security.Permissions;
    
    
    /// <summary>
    /// Delegates in this file are embedded COM event types of the viewer; the GUID and type name
    /// must match its type library for the event sink to connect.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("cdd5e79d-c982-4710-8d48-30086fb8b36c", "NorveZo._IViewerCntrlEvents_AnnotationObjAddedEventHandler")]
    public delegate void _IViewerCntrlEvents_AnnotationObjAddedEventHandler([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] OIAnnotationObj pObj, _OIAnnotationActions action);
    
    [System.Runtime.InteropServices.TypeIdentifierAttribute("cdd5e79d-c982-4710-8d48-30086fb8b36c", "NorveZo._IViewerCntrlEvents_AnnotationObjChangedEventHandler")]
    public delegate void _IViewerCntrlEvents_AnnotationObjChangedEventHandler([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] OIAnnotationObj pObj);
    
    [System.Runtime.InteropServices.TypeIdentifierAttribute("cdd5e79d-c982-4710-8d48-30086fb8b36c", "NorveZo._IViewerCntrlEvents_AnnotationObjSelectedEventHandler")]
    public delegate void _IViewerCntrlEvents_AnnotationObjSelectedEventHandler([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] OIAnnotationObj pObj, _OIAnnotationActions action);
    
    [System.Runtime.InteropServices.TypeIdentifierAttribute("cdd5e79d-c982-4710-8d48-30086fb8b36c", "NorveZo._IViewerCntrlEvents_AutoScrollChangedEventHandler")]
    public delegate void _IViewerCntrlEvents_AutoScrollChangedEventHandler(bool vbAcive, int tipx, int tipy, int endx, int endy);
    
    /// <summary>
    /// The bitmap arrives as a 64-bit integer handle rather than a managed image, so any conversion
    /// to a WPF image happens in the handler.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("cdd5e79d-c982-4710-8d48-30086fb8b36c", "NorveZo._IViewerCntrlEvents_BitmapChangedEventHandler")]
    public delegate void _IViewerCntrlEvents_BitmapChangedEventHandler(long hBitmap);
    
    [System.Runtime.InteropServices.TypeIdentifierAttribute("cdd5e79d-c982-4710-8d48-30086fb8b36c", "NorveZo._IViewerCntrlEvents_PreviewBitmapChangedEventHandler")]
    public delegate void _IViewerCntrlEvents_PreviewBitmapChangedEventHandler(long hBitmap);
    
    [System.Runtime.InteropServices.TypeIdentifierAttribute("cdd5e79d-c982-4710-8d48-30086fb8b36c", "NorveZo._IViewerCntrlEvents_ProgressEventEventHandler")]
    public delegate void _IViewerCntrlEvents_ProgressEventEventHandler([System.Runtime.InteropServices.InAttribute()] int mode, [System.Runtime.InteropServices.InAttribute()] int val);

    /// <summary>
    /// Reports which mouse button event triggered an annotation add or select callback.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("cdd5e79d-c982-4710-8d48-30086fb8b36c", "NorveZo._OIAnnotationActions")]
    public enum _OIAnnotationActions
    {
        oiMouseLButtonDown = 0,
        oiMouseLButtonUp = 1,
        oiMouseRButtonDown = 2,
        oiMouseRButtonUp = 3,
    }
    
    /// <summary>
    /// Numbering starts at 1, so 0 is not a valid location; the values follow a left, centre, right
    /// order, then top and bottom rows.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("cdd5e79d-c982-4710-8d48-30086fb8b36c", "NorveZo._OIAnnotationTextLocation")]
    public enum _OIAnnotationTextLocation
    {
        oiTextLeft = 1,
        oiTextCentre = 2,
        oiTextRight = 3,
        oiTextTopLeft = 4,
        oiTextTop = 5,
        oiTextTopRight = 6,
        oiTextBottomLeft = 7,
        oiTextBottom = 8,
        oiTextBottomRight = 9,
    }
    
    /// <summary>
    /// Values are powers of two so they can be combined with bitwise OR; for example Length plus
    /// Area is 1 | 2 = 3, and AnnText alone is 64.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("cdd5e79d-c982-4710-8d48-30086fb8b36c", "NorveZo._OIIncludeInTextAnnotation")]
    public enum _OIIncludeInTextAnnotation
    {
        oiLength = 1,
        oiArea = 2,
        oiPerimeter = 4,
        oiBreadth = 8,
        oiUserVal = 16,
        oiUserText = 32,
        oiAnnText = 64,
    }

    
    /// <summary>
    /// Values are passed as integers to the viewer, so they must keep the numbers its type library
    /// defines.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("cdd5e79d-c982-4710-8d48-30086fb8b36c", "NorveZo._OIMouseActions")]
    public enum _OIMouseActions
    {
        
        oiMouseNothing = 0,
        
        oiMouseZoom = 1,
        
        oiMousePan = 2,
        
        oiMouseAnnotate = 3,
        
        oiMouseRotateView = 4,
    }
    
    /// <summary>
    /// Numbering skips 6, so casting that integer gives a value with no named member here.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("cdd5e79d-c982-4710-8d48-30086fb8b36c", "NorveZo._oiAnnotationType")]
    public enum _oiAnnotationType
    {
        
        oiLine = 1,
        
        oiOval = 2,
        
        oiText = 3,
        
        oiArrow = 4,

        oiRectangle = 5,
        
        oiMark = 7,
    }

}
