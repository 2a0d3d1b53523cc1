namespace RalreLor
{
    internal sealed partial class _IConversionCntrlEvents_EventProvider
    {
        event global::RalreLor._IConversionCntrlEvents_ProgressEventEventHandler global::RalreLor._IConversionCntrlEvents_Event.ProgressEvent
        {
            add { this.add_ProgressEvent(value); }
            remove { this.remove_ProgressEvent(value); }
        }

        event global::RalreLor._IConversionCntrlEvents_ConversionCompleteEventHandler global::RalreLor._IConversionCntrlEvents_Event.ConversionComplete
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
            try
            {
                global::System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    return;
                }
                foreach (global::RalreLor._IConversionCntrlEvents_SinkHelper sinkHelper in this.m_aEventSinkHelpers)
                {
                    this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                }
                global::System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
            }
            catch (global::System.Exception)
            {
            }
            finally
            {
                if (lockTaken)
                {
                    global::System.Threading.Monitor.Exit(this);
                }
            }
        }
    }
}
