#pragma warning disable CS1591

namespace NorveZo
{
    using System;

    /// <summary>
    /// Sink helper for the event interface _IViewerCntrlEvents
    /// </summary>
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IViewerCntrlEvents_SinkHelper : _IViewerCntrlEvents
    {
        public _IViewerCntrlEvents_BitmapChangedEventHandler m_BitmapChangedDelegate;
        public _IViewerCntrlEvents_PreviewBitmapChangedEventHandler m_PreviewBitmapChangedDelegate;
        public _IViewerCntrlEvents_AnnotationObjAddedEventHandler m_AnnotationObjAddedDelegate;
        public _IViewerCntrlEvents_AnnotationObjSelectedEventHandler m_AnnotationObjSelectedDelegate;
        public _IViewerCntrlEvents_AnnotationObjChangedEventHandler m_AnnotationObjChangedDelegate;
        public _IViewerCntrlEvents_AutoScrollChangedEventHandler m_AutoScrollChangedDelegate;
        public _IViewerCntrlEvents_ProgressEventEventHandler m_ProgressEventDelegate;
        /// <summary>
        /// Cookie from the connection point Advise call, needed to Unadvise this sink later; zero
        /// means the sink is not connected.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Raised by the viewer through the connection point; with no handler attached, the call
        /// returns without doing anything, so events that nobody subscribed to are dropped.
        /// </summary>
        public void BitmapChanged(long a)
        {
            if (m_BitmapChangedDelegate != null) m_BitmapChangedDelegate(a);
            return;
        }

        public void PreviewBitmapChanged(long a)
        {
            if (m_PreviewBitmapChangedDelegate != null) m_PreviewBitmapChangedDelegate(a);
            return;
        }

        /// <summary>
        /// The annotation object and action come straight from the viewer; the handler gets the
        /// same COM reference, so changes to it affect the viewer's object.
        /// </summary>
        public void AnnotationObjAdded(NorveZo.OIAnnotationObj a, NorveZo._OIAnnotationActions b)
        {
            if (m_AnnotationObjAddedDelegate != null) m_AnnotationObjAddedDelegate(a, b);
            return;
        }

        public void AnnotationObjSelected(NorveZo.OIAnnotationObj a, NorveZo._OIAnnotationActions b)
        {
            if (m_AnnotationObjSelectedDelegate != null) m_AnnotationObjSelectedDelegate(a, b);
            return;
        }

        public void AnnotationObjChanged(NorveZo.OIAnnotationObj a)
        {
            if (m_AnnotationObjChangedDelegate != null) m_AnnotationObjChangedDelegate(a);
            return;
        }

        /// <summary>
        /// Forwards the auto-scroll state flag and four integer values unchanged and in the same
        /// order, so handlers must match the viewer's argument order.
        /// </summary>
        public void AutoScrollChanged(bool a, int b, int c, int d, int e)
        {
            if (m_AutoScrollChangedDelegate != null) m_AutoScrollChangedDelegate(a, b, c, d, e);
            return;
        }

        /// <summary>
        /// Both progress values are passed through untouched; any scaling or range checks are left
        /// to the handler.
        /// </summary>
        public void ProgressEvent(int a, int b)
        {
            if (m_ProgressEventDelegate != null) m_ProgressEventDelegate(a, b);
            return;
        }

        /// <summary>
        /// Internal so only the event-wiring code can create sinks; every handler starts out null,
        /// so each event is a no-op until a delegate is assigned.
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
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.TypeLibType(4288)]
    [global::System.Runtime.InteropServices.Guid("04D6E77C-3029-46F5-AB14-D52AAD63E912")]
    public partial interface IOIAnnotationObj
    {
        [global::System.Runtime.InteropServices.DispId(3)]
        void SetLinePoints(double dX1, double dY1, double dX2, double dY2);
        [global::System.Runtime.InteropServices.DispId(4)]
        void GetLinePoints(ref double dX1, ref double dY1, ref double dX2, ref double dY2);
        [global::System.Runtime.InteropServices.DispId(9)]
        void SetBoundingRectangle(double dX1, double dY1, double dX2, double dY2);
        [global::System.Runtime.InteropServices.DispId(10)]
        void GetBoundingRectangle(ref double dX1, ref double dY1, ref double dX2, ref double dY2);
        /// <summary>
        /// Copies this object's state into an object the caller already owns rather than returning
        /// a new one.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(38)]
        void CopyTo([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] NorveZo.OIAnnotationObj pObj);
    }


