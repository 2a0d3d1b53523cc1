/*
 * Connects the viewer's .NET events to its COM connection point. Each event's add and remove
 * forward to the add_ and remove_ methods of this partial class, which implements
 * _IViewerCntrlEvents_Event for the runtime. Release works under the object's monitor: it tears
 * down the sink helpers held in m_aEventSinkHelpers and the connection point held in
 * m_ConnectionPoint, then nulls both fields, so a later call stops at the null check.
 */
namespace NorveZo
{
    internal sealed partial class _IViewerCntrlEvents_EventProvider
    {
        event _IViewerCntrlEvents_BitmapChangedEventHandler _IViewerCntrlEvents_Event.BitmapChanged
        {
            add { this.add_BitmapChanged(value); }
            remove { this.remove_BitmapChanged(value); }
        }

        event _IViewerCntrlEvents_PreviewBitmapChangedEventHandler _IViewerCntrlEvents_Event.PreviewBitmapChanged
        {
            add { this.add_PreviewBitmapChanged(value); }
            remove { this.remove_PreviewBitmapChanged(value); }
        }

        event _IViewerCntrlEvents_AnnotationObjAddedEventHandler _IViewerCntrlEvents_Event.AnnotationObjAdded
        {
            add { this.add_AnnotationObjAdded(value); }
            remove { this.remove_AnnotationObjAdded(value); }
        }

        event _IViewerCntrlEvents_AnnotationObjSelectedEventHandler _IViewerCntrlEvents_Event.AnnotationObjSelected
        {
            add { this.add_AnnotationObjSelected(value); }
            remove { this.remove_AnnotationObjSelected(value); }
        }

        event _IViewerCntrlEvents_AnnotationObjChangedEventHandler _IViewerCntrlEvents_Event.AnnotationObjChanged
        {
            add { this.add_AnnotationObjChanged(value); }
            remove { this.remove_AnnotationObjChanged(value); }
        }

        event _IViewerCntrlEvents_AutoScrollChangedEventHandler _IViewerCntrlEvents_Event.AutoScrollChanged
        {
            add { this.add_AutoScrollChanged(value); }
            remove { this.remove_AutoScrollChanged(value); }
        }

        event _IViewerCntrlEvents_ProgressEventEventHandler _IViewerCntrlEvents_Event.ProgressEvent
        {
            add { this.add_ProgressEvent(value); }
            remove { this.remove_ProgressEvent(value); }
        }

        /// <summary>
        /// Unadvises every sink still connected and releases the connection point.
        /// </summary>
        ~_IViewerCntrlEvents_EventProvider()
        {
            this.Release();
        }

        private void Release()
        {
            bool lockTaken = false;
            // Any exception in this block is swallowed. If one Unadvise throws, the helpers after
            // it stay advised, and the connection point is neither released nor set to null.
            try
            {
                // Enter with ref lockTaken sets the flag only once the lock is held, so the
                // finally exits the monitor only when this call owns it.
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    return;
                }
                foreach (_IViewerCntrlEvents_SinkHelper esh in m_aEventSinkHelpers)
                {
                    m_ConnectionPoint.Unadvise(esh.m_dwCookie);
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                // Clearing both fields turns a second Release into an immediate return.
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
    }
}
