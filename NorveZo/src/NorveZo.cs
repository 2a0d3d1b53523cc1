#pragma warning disable CS1591

namespace NorveZo
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Sink helper for the event interface _IViewerCntrlEvents
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IViewerCntrlEvents_SinkHelper : _IViewerCntrlEvents
    {
        /// <summary>
        /// There is one delegate per event. Each starts null and is invoked only by the callback of
        /// the same name, so an event with no delegate assigned is dropped without error.
        /// </summary>
        public _IViewerCntrlEvents_BitmapChangedEventHandler m_BitmapChangedDelegate;
        public _IViewerCntrlEvents_PreviewBitmapChangedEventHandler m_PreviewBitmapChangedDelegate;
        public _IViewerCntrlEvents_AnnotationObjAddedEventHandler m_AnnotationObjAddedDelegate;
        public _IViewerCntrlEvents_AnnotationObjSelectedEventHandler m_AnnotationObjSelectedDelegate;
        public _IViewerCntrlEvents_AnnotationObjChangedEventHandler m_AnnotationObjChangedDelegate;
        public _IViewerCntrlEvents_AutoScrollChangedEventHandler m_AutoScrollChangedDelegate;
        public _IViewerCntrlEvents_ProgressEventEventHandler m_ProgressEventDelegate;
        /// <summary>
        /// Set to zero on construction and never read inside this class, so any other value must be
        /// stored by code outside it.
        /// </summary>
        public int m_dwCookie;

        public void BitmapChanged(long hBitmap)
        {
            // The null test lets the control raise this event before anyone subscribes. Without
            // it, the call would throw a NullReferenceException back into the control.
            if (m_BitmapChangedDelegate != null) m_BitmapChangedDelegate(hBitmap);
        }

        public void PreviewBitmapChanged(long hBitmap)
        {
            if (m_PreviewBitmapChangedDelegate != null) m_PreviewBitmapChangedDelegate(hBitmap);
        }

        public void AnnotationObjAdded(NorveZo.OIAnnotationObj pObj, NorveZo._OIAnnotationActions action)
        {
            if (m_AnnotationObjAddedDelegate != null) m_AnnotationObjAddedDelegate(pObj, action);
        }

        public void AnnotationObjSelected(NorveZo.OIAnnotationObj pObj, NorveZo._OIAnnotationActions action)
        {
            if (m_AnnotationObjSelectedDelegate != null) m_AnnotationObjSelectedDelegate(pObj, action);
        }

        public void AnnotationObjChanged(NorveZo.OIAnnotationObj pObj)
        {
            if (m_AnnotationObjChangedDelegate != null) m_AnnotationObjChangedDelegate(pObj);
        }

        /// <summary>
        /// The flag and both coordinate pairs are passed through unchanged and in the same order.
        /// </summary>
        public void AutoScrollChanged(bool vbActive, int tipx, int tipy, int endx, int endy)
        {
            if (m_AutoScrollChangedDelegate != null) m_AutoScrollChangedDelegate(vbActive, tipx, tipy, endx, endy);
        }

        public void ProgressEvent(int mode, int val)
        {
            if (m_ProgressEventDelegate != null) m_ProgressEventDelegate(mode, val);
        }

        /// <summary>
        /// Internal, so only code in this assembly can create a sink. The assignments repeat the
        /// defaults the runtime already gives these fields.
        /// </summary>
        internal _IViewerCntrlEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_BitmapChangedDelegate = null;
            m_PreviewBitmapChangedDelegate = null;
            m_AnnotationObjAddedDelegate = null;
            m_AnnotationObjSelectedDelegate = null;
            m_AnnotationObjChangedDelegate = null;
            m_AutoScrollChangedDelegate = null;
            m_ProgressEventDelegate = null;
        }
    }


    /// <summary>
    /// Interface IOIAnnotationObj
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("04D6E77C-3029-46F5-AB14-D52AAD63E912")]
    public partial interface IOIAnnotationObj
    {
        [DispId(3)]
        void SetLinePoints(double dX1, double dY1, double dX2, double dY2);
        /// <summary>
        /// The outputs are ref rather than out, so C# callers must assign all four variables before
        /// the call even though the method fills them.
        /// </summary>
        [DispId(4)]
        void GetLinePoints(ref double dX1, ref double dY1, ref double dX2, ref double dY2);
        [DispId(9)]
        void SetBoundingRectangle(double dX1, double dY1, double dX2, double dY2);
        [DispId(10)]
        void GetBoundingRectangle(ref double dX1, ref double dY1, ref double dX2, ref double dY2);
        [DispId(38)]
        void CopyTo([MarshalAs(UnmanagedType.Interface)] NorveZo.OIAnnotationObj pObj);
    }


    /// <summary>
    /// Interface IViewerCntrl
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("4366029C-9FB2-433C-900E-4148FF944F4D")]
    public partial interface IViewerCntrl
    {
        /// <summary>
        /// For an imported interface, declaration order fixes each method's vtable slot for
        /// early-bound calls, while the DispId is used for IDispatch calls. Reordering members
        /// changes which native method is called.
        /// </summary>
        [DispId(1)]
        void LoadWorkspace([In, MarshalAs(UnmanagedType.BStr)] string Filename);
        [DispId(2)]
        void GetViewLimitsInMicrons(out double xmin, out double ymin, out double xmax, out double ymax);
        [DispId(3)]
        void GetWorkspaceLimitsInMicrons(out double xmin, out double ymin, out double xmax, out double ymax);
        [DispId(4)]
        void SetClientSize([In] int width, [In] int height);
        [DispId(5)]
        void SetViewParams([In] double xCentre, [In] double yCentre, [In] double ViewCalibrationX, [In] double ViewCalibrationY);
        /// <summary>
        /// ComAliasName records the type library's LONG_PTR alias, and the handle is carried in a
        /// 64-bit long.
        /// </summary>
        [DispId(7)]
        void SetClientWnd([In, ComAliasName("NorveZo.LONG_PTR")] long hWnd);
        [DispId(8)]
        void Render();
        [DispId(12)]
        double get_ObjectiveCalibrationY([In] int Objective);
        [DispId(15)]
        void SetRenderTargetBitmap([In, ComAliasName("NorveZo.LONG_PTR")] long renderTargetBitmap);
        [DispId(17)]
        void GetFocalPlaneRange(out int minPlaneIndex, out int maxPlaneIndex, out int bestPlaneIndex);
        [DispId(21)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_ChannelName([In] int index);
        /// <summary>
        /// wParam and the coordinates are 16-bit shorts, so callers must narrow values to the range
        /// -32768..32767. For example, an x of 40000 does not fit, and an unchecked cast turns it
        /// into -25536.
        /// </summary>
        [DispId(23)]
        void OnLButtonDown([In] short wParam, [In] short x, [In] short y);
        [DispId(24)]
        void OnRButtonDown([In] short wParam, [In] short x, [In] short y);
        [DispId(25)]
        void OnLButtonUp([In] short wParam, [In] short x, [In] short y);
        [DispId(26)]
        void OnRButtonUp([In] short wParam, [In] short x, [In] short y);
        [DispId(27)]
        void OnMouseMove([In] short wParam, [In] short x, [In] short y);
        /// <summary>
        /// delta arrives in the same 16-bit range as the coordinates.
        /// </summary>
        [DispId(28)]
        void OnMouseWheel([In] short wParam, [In] short delta, [In] short x, [In] short y);
        [DispId(30)]
        void FitToWindow([In] bool vbPreview);
        /// <summary>
        /// The first three arguments set the preview placement. The last is out, so the control
        /// reports a calibration value back without the caller initializing it.
        /// </summary>
        [DispId(31)]
        void SetPreviewImagePosition([In] int x, [In] int y, [In] int width, out double PreviewCalibration);
        [DispId(35)]
        void GetPatternLimitsInMicrons([In] int nScanpattern, out double xmin, out double ymin, out double xmax, out double ymax);
        [DispId(36)]
        void LoadWorkspaceInfo([In, MarshalAs(UnmanagedType.BStr)] string Filename);
        [DispId(43)]
        void RefreshView();
    }


    /// <summary>
    /// Interface IOIAnnotationObjs
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("38193AEC-3988-4249-AD8C-BCE086946379")]
    public partial interface IOIAnnotationObjs : System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard DISPID_NEWENUM. The custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, which lets foreach walk the collection, and the
        /// restricted flag hides the member from type browsers.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();

        [DispId(3)]
        void Add([In, MarshalAs(UnmanagedType.Interface)] NorveZo.OIAnnotationObj pOIAnnotationObj);
        [DispId(4)]
        void Clear();
        /// <summary>
        /// Removes by integer position, while RemoveOIAnnotationObj removes by object reference.
        /// </summary>
        [DispId(5)]
        void Remove([In] int index);
        [DispId(7)]
        void RemoveOIAnnotationObj([In, MarshalAs(UnmanagedType.Interface)] NorveZo.OIAnnotationObj pOIAnnotationObj);
        /// <summary>
        /// Filenames are marshaled as BSTRs for both saving and loading.
        /// </summary>
        [DispId(8)]
        void SaveAnnotations([In, MarshalAs(UnmanagedType.BStr)] string Filename);
        [DispId(9)]
        void LoadAnnotations([In, MarshalAs(UnmanagedType.BStr)] string Filename);
    }
}

#pragma warning restore CS1591