    /// <summary>
    /// Interface IViewerCntrl
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.TypeLibType(4288)]
    [global::System.Runtime.InteropServices.Guid("4366029C-9FB2-433C-900E-4148FF944F4D")]
    public partial interface IViewerCntrl
    {
        /// <summary>
        /// Filenames cross as BSTRs, so a null string arrives as a null BSTR and the viewer decides
        /// how to treat it.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(1)]
        void LoadWorkspace([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Filename);
        [global::System.Runtime.InteropServices.DispId(2)]
        void GetViewLimitsInMicrons(out double xmin, out double ymin, out double xmax, out double ymax);
        [global::System.Runtime.InteropServices.DispId(3)]
        void GetWorkspaceLimitsInMicrons(out double xmin, out double ymin, out double xmax, out double ymax);
        /// <summary>
        /// Client size is in pixels and should be set before Render so the view limits in microns
        /// match the output area.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(4)]
        void SetClientSize([global::System.Runtime.InteropServices.In] int width, [global::System.Runtime.InteropServices.In] int height);
        /// <summary>
        /// Calibration is microns per pixel on each axis, so the visible span is client size times
        /// calibration. For example, 1000 pixels at 0.5 gives 500 microns centred on xCentre.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(5)]
        void SetViewParams([global::System.Runtime.InteropServices.In] double xCentre, [global::System.Runtime.InteropServices.In] double yCentre, [global::System.Runtime.InteropServices.In] double ViewCalibrationX, [global::System.Runtime.InteropServices.In] double ViewCalibrationY);
        /// <summary>
        /// hWnd is passed as a 64-bit LONG_PTR so a window handle fits on both 32-bit and 64-bit
        /// processes.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(7)]
        void SetClientWnd([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.ComAliasName("NorveZo.LONG_PTR")] long hWnd);
        [global::System.Runtime.InteropServices.DispId(8)]
        void Render();
        [global::System.Runtime.InteropServices.DispId(12)]
        double get_ObjectiveCalibrationY([global::System.Runtime.InteropServices.In] int Objective);
        /// <summary>
        /// The bitmap handle is LONG_PTR sized as well; rendering into a bitmap is a separate
        /// target from the client window set by SetClientWnd.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(15)]
        void SetRenderTargetBitmap([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.ComAliasName("NorveZo.LONG_PTR")] long renderTargetBitmap);
        /// <summary>
        /// The best plane index is reported together with the min and max plane indices, so a
        /// caller can check it against that range.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(17)]
        void GetFocalPlaneRange(out int minPlaneIndex, out int maxPlaneIndex, out int bestPlaneIndex);
        [global::System.Runtime.InteropServices.DispId(21)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_ChannelName([global::System.Runtime.InteropServices.In] int index);
        /// <summary>
        /// Mouse coordinates and key flags are shorts, so pixel positions outside the range -32768
        /// to 32767 cannot be passed and must be clamped by the caller.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(23)]
        void OnLButtonDown([global::System.Runtime.InteropServices.In] short wParam, [global::System.Runtime.InteropServices.In] short x, [global::System.Runtime.InteropServices.In] short y);
        [global::System.Runtime.InteropServices.DispId(24)]
        void OnRButtonDown([global::System.Runtime.InteropServices.In] short wParam, [global::System.Runtime.InteropServices.In] short x, [global::System.Runtime.InteropServices.In] short y);
        [global::System.Runtime.InteropServices.DispId(25)]
        void OnLButtonUp([global::System.Runtime.InteropServices.In] short wParam, [global::System.Runtime.InteropServices.In] short x, [global::System.Runtime.InteropServices.In] short y);
        [global::System.Runtime.InteropServices.DispId(26)]
        void OnRButtonUp([global::System.Runtime.InteropServices.In] short wParam, [global::System.Runtime.InteropServices.In] short x, [global::System.Runtime.InteropServices.In] short y);
        [global::System.Runtime.InteropServices.DispId(27)]
        void OnMouseMove([global::System.Runtime.InteropServices.In] short wParam, [global::System.Runtime.InteropServices.In] short x, [global::System.Runtime.InteropServices.In] short y);
        /// <summary>
        /// The wheel delta is a signed short, so its sign gives the scroll direction.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(28)]
        void OnMouseWheel([global::System.Runtime.InteropServices.In] short wParam, [global::System.Runtime.InteropServices.In] short delta, [global::System.Runtime.InteropServices.In] short x, [global::System.Runtime.InteropServices.In] short y);
        [global::System.Runtime.InteropServices.DispId(30)]
        void FitToWindow([global::System.Runtime.InteropServices.In] bool vbPreview);
        /// <summary>
        /// Returns through PreviewCalibration the calibration that results from fitting the preview
        /// into the given width.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(31)]
        void SetPreviewImagePosition([global::System.Runtime.InteropServices.In] int x, [global::System.Runtime.InteropServices.In] int y, [global::System.Runtime.InteropServices.In] int width, out double PreviewCalibration);
        [global::System.Runtime.InteropServices.DispId(35)]
        void GetPatternLimitsInMicrons([global::System.Runtime.InteropServices.In] int nScanpattern, out double xmin, out double ymin, out double xmax, out double ymax);
        [global::System.Runtime.InteropServices.DispId(36)]
        void LoadWorkspaceInfo([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Filename);
        [global::System.Runtime.InteropServices.DispId(43)]
        void RefreshView();
    }


    /// <summary>
    /// Interface IOIAnnotationObjs
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.TypeLibType(4288)]
    [global::System.Runtime.InteropServices.Guid("38193AEC-3988-4249-AD8C-BCE086946379")]
    public partial interface IOIAnnotationObjs : System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM enumerator member; the custom marshaler wraps IEnumVARIANT
        /// so foreach works over the collection.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(-4)]
        [global::System.Runtime.InteropServices.TypeLibFunc(1)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new global::System.Collections.IEnumerator GetEnumerator();

        [global::System.Runtime.InteropServices.DispId(3)]
        void Add([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] NorveZo.OIAnnotationObj pOIAnnotationObj);
        [global::System.Runtime.InteropServices.DispId(4)]
        void Clear();
        /// <summary>
        /// Removes by position; RemoveOIAnnotationObj removes by object reference instead.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(5)]
        void Remove([global::System.Runtime.InteropServices.In] int index);
        [global::System.Runtime.InteropServices.DispId(7)]
        void RemoveOIAnnotationObj([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] NorveZo.OIAnnotationObj pOIAnnotationObj);
        [global::System.Runtime.InteropServices.DispId(8)]
        void SaveAnnotations([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Filename);
        [global::System.Runtime.InteropServices.DispId(9)]
        void LoadAnnotations([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Filename);
    }
}

#pragma warning restore CS1591
