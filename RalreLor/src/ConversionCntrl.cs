// The GUIDs of IConversionCntrl and ConversionCntrlClass, and the dispatch ids below, appear in no
// other file of this code: they have to match the converter's type library.
namespace RalreLor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dispatch-only event interface the converter raises events through; its IID is the one the
    /// event provider's Init asks the connection point container for.
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("7C1E9097-198A-4795-94DC-E3407C446948")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IConversionCntrlEvents
    {
        /// <summary>
        /// The converter calls this through IDispatch with id 1, and the sink helper's
        /// ProgressEvent answers the call; mode and val arrive as two plain ints.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ProgressEvent([In()] int mode, [In()] int val);

        /// <summary>
        /// Id 2 carries the file name as a BSTR, which the sink helper passes unchanged to its
        /// ConversionComplete delegate.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ConversionComplete([In()] [MarshalAs(UnmanagedType.BStr)] string filename);
    }

    /// <summary>
    /// Its signature matches ConversionComplete's, so the sink helper can hand the converter's
    /// string straight to the handlers.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IConversionCntrlEvents_ConversionCompleteEventHandler([In()] [MarshalAs(UnmanagedType.BStr)] string filename);

    /// <summary>
    /// ComEventInterface routes subscriptions to these events through
    /// _IConversionCntrlEvents_EventProvider, whose sink helpers receive the converter's calls on
    /// _IConversionCntrlEvents.
    /// </summary>
    [ComEventInterface(typeof(_IConversionCntrlEvents), typeof(_IConversionCntrlEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IConversionCntrlEvents_Event
    {
        event _IConversionCntrlEvents_ProgressEventEventHandler ProgressEvent;
        event _IConversionCntrlEvents_ConversionCompleteEventHandler ConversionComplete;
    }

    /// <summary>
    /// Sink helper for the event interface _IConversionCntrlEvents
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IConversionCntrlEvents_SinkHelper : _IConversionCntrlEvents
    {
        /// <summary>
        /// Holds one delegate per event; a helper whose delegate for an event is null ignores that
        /// event's calls.
        /// </summary>
        public _IConversionCntrlEvents_ProgressEventEventHandler m_ProgressEventDelegate;
        public _IConversionCntrlEvents_ConversionCompleteEventHandler m_ConversionCompleteDelegate;
        /// <summary>
        /// Holds the cookie from the connection point's Advise. The event provider's Release passes
        /// it back to Unadvise, so it has to stay as received.
        /// </summary>
        public int m_dwCookie;

        public void ProgressEvent(int mode, int val)
        {
            if (m_ProgressEventDelegate != null) m_ProgressEventDelegate(mode, val);
        }

        public void ConversionComplete(string filename)
        {
            if (m_ConversionCompleteDelegate != null) m_ConversionCompleteDelegate(filename);
        }

        /// <summary>
        /// Internal, so only this assembly creates sinks; a new helper starts with cookie 0 and no
        /// delegates.
        /// </summary>
        internal _IConversionCntrlEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_ProgressEventDelegate = null;
            m_ConversionCompleteDelegate = null;
        }
    }

    /// <summary>
    /// Interface IConversionCntrl
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("5B0F8A1E-3C47-4D2B-9E61-0A7C2D4F8B13")]
    public interface IConversionCntrl
    {
        /// <summary>
        /// IConversionCntrl is dual: early-bound calls use vtable slots in declaration order, and
        /// late-bound calls use these ids. Reordering the members therefore changes which slot each
        /// call lands in, even when every id stays the same.
        /// </summary>
        [DispId(1)]
        oiFormat FormatType { get; set; }
        [DispId(2)]
        oiCompression CompressionType { get; set; }
        [DispId(3)]
        double JPEGCompression { get; set; }
        [DispId(4)]
        oiSyntaxCompressionType iSyntaxCompressionType { get; set; }
        [DispId(5)]
        oiSyntaxCompressionQuality iSyntaxCompressionQuality { get; set; }
        [DispId(6)]
        oiSyntaxContainerType iSyntaxContainerType { get; set; }
        [DispId(7)]
        oiJpegYCrCbSubsampling JpegYCrCbSubsampling { get; set; }
        [DispId(8)]
        void ConvertWorkspaceFormat([In()] [MarshalAs(UnmanagedType.BStr)] string Filename, [In()] [MarshalAs(UnmanagedType.BStr)] string DestFolder, [In()] oiFormat format, [In()] oiOrganisation organisation, [In()] oiCompression compression);
        [DispId(9)]
        void SetObjectiveInfo([In()] [MarshalAs(UnmanagedType.BStr)] string ObjectiveName, [In()] double ObjectiveMag);
        [DispId(10)]
        void Abort();
    }

    /// <summary>
    /// Carries the same Guid as IConversionCntrl, so casting a converter to it asks for that
    /// interface. Through CoClass, new ConversionCntrl() creates a ConversionCntrlClass, and the
    /// result also exposes the two events.
    /// </summary>
    [ComImport()]
    [Guid("5B0F8A1E-3C47-4D2B-9E61-0A7C2D4F8B13")]
    [CoClass(typeof(ConversionCntrlClass))]
    public interface ConversionCntrl : IConversionCntrl, _IConversionCntrlEvents_Event
    {
    }

    /// <summary>
    /// new creates the COM object by this class's Guid. ComSourceInterfaces names the event
    /// interface in a list ended by two null characters. ClassInterface None gives the class no
    /// interface of its own, so callers go through IConversionCntrl.
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("RalreLor._IConversionCntrlEvents\0\0")]
    [Guid("A9E3C5D7-61F2-4B8E-8C05-2F7D9B1E4A60")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ConversionCntrlClass : IConversionCntrl, ConversionCntrl, _IConversionCntrlEvents_Event
    {
        /// <summary>
        /// Uses the same ids, 1 to 10, in the same order as IConversionCntrl. The runtime supplies
        /// every body, so the two declarations change together.
        /// </summary>
        [DispId(1)]
        public virtual extern oiFormat FormatType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }

        [DispId(2)]
        public virtual extern oiCompression CompressionType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }

        [DispId(3)]
        public virtual extern double JPEGCompression { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }

        [DispId(4)]
        public virtual extern oiSyntaxCompressionType iSyntaxCompressionType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }

        [DispId(5)]
        public virtual extern oiSyntaxCompressionQuality iSyntaxCompressionQuality { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }

        [DispId(6)]
        public virtual extern oiSyntaxContainerType iSyntaxContainerType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }

        [DispId(7)]
        public virtual extern oiJpegYCrCbSubsampling JpegYCrCbSubsampling { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }

        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void ConvertWorkspaceFormat([In()] [MarshalAs(UnmanagedType.BStr)] string Filename, [In()] [MarshalAs(UnmanagedType.BStr)] string DestFolder, [In()] oiFormat format, [In()] oiOrganisation organisation, [In()] oiCompression compression);

        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetObjectiveInfo([In()] [MarshalAs(UnmanagedType.BStr)] string ObjectiveName, [In()] double ObjectiveMag);

        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Abort();

        /// <summary>
        /// These events have no body either: adding a handler goes through the ComEventInterface on
        /// _IConversionCntrlEvents_Event to its event provider.
        /// </summary>
        public virtual extern event _IConversionCntrlEvents_ProgressEventEventHandler ProgressEvent;

        public virtual extern event _IConversionCntrlEvents_ConversionCompleteEventHandler ConversionComplete;
    }
}
