// The dispatch ids given here (the collection's 0 and 1, and those from 101 on) are for members that
// GalveVel calls and that no other file declares: they have to match the viewer's type library.
namespace NorveZo {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Lets callers write new ViewerCntrl(): the CoClass attribute makes the compiler create a
    /// ViewerCntrlClass and return it as this interface. The interface joins the viewer's
    /// properties and its events in one reference. Casting a COM object to it asks that object for
    /// the Guid given here.
    /// </summary>
    [ComImport()]
    [Guid("4366029C-9FB2-433C-900E-4148FF944F4D")]
    [CoClass(typeof(ViewerCntrlClass))]
    public interface ViewerCntrl : IViewerCntrl, _IViewerCntrlEvents_Event {
    }

    /// <summary>
    /// Marks these as COM connection-point events. ComEventInterface names _IViewerCntrlEvents as
    /// the source interface and _IViewerCntrlEvents_EventProvider as the class the runtime uses to
    /// connect handlers to it. FHidden and ComVisible(false) keep this .NET-only shape out of the
    /// type library and away from COM callers.
    /// </summary>
    [ComEventInterface(typeof(_IViewerCntrlEvents), typeof(_IViewerCntrlEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IViewerCntrlEvents_Event {
        /// <summary>
        /// Each event here has an explicit implementation in the event provider, whose add and
        /// remove forward to that provider's add_ and remove_ methods, so adding or renaming an
        /// event means changing both files.
        /// </summary>
        event _IViewerCntrlEvents_BitmapChangedEventHandler BitmapChanged;
        event _IViewerCntrlEvents_PreviewBitmapChangedEventHandler PreviewBitmapChanged;
        event _IViewerCntrlEvents_AnnotationObjAddedEventHandler AnnotationObjAdded;
        event _IViewerCntrlEvents_AnnotationObjSelectedEventHandler AnnotationObjSelected;
        event _IViewerCntrlEvents_AnnotationObjChangedEventHandler AnnotationObjChanged;
        event _IViewerCntrlEvents_AutoScrollChangedEventHandler AutoScrollChanged;
        event _IViewerCntrlEvents_ProgressEventEventHandler ProgressEvent;
    }

    /// <summary>
    /// Objects of this type come back from the indexer of OIAnnotationObjs; the CoClass attribute
    /// also lets new OIAnnotationObj() create an OIAnnotationObjClass.
    /// </summary>
    [ComImport()]
    [Guid("04D6E77C-3029-46F5-AB14-D52AAD63E912")]
    [CoClass(typeof(OIAnnotationObjClass))]
    public interface OIAnnotationObj : IOIAnnotationObj {
    }

    /// <summary>
    /// This is the type of the collection that the viewer's OIAnnotationObjs property returns; new
    /// OIAnnotationObjs() would create an OIAnnotationObjsClass through the CoClass attribute.
    /// </summary>
    [ComImport()]
    [Guid("38193AEC-3988-4249-AD8C-BCE086946379")]
    [CoClass(typeof(OIAnnotationObjsClass))]
    public interface OIAnnotationObjs : IOIAnnotationObjs {
    }

    public partial interface IViewerCntrl {
        /// <summary>
        /// A call through IDispatch asks for this member by the id 101, not by the name Zoom.
        /// ViewerCntrlClass repeats ids 101 to 120 for the same members, so the two lists have to
        /// change together.
        /// </summary>
        [DispId(101)]
        double Zoom { get; set; }

        [DispId(102)]
        double ViewCalibrationX { get; }

        [DispId(103)]
        double ViewCalibrationY { get; }

        [DispId(104)]
        double MaxZoomFactor { get; set; }

        /// <summary>
        /// NumberOfFocalPlanes is read-only while ViewFocalPlane can also be set; this code gives
        /// no range for the plane number, so which values are valid is up to the viewer.
        /// </summary>
        [DispId(105)]
        int NumberOfFocalPlanes { get; }

        [DispId(106)]
        int ViewFocalPlane { get; set; }

        [DispId(107)]
        int ZStackMethod { get; }

        [DispId(108)]
        double CurrentFocalPlaneZPos { get; }

        [DispId(109)]
        bool IsWorkspaceLoaded { get; }

        /// <summary>
        /// ShowAPreviewWindow, ShowAnnotations, EnableAutoScrolling, MouseAction, OIAnnotationType
        /// and UseWorkspaceInfo have setters only, so their current value can't be read back
        /// through this interface; a caller that needs it has to keep its own copy.
        /// </summary>
        [DispId(110)]
        bool ShowAPreviewWindow { set; }

        [DispId(111)]
        bool ShowAnnotations { set; }

        [DispId(112)]
        bool EnableAutoScrolling { set; }

        /// <summary>
        /// Unlike the neighbouring switches, this one also has a getter, so its state can be read
        /// back from the viewer.
        /// </summary>
        [DispId(113)]
        bool EnableAnnotationEditing { get; set; }

        [DispId(114)]
        _OIMouseActions MouseAction { set; }

        [DispId(115)]
        _oiAnnotationType OIAnnotationType { set; }

        /// <summary>
        /// MarshalAs(Interface) takes the returned COM interface pointer as is and wraps it in a
        /// runtime callable wrapper typed as OIAnnotationObjs.
        /// </summary>
        [DispId(116)]
        OIAnnotationObjs OIAnnotationObjs { [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(117)]
        double ObjectiveMag { get; }

        /// <summary>
        /// The viewer returns a BSTR, which the marshaller copies into a .NET string and then
        /// frees.
        /// </summary>
        [DispId(118)]
        string ObjectiveName { [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(119)]
        bool UseWorkspaceInfo { set; }

        [DispId(120)]
        int NumberOfScanPatterns { get; }
    }

    /// <summary>
    /// The collection's indexer is 1-based, as the viewer numbers its annotation objects.
    /// </summary>
    public partial interface IOIAnnotationObjs {
        /// <summary>
        /// Count and the indexer use ids 1 and 0, here and in OIAnnotationObjsClass; 0 is
        /// DISPID_VALUE, the default member that a late-bound client reaches when it indexes the
        /// collection directly.
        /// </summary>
        [DispId(1)]
        int Count { get; }

        /// <summary>
        /// Because numbering starts at 1, a loop over every object runs the index from 1 to Count
        /// inclusive: with Count 3 it reads 1, 2 and 3, while a loop from 0 to Count - 1 would ask
        /// for 0 and never reach the third.
        /// </summary>
        [DispId(0)]
        OIAnnotationObj this[[In()] int index] { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    public partial interface IOIAnnotationObj {
        /// <summary>
        /// Ids 101 to 118 repeat one for one in OIAnnotationObjClass, so the two declarations
        /// change together.
        /// </summary>
        [DispId(101)]
        int ObjIndex { get; }

        [DispId(102)]
        _oiAnnotationType Type { get; set; }

        /// <summary>
        /// XPosition, YPosition and the three measures after them declare no setter, so .NET code
        /// can read them but cannot change them.
        /// </summary>
        [DispId(103)]
        double XPosition { get; }

        [DispId(104)]
        double YPosition { get; }

        [DispId(105)]
        double dMicronLength { get; }

        [DispId(106)]
        double dMicronHeight { get; }

        [DispId(107)]
        double dMicronArea { get; }

        /// <summary>
        /// Text and UserText travel as BSTRs in both directions. A set copies the .NET string into
        /// a BSTR for the call; a get copies the returned BSTR into a .NET string and frees it.
        /// </summary>
        [DispId(108)]
        string Text { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(109)]
        string UserText { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(110)]
        string FontFamily { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// The three colours are plain 32-bit unsigned values, and these declarations fix no
        /// channel order.
        /// </summary>
        [DispId(111)]
        uint LineColor { get; set; }

        [DispId(112)]
        uint Color { get; set; }

        [DispId(113)]
        uint BackgroundColor { get; set; }

        [DispId(114)]
        int FontSize { get; set; }

        [DispId(115)]
        int FontStyle { get; set; }

        [DispId(116)]
        int Linewidth { get; set; }

        /// <summary>
        /// TextLocation and IncludeInTextDisplay take the viewer's enums, which are marshalled as
        /// their underlying integers.
        /// </summary>
        [DispId(117)]
        _OIAnnotationTextLocation TextLocation { get; set; }

        [DispId(118)]
        _OIIncludeInTextAnnotation IncludeInTextDisplay { get; set; }
    }

    public partial class OIAnnotationObjsClass {
        /// <summary>
        /// Each member is virtual extern with InternalCall and MethodCodeType.Runtime: it has no
        /// body in C#, and the runtime supplies one, so nothing here can be stepped into or changed
        /// in source. Ids 1 and 0 must stay equal to those in IOIAnnotationObjs.
        /// </summary>
        [DispId(1)]
        public virtual extern int Count { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0)]
        public virtual extern OIAnnotationObj this[[In()] int index] { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    public partial class OIAnnotationObjClass {
        /// <summary>
        /// Mirrors IOIAnnotationObj member for member, with the same ids from 101 to 118 and the
        /// same marshalling, so the class and the interface have to change together.
        /// </summary>
        [DispId(101)]
        public virtual extern int ObjIndex { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(102)]
        public virtual extern _oiAnnotationType Type { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(103)]
        public virtual extern double XPosition { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(104)]
        public virtual extern double YPosition { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(105)]
        public virtual extern double dMicronLength { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(106)]
        public virtual extern double dMicronHeight { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(107)]
        public virtual extern double dMicronArea { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(108)]
        public virtual extern string Text { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(109)]
        public virtual extern string UserText { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(110)]
        public virtual extern string FontFamily { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(111)]
        public virtual extern uint LineColor { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(112)]
        public virtual extern uint Color { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(113)]
        public virtual extern uint BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(114)]
        public virtual extern int FontSize { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(115)]
        public virtual extern int FontStyle { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(116)]
        public virtual extern int Linewidth { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(117)]
        public virtual extern _OIAnnotationTextLocation TextLocation { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(118)]
        public virtual extern _OIIncludeInTextAnnotation IncludeInTextDisplay { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
    }

    public partial class ViewerCntrlClass {
        /// <summary>
        /// Mirrors IViewerCntrl with the same ids from 101 to 120, including the same setter-only
        /// properties.
        /// </summary>
        [DispId(101)]
        public virtual extern double Zoom { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(102)]
        public virtual extern double ViewCalibrationX { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(103)]
        public virtual extern double ViewCalibrationY { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(104)]
        public virtual extern double MaxZoomFactor { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(105)]
        public virtual extern int NumberOfFocalPlanes { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(106)]
        public virtual extern int ViewFocalPlane { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(107)]
        public virtual extern int ZStackMethod { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(108)]
        public virtual extern double CurrentFocalPlaneZPos { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(109)]
        public virtual extern bool IsWorkspaceLoaded { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(110)]
        public virtual extern bool ShowAPreviewWindow { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(111)]
        public virtual extern bool ShowAnnotations { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(112)]
        public virtual extern bool EnableAutoScrolling { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(113)]
        public virtual extern bool EnableAnnotationEditing { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(114)]
        public virtual extern _OIMouseActions MouseAction { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(115)]
        public virtual extern _oiAnnotationType OIAnnotationType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(116)]
        public virtual extern OIAnnotationObjs OIAnnotationObjs { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(117)]
        public virtual extern double ObjectiveMag { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(118)]
        public virtual extern string ObjectiveName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(119)]
        public virtual extern bool UseWorkspaceInfo { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(120)]
        public virtual extern int NumberOfScanPatterns { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        /// <summary>
        /// The seven events have no body either. Subscribing goes through the ComEventInterface on
        /// _IViewerCntrlEvents_Event, whose provider connects a sink to the viewer's connection
        /// point.
        /// </summary>
        public virtual extern event _IViewerCntrlEvents_BitmapChangedEventHandler BitmapChanged;
        public virtual extern event _IViewerCntrlEvents_PreviewBitmapChangedEventHandler PreviewBitmapChanged;
        public virtual extern event _IViewerCntrlEvents_AnnotationObjAddedEventHandler AnnotationObjAdded;
        public virtual extern event _IViewerCntrlEvents_AnnotationObjSelectedEventHandler AnnotationObjSelected;
        public virtual extern event _IViewerCntrlEvents_AnnotationObjChangedEventHandler AnnotationObjChanged;
        public virtual extern event _IViewerCntrlEvents_AutoScrollChangedEventHandler AutoScrollChanged;
        public virtual extern event _IViewerCntrlEvents_ProgressEventEventHandler ProgressEvent;
    }
}
