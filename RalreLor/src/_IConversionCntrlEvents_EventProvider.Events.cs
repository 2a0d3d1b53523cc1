/*
 * Connects the converter's two .NET events to its COM connection point in the same way the
 * viewer's provider does. ProgressEvent and ConversionComplete forward their add and remove to
 * this partial class's add_ and remove_ methods. Release runs under the object's monitor, passes
 * each helper's m_dwCookie back to Unadvise, and nulls both fields afterwards.
 */
namespace RalreLor
{
    internal sealed partial class _IConversionCntrlEvents_EventProvider
    {
        event _IConversionCntrlEvents_ProgressEventEventHandler _IConversionCntrlEvents_Event.ProgressEvent
        {
            add { this.add_ProgressEvent(value); }
            remove { this.remove_ProgressEvent(value); }
        }

        event _IConversionCntrlEvents_ConversionCompleteEventHandler _IConversionCntrlEvents_Event.ConversionComplete
        {
            add { this.add_ConversionComplete(value); }
            remove { this.remove_ConversionComplete(value); }
        }

        /// <summary>
        /// Unadvises every sink still connected and releases the connection point.
        /// </summary>
        ~_IConversionCntrlEvents_EventProvider()
        {
            this.Release();
        }

        private void Release()
        {
            bool lockTaken = false;
            // Exceptions are swallowed here too, so a failed Unadvise leaves the later sinks
            // advised and both fields still set.
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    return;
                }
                foreach (_IConversionCntrlEvents_SinkHelper sinkHelper in this.m_aEventSinkHelpers)
                {
                    this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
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
