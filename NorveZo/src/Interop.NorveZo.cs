/*
 * Declares managed bindings for a COM image-viewer control, its annotation objects and an
 * annotation collection, along with the enums and delegate types their members use. Every class
 * method here is extern with MethodCodeType.Runtime, so the CLR routes each call to the COM object
 * and no managed body runs. ViewerCntrlClass takes input and view settings from the host and
 * reports back through the dispinterface _IViewerCntrlEvents. Its added and selected events hand
 * an OIAnnotationObj to handlers together with an _OIAnnotationActions value. Native handles
 * travel as 64-bit long values tagged LONG_PTR, and every string is marshalled as a BSTR.
 */
namespace NorveZo {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Because this interface is IDispatch-only, the control raises these events through
    /// IDispatch::Invoke using the DispId numbers. A DispId that differs from the control's type
    /// library sends an event to the wrong handler or drops it.
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("DBE449C0-45E3-479F-A21D-4138F249C141")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IViewerCntrlEvents {
        
        /// <summary>
        /// hBitmap is a pointer-sized handle widened to long. Wrap it with new IntPtr(hBitmap)
        /// before passing it to GDI or WPF interop. In a 32-bit process that constructor throws
        /// OverflowException for values outside Int32 range.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void BitmapChanged([ComAliasName("NorveZo.LONG_PTR")] long hBitmap);

        /// <summary>
        /// Uses the same handle convention as BitmapChanged, applied to the preview image.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PreviewBitmapChanged([ComAliasName("NorveZo.LONG_PTR")] long hBitmap);
        
        /// <summary>
        /// pObj arrives as a COM interface reference, and action carries one of the four
        /// _OIAnnotationActions values (0 to 3) alongside it.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AnnotationObjAdded([MarshalAs(UnmanagedType.Interface)] OIAnnotationObj pObj, _OIAnnotationActions action);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AnnotationObjSelected([MarshalAs(UnmanagedType.Interface)] OIAnnotationObj pObj, _OIAnnotationActions action);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AnnotationObjChanged([MarshalAs(UnmanagedType.Interface)] OIAnnotationObj pObj);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AutoScrollChanged(bool vbActive, int tipx, int tipy, int endx, int endy);

        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ProgressEvent([In()] int mode, [In()] int val);
    }
    
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("NorveZo._IViewerCntrlEvents\0\0")]
    [Guid("75D22E00-C6E4-47AA-B0D9-3A7D666AB2A4")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public partial class ViewerCntrlClass : IViewerCntrl, ViewerCntrl, _IViewerCntrlEvents_Event {
        
        /// <summary>
        /// FCanCreate with ClassInterface None means new ViewerCntrlClass() creates the object
        /// through COM by this class's Guid and exposes only the listed interfaces.
        /// ComSourceInterfaces names the event interface in a null-separated list ended by a double
        /// null, which lets the runtime connect .NET handlers to the control's events.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void LoadWorkspace([In()] [MarshalAs(UnmanagedType.BStr)] string Filename);
        
        /// <summary>
        /// Returns the rectangle as min/max pairs through out parameters, so the caller needs no
        /// initial values.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetViewLimitsInMicrons(out double xmin, out double ymin, out double xmax, out double ymax);
        
        /// <summary>
        /// Follows the same out-parameter pattern as GetViewLimitsInMicrons, but reports the
        /// workspace rather than the current view.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetWorkspaceLimitsInMicrons(out double xmin, out double ymin, out double xmax, out double ymax);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetClientSize([In()] int width, [In()] int height);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetViewParams([In()] double xCentre, [In()] double yCentre, [In()] double ViewCalibrationX, [In()] double ViewCalibrationY);
        
        /// <summary>
        /// The window handle is passed as a long. From WinForms, Control.Handle.ToInt64() gives the
        /// matching value.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetClientWnd([In()] [ComAliasName("NorveZo.LONG_PTR")] long hWnd);
        
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Render();
        
        /// <summary>
        /// SpecialName marks this as the getter of an indexed COM property. C# cannot use
        /// parameterised properties by name, so callers invoke it as a method with the Objective
        /// index.
        /// </summary>
        [DispId(12)]
        [SpecialName()]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern double get_ObjectiveCalibrationY([In()] int Objective);
        
        /// <summary>
        /// Uses the same long-handle convention as SetClientWnd.
        /// </summary>
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetRenderTargetBitmap([In()] [ComAliasName("NorveZo.LONG_PTR")] long renderTargetBitmap);
        
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetFocalPlaneRange(out int minPlaneIndex, out int maxPlaneIndex, out int bestPlaneIndex);
        
        /// <summary>
        /// This is also an indexed-property getter. The returned BSTR is converted to a managed
        /// string, and the interop marshaller frees the native copy.
        /// </summary>
        [DispId(21)]
        [SpecialName()]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_ChannelName([In()] int index);
        
        /// <summary>
        /// The mouse methods take Int16 values, so callers must narrow int coordinates. For
        /// example, (short)40000 becomes -25536 in an unchecked context and throws
        /// OverflowException in a checked one.
        /// </summary>
        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void OnLButtonDown([In()] short wParam, [In()] short x, [In()] short y);
        
        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void OnRButtonDown([In()] short wParam, [In()] short x, [In()] short y);
        
        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void OnLButtonUp([In()] short wParam, [In()] short x, [In()] short y);
        
        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void OnRButtonUp([In()] short wParam, [In()] short x, [In()] short y);
        
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void OnMouseMove([In()] short wParam, [In()] short x, [In()] short y);
        
        /// <summary>
        /// delta is also a short. A standard wheel step of 120 fits, but larger accumulated deltas
        /// need the same narrowing as the coordinates.
        /// </summary>
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void OnMouseWheel([In()] short wParam, [In()] short delta, [In()] short x, [In()] short y);
        
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void FitToWindow([In()] bool vbPreview);
        
        /// <summary>
        /// Three ints go in, and one double comes back through the out parameter once the call
        /// returns.
        /// </summary>
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetPreviewImagePosition([In()] int x, [In()] int y, [In()] int width, out double PreviewCalibration);
        
        /// <summary>
        /// nScanpattern selects the pattern, and the four limits come back through the same
        /// out-parameter pattern as the view limits.
        /// </summary>
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetPatternLimitsInMicrons([In()] int nScanpattern, out double xmin, out double ymin, out double xmax, out double ymax);
        
        [DispId(36)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void LoadWorkspaceInfo([In()] [MarshalAs(UnmanagedType.BStr)] string Filename);
        
        [DispId(43)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void RefreshView();
    }
    
    [Guid("D8516CF2-A18C-450A-AD68-2C0B915612DA")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport()]
    public partial class OIAnnotationObjClass : IOIAnnotationObj, OIAnnotationObj {
        
        /// <summary>
        /// new OIAnnotationObjClass() creates an annotation through COM by this class's Guid. The
        /// setters take their coordinates by value.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetLinePoints(double dX1, double dY1, double dX2, double dY2);
        
        /// <summary>
        /// These are ref, not out, so C# requires all four variables to be assigned before the
        /// call, e.g. double x1 = 0, y1 = 0, x2 = 0, y2 = 0. Any values the control writes are
        /// visible to the caller afterwards.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetLinePoints(ref double dX1, ref double dY1, ref double dX2, ref double dY2);
        
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetBoundingRectangle(double dX1, double dY1, double dX2, double dY2);
        
        /// <summary>
        /// Uses the same ref convention as GetLinePoints.
        /// </summary>
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetBoundingRectangle(ref double dX1, ref double dY1, ref double dX2, ref double dY2);
        
        /// <summary>
        /// The destination is passed as an interface reference, so a separately created object such
        /// as new OIAnnotationObjClass() can serve as the target.
        /// </summary>
        [DispId(38)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void CopyTo([MarshalAs(UnmanagedType.Interface)] OIAnnotationObj pObj);
    }

    /// <summary>
    /// default(_OIMouseActions) is oiMouseNothing, since zero is the default of any enum field.
    /// </summary>
    public enum _OIMouseActions {
        
        oiMouseNothing = 0,
        
        oiMouseZoom = 1,
        
        oiMousePan = 2,
        
        oiMouseAnnotate = 3,
        
        oiMouseRotateView = 4,
    }
    
    /// <summary>
    /// The numbering skips 6. A raw int from native code can therefore cast to a value with no
    /// name, and Enum.IsDefined tells the two apart.
    /// </summary>
    public enum _oiAnnotationType {
        
        oiLine = 1,
        
        oiOval = 2,
        
        oiText = 3,
        
        oiArrow = 4,
        
        oiRectangle = 5,
        
        oiMark = 7,
    }
    
    /// <summary>
    /// The values are powers of two, so members combine with bitwise OR. For example, oiLength |
    /// oiArea | oiUserText gives 1 + 2 + 32 = 35, and (v &amp; oiArea) != 0 tests a single member.
    /// Without a Flags attribute, ToString on a combination prints the number instead of the names.
    /// </summary>
    public enum _OIIncludeInTextAnnotation {
        
        oiLength = 1,
        
        oiArea = 2,
        
        oiPerimeter = 4,
        
        oiBreadth = 8,
        
        oiUserVal = 16,
        
        oiUserText = 32,
        
        oiAnnText = 64,
    }
    
    /// <summary>
    /// The nine positions run from 1 to 9. No member has zero, so
    /// default(_OIAnnotationTextLocation) is an unnamed value.
    /// </summary>
    public enum _OIAnnotationTextLocation {
        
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
    /// These values accompany AnnotationObjAdded and AnnotationObjSelected. Because
    /// oiMouseLButtonDown is zero, an uninitialised field of this type reads as that member.
    /// </summary>
    public enum _OIAnnotationActions {
        
        oiMouseLButtonDown = 0,
        
        oiMouseLButtonUp = 1,
        
        oiMouseRButtonDown = 2,
        
        oiMouseRButtonUp = 3,
    }

    /// <summary>
    /// Each delegate's parameter list matches the same-named method of _IViewerCntrlEvents.
    /// ComVisible(false) keeps these delegates out of any type library exported from this assembly.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IViewerCntrlEvents_BitmapChangedEventHandler([ComAliasName("NorveZo.LONG_PTR")] long hBitmap);

    [ComVisible(false)]
    public delegate void _IViewerCntrlEvents_PreviewBitmapChangedEventHandler([ComAliasName("NorveZo.LONG_PTR")] long hBitmap);

    [ComVisible(false)]
    public delegate void _IViewerCntrlEvents_AnnotationObjAddedEventHandler([MarshalAs(UnmanagedType.Interface)] OIAnnotationObj pObj, _OIAnnotationActions action);

    [ComVisible(false)]
    public delegate void _IViewerCntrlEvents_AnnotationObjSelectedEventHandler([MarshalAs(UnmanagedType.Interface)] OIAnnotationObj pObj, _OIAnnotationActions action);

    [ComVisible(false)]
    public delegate void _IViewerCntrlEvents_AnnotationObjChangedEventHandler([MarshalAs(UnmanagedType.Interface)] OIAnnotationObj pObj);

    [ComVisible(false)]
    public delegate void _IViewerCntrlEvents_AutoScrollChangedEventHandler(bool vbActive, int tipx, int tipy, int endx, int endy);

    /// <summary>
    /// The name repeats Event because the event method itself is called ProgressEvent.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IViewerCntrlEvents_ProgressEventEventHandler([In()] int mode, [In()] int val);
    
    [ComImport()]
    [Guid("F2A3F156-B9E4-43F7-AAF5-7DD0A6F2C0F0")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public partial class OIAnnotationObjsClass : IOIAnnotationObjs, OIAnnotationObjs, System.Collections.IEnumerable {
        
        /// <summary>
        /// DispId -4 is DISPID_NEWENUM. The custom marshaler wraps the returned IEnumVARIANT as an
        /// IEnumerator, so foreach works through IEnumerable. Items come back as object and need a
        /// cast to OIAnnotationObj. FRestricted hides the method from script clients.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, " +
            "CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50" +
            "a3a")]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Add([In()] [MarshalAs(UnmanagedType.Interface)] OIAnnotationObj pOIAnnotationObj);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Clear();
        
        /// <summary>
        /// There are two ways to remove an entry: by int position here, or by object reference
        /// through RemoveOIAnnotationObj.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Remove([In()] int index);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void RemoveOIAnnotationObj([In()] [MarshalAs(UnmanagedType.Interface)] OIAnnotationObj pOIAnnotationObj);
        
        /// <summary>
        /// Saving and loading take a file path as a BSTR. A failing HRESULT from the control is
        /// thrown as a managed exception, typically a COMException.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SaveAnnotations([In()] [MarshalAs(UnmanagedType.BStr)] string Filename);
        
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void LoadAnnotations([In()] [MarshalAs(UnmanagedType.BStr)] string Filename);
    }
}
