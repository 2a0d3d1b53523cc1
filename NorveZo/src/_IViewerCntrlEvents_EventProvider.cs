/*
 * Exposes the COM control's outgoing event interface as .NET events, one add and remove accessor
 * pair per event. Each add accessor connects to the container's connection point on first use,
 * advises a new sink helper holding only that handler, and keeps the helper with its cookie in a
 * shared list. Each remove accessor finds the first helper whose field for its event equals the
 * handler, unadvises it, and when it was the last one releases the connection point and clears
 * both fields, so the next add reconnects. All accessors lock on the instance, and the constructor
 * only stores the container without connecting.
 */
namespace NorveZo
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    
    
    internal sealed partial class _IViewerCntrlEvents_EventProvider : _IViewerCntrlEvents_Event, System.IDisposable
    {
        
        /// <summary>
        /// Source of the connection point, set once by the constructor; the last removal does not
        /// clear it, so a later add can reconnect through it.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Holds one sink helper per subscription, in add order and across all events; null before
        /// the first add and again after the last removal, which is why remove accessors test it
        /// for null.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null means not connected. Add accessors test it to decide whether Init must run, and the
        /// last removal releases it and sets it back to null.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point for the event interface by its GUID and starts
        /// an empty sink list. It runs under the caller's lock, so two threads cannot both connect.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            // The GUID of the event interface type selects which outgoing interface the container
            // should hand back.
            System.Guid iid = typeof(_IViewerCntrlEvents).GUID;
            m_ConnectionPointContainer.FindConnectionPoint(ref iid, out pCP);
            m_ConnectionPoint = pCP;
            // Add accessors call Init only while m_ConnectionPoint is null; after a last removal
            // the list has been nulled too, so replacing it here drops no live helpers.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Gives each handler its own COM connection: every call advises a new sink, so adding the
        /// same handler twice yields two helpers with separate cookies.
        /// </summary>
        public void add_BitmapChanged(_IViewerCntrlEvents_BitmapChangedEventHandler handler)
        {
            _IViewerCntrlEvents_SinkHelper esh = null;
            int cookie = 0;
            // lockTaken lets the finally release the monitor only if Enter actually acquired it,
            // even when an exception interrupts Enter.
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // The connection is made lazily, on the first add or on the first add after the
                // last handler was removed.
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                esh = new _IViewerCntrlEvents_SinkHelper();
                // If Advise throws, the helper never reaches the list, the exception propagates,
                // and the finally still releases the lock.
                m_ConnectionPoint.Advise(esh, out cookie);
                esh.m_dwCookie = cookie;
                // Only this event's delegate field is set, so remove accessors for other events,
                // which match on their own fields, never pick this helper.
                esh.m_BitmapChangedDelegate = handler;
                m_aEventSinkHelpers.Add(esh);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Removes at most one subscription: the first helper, in add order, whose BitmapChanged
        /// delegate equals the handler. An unknown handler, or a call before any add, does nothing.
        /// </summary>
        public void remove_BitmapChanged(_IViewerCntrlEvents_BitmapChangedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    // cnt is the count before removal, so cnt == 1 below means the list has just
                    // become empty.
                    int cnt = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < cnt)
                    {
                        for (; i < cnt; i++)
                        {
                            _IViewerCntrlEvents_SinkHelper esh = (_IViewerCntrlEvents_SinkHelper)m_aEventSinkHelpers[i];
                            // The null check skips helpers created for other events.
                            // Delegate.Equals compares target and method, so a separately built
                            // delegate for the same method on the same instance still matches.
                            if (esh.m_BitmapChangedDelegate != null && esh.m_BitmapChangedDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                // Unadvise needs the cookie that Advise returned for this
                                // particular helper.
                                m_ConnectionPoint.Unadvise(esh.m_dwCookie);
                                // Example: with one BitmapChanged and one ProgressEvent handler,
                                // cnt is 2 and removing either keeps the connection. Removing the
                                // remaining one sees cnt 1, releases the connection point and
                                // nulls both fields, so the next add runs Init again.
                                if (cnt == 1)
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                // The break is required: RemoveAt shrinks the list while cnt keeps
                                // its old value, so continuing would read past the end.
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Same pattern as add_BitmapChanged, with the helper carrying only a PreviewBitmapChanged
        /// delegate.
        /// </summary>
        public void add_PreviewBitmapChanged(_IViewerCntrlEvents_PreviewBitmapChangedEventHandler handler)
        {
            _IViewerCntrlEvents_SinkHelper esh = null;
            int cookie = 0;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // A failing FindConnectionPoint in Init leaves m_ConnectionPoint null, so the next
                // add tries again.
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                esh = new _IViewerCntrlEvents_SinkHelper();
                // Each helper gets its own cookie, even when the same handler is added more than
                // once.
                m_ConnectionPoint.Advise(esh, out cookie);
                esh.m_dwCookie = cookie;
                esh.m_PreviewBitmapChangedDelegate = handler;
                m_aEventSinkHelpers.Add(esh);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Removes the earliest matching PreviewBitmapChanged subscription only; a handler added
        /// twice needs two removals.
        /// </summary>
        public void remove_PreviewBitmapChanged(_IViewerCntrlEvents_PreviewBitmapChangedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < cnt)
                    {
                        for (; i < cnt; i++)
                        {
                            _IViewerCntrlEvents_SinkHelper esh = (_IViewerCntrlEvents_SinkHelper)m_aEventSinkHelpers[i];
                            // Helpers for other events leave this field null and are skipped.
                            if (esh.m_PreviewBitmapChangedDelegate != null && esh.m_PreviewBitmapChangedDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(esh.m_dwCookie);
                                if (cnt == 1)
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Same pattern again; the helper stores the handler in its AnnotationObjAdded field.
        /// </summary>
        public void add_AnnotationObjAdded(_IViewerCntrlEvents_AnnotationObjAddedEventHandler handler)
        {
            _IViewerCntrlEvents_SinkHelper esh = null;
            int cookie = 0;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                esh = new _IViewerCntrlEvents_SinkHelper();
                // The cookie returned here is the only link between this helper and its advise, so
                // it is saved on the helper straight away.
                m_ConnectionPoint.Advise(esh, out cookie);
                esh.m_dwCookie = cookie;
                esh.m_AnnotationObjAddedDelegate = handler;
                m_aEventSinkHelpers.Add(esh);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Searches the whole shared list, but matches only on the AnnotationObjAdded field.
        /// </summary>
        public void remove_AnnotationObjAdded(_IViewerCntrlEvents_AnnotationObjAddedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < cnt)
                    {
                        for (; i < cnt; i++)
                        {
                            _IViewerCntrlEvents_SinkHelper esh = (_IViewerCntrlEvents_SinkHelper)m_aEventSinkHelpers[i];
                            if (esh.m_AnnotationObjAddedDelegate != null && esh.m_AnnotationObjAddedDelegate.Equals(handler))
                            {
                                // The helper leaves the list before Unadvise runs.
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(esh.m_dwCookie);
                                // Example: three helpers added, cnt 3; each removal that finds a
                                // match lowers the count by one, and only the removal that starts
                                // at cnt 1 tears the connection down.
                                if (cnt == 1)
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Subscribes an AnnotationObjSelected handler through a new sink, connecting first if
        /// needed.
        /// </summary>
        public void add_AnnotationObjSelected(_IViewerCntrlEvents_AnnotationObjSelectedEventHandler handler)
        {
            _IViewerCntrlEvents_SinkHelper esh = null;
            int cookie = 0;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    // Init runs inside the held lock, under the same monitor as every other
                    // accessor.
                    this.Init();
                }
                esh = new _IViewerCntrlEvents_SinkHelper();
                m_ConnectionPoint.Advise(esh, out cookie);
                esh.m_dwCookie = cookie;
                esh.m_AnnotationObjSelectedDelegate = handler;
                m_aEventSinkHelpers.Add(esh);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Removes the first helper whose AnnotationObjSelected delegate equals the handler; no
        /// match leaves list and connection unchanged.
        /// </summary>
        public void remove_AnnotationObjSelected(_IViewerCntrlEvents_AnnotationObjSelectedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < cnt)
                    {
                        for (; i < cnt; i++)
                        {
                            _IViewerCntrlEvents_SinkHelper esh = (_IViewerCntrlEvents_SinkHelper)m_aEventSinkHelpers[i];
                            if (esh.m_AnnotationObjSelectedDelegate != null && esh.m_AnnotationObjSelectedDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                // Removing from the list without Unadvise would leave the sink
                                // advised while no longer reachable for later removal.
                                m_ConnectionPoint.Unadvise(esh.m_dwCookie);
                                if (cnt == 1)
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Subscribes an AnnotationObjChanged handler, with the same per-handler advise and cookie.
        /// </summary>
        public void add_AnnotationObjChanged(_IViewerCntrlEvents_AnnotationObjChangedEventHandler handler)
        {
            _IViewerCntrlEvents_SinkHelper esh = null;
            int cookie = 0;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                esh = new _IViewerCntrlEvents_SinkHelper();
                m_ConnectionPoint.Advise(esh, out cookie);
                esh.m_dwCookie = cookie;
                // The delegate is stored after Advise returns.
                esh.m_AnnotationObjChangedDelegate = handler;
                m_aEventSinkHelpers.Add(esh);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Matches only on the AnnotationObjChanged field and stops after the first match.
        /// </summary>
        public void remove_AnnotationObjChanged(_IViewerCntrlEvents_AnnotationObjChangedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < cnt)
                    {
                        for (; i < cnt; i++)
                        {
                            _IViewerCntrlEvents_SinkHelper esh = (_IViewerCntrlEvents_SinkHelper)m_aEventSinkHelpers[i];
                            if (esh.m_AnnotationObjChangedDelegate != null && esh.m_AnnotationObjChangedDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(esh.m_dwCookie);
                                if (cnt == 1)
                                {
                                    // Releases the reference obtained through FindConnectionPoint
                                    // in Init.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Subscribes an AutoScrollChanged handler; the list and connection are shared with every
        /// other event.
        /// </summary>
        public void add_AutoScrollChanged(_IViewerCntrlEvents_AutoScrollChangedEventHandler handler)
        {
            _IViewerCntrlEvents_SinkHelper esh = null;
            int cookie = 0;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                esh = new _IViewerCntrlEvents_SinkHelper();
                // A null m_ConnectionPoint here would mean Init found no connection point for the
                // interface.
                m_ConnectionPoint.Advise(esh, out cookie);
                esh.m_dwCookie = cookie;
                esh.m_AutoScrollChangedDelegate = handler;
                m_aEventSinkHelpers.Add(esh);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Removes one AutoScrollChanged subscription, the earliest matching one.
        /// </summary>
        public void remove_AutoScrollChanged(_IViewerCntrlEvents_AutoScrollChangedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < cnt)
                    {
                        for (; i < cnt; i++)
                        {
                            _IViewerCntrlEvents_SinkHelper esh = (_IViewerCntrlEvents_SinkHelper)m_aEventSinkHelpers[i];
                            // Equality is per delegate, so a multicast handler matches only an
                            // equal multicast delegate, not one of its parts.
                            if (esh.m_AutoScrollChangedDelegate != null && esh.m_AutoScrollChangedDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(esh.m_dwCookie);
                                if (cnt == 1)
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Subscribes a ProgressEvent handler through a new sink helper and cookie.
        /// </summary>
        public void add_ProgressEvent(_IViewerCntrlEvents_ProgressEventEventHandler handler)
        {
            _IViewerCntrlEvents_SinkHelper esh = null;
            int cookie = 0;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                esh = new _IViewerCntrlEvents_SinkHelper();
                m_ConnectionPoint.Advise(esh, out cookie);
                esh.m_dwCookie = cookie;
                esh.m_ProgressEventDelegate = handler;
                // The helper joins the list only after Advise succeeded and its cookie and
                // delegate are set.
                m_aEventSinkHelpers.Add(esh);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Removes the first matching ProgressEvent subscription; calls before any add, or after
        /// the last removal, do nothing because the list is null.
        /// </summary>
        public void remove_ProgressEvent(_IViewerCntrlEvents_ProgressEventEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < cnt)
                    {
                        for (; i < cnt; i++)
                        {
                            _IViewerCntrlEvents_SinkHelper esh = (_IViewerCntrlEvents_SinkHelper)m_aEventSinkHelpers[i];
                            if (esh.m_ProgressEventDelegate != null && esh.m_ProgressEventDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(esh.m_dwCookie);
                                if (cnt == 1)
                                {
                                    // After this, both m_ConnectionPoint and the list are null,
                                    // the same state as a newly constructed provider.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Only stores the container; no connection is made until the first add. The cast throws
        /// InvalidCastException if the object does not implement IConnectionPointContainer.
        /// </summary>
        public _IViewerCntrlEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        }
        
        public void Dispose()
        {
            // Does the finalizer's work directly, then SuppressFinalize keeps the garbage collector
            // from running it a second time.
            this.Release();
            System.GC.SuppressFinalize(this);
        }
    }
}
