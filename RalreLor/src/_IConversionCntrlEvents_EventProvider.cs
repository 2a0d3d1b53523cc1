/*
 * Bridges .NET event subscriptions to a COM connection point. The constructor keeps the container
 * object, and the first add of either event looks up the connection point for the
 * _IConversionCntrlEvents interface. Each added handler gets its own sink helper, which is advised
 * to the connection point and kept in a list along with its cookie and delegate. Removing a
 * handler finds its helper and unadvises it by cookie. If that helper was the last one in the
 * list, the connection point is released so that a later add starts over. All add and remove calls
 * lock on the provider instance itself.
 */
namespace RalreLor
{
    internal sealed partial class _IConversionCntrlEvents_EventProvider : _IConversionCntrlEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Set only by the constructor, and Init reads it, so it must hold the container before any
        /// handler is added.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Holds one sink helper per added handler of either event kind; it is null until the first
        /// add and becomes null again after the last helper is removed.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null before the first add and after the last remove; the add methods test it to decide
        /// whether Init must run.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Asks the container for the connection point matching the events interface GUID and
        /// starts an empty helper list, so both fields are set together.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint connectionPoint = null;
            System.Guid eventsGuid = typeof(_IConversionCntrlEvents).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref eventsGuid, out connectionPoint);
            this.m_ConnectionPoint = connectionPoint;
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        public void add_ProgressEvent(_IConversionCntrlEvents_ProgressEventEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                // lockTaken turns true only once the monitor is held, so the finally block exits
                // only a lock this call actually acquired.
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IConversionCntrlEvents_SinkHelper sinkHelper = new _IConversionCntrlEvents_SinkHelper();
                int cookie = 0;
                // Advise hooks the new sink to the COM source and returns a cookie; if it throws,
                // the helper is never stored and the lock is still released.
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                // The cookie is what remove_ProgressEvent later passes to Unadvise to detach this
                // exact sink.
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ProgressEventDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        public void remove_ProgressEvent(_IConversionCntrlEvents_ProgressEventEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                System.Collections.ArrayList helpers = this.m_aEventSinkHelpers;
                if (helpers != null)
                {
                    // count is read before any removal, so it includes the helper about to be
                    // removed, and helpers for the other event kind count too.
                    int count = helpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IConversionCntrlEvents_SinkHelper sinkHelper = (_IConversionCntrlEvents_SinkHelper)helpers[index];
                            if (sinkHelper.m_ProgressEventDelegate != null)
                            {
                                // Delegate equality compares target and method; the loop stops at
                                // the first match, so a handler added twice needs two removes to
                                // detach both sinks.
                                if (sinkHelper.m_ProgressEventDelegate.Equals(handler))
                                {
                                    helpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                    // Other helpers remain in the list, so the connection point
                                    // must stay alive for them.
                                    if (count > 1)
                                    {
                                        break;
                                    }
                                    // count was 1, so the list is now empty. Releasing the
                                    // connection point and nulling both fields makes the next add
                                    // call Init again; for example, one handler added then removed
                                    // leaves m_ConnectionPoint null.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                            }
                            index++;
                        } while (index < count);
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
        /// Same flow as add_ProgressEvent, but the new helper stores a conversion-complete delegate
        /// instead, so this helper carries only that one delegate.
        /// </summary>
        public void add_ConversionComplete(_IConversionCntrlEvents_ConversionCompleteEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IConversionCntrlEvents_SinkHelper sinkHelper = new _IConversionCntrlEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ConversionCompleteDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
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
        /// Mirrors remove_ProgressEvent but matches on the conversion-complete delegate. Helpers
        /// made by add_ProgressEvent are skipped because their conversion-complete field is null.
        /// </summary>
        public void remove_ConversionComplete(_IConversionCntrlEvents_ConversionCompleteEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                System.Collections.ArrayList helpers = this.m_aEventSinkHelpers;
                if (helpers != null)
                {
                    int count = helpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        do
                        {
                            _IConversionCntrlEvents_SinkHelper sinkHelper = (_IConversionCntrlEvents_SinkHelper)helpers[index];
                            if (sinkHelper.m_ConversionCompleteDelegate != null)
                            {
                                if (sinkHelper.m_ConversionCompleteDelegate.Equals(handler))
                                {
                                    helpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                    if (count > 1)
                                    {
                                        break;
                                    }
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                    break;
                                }
                            }
                            index++;
                        } while (index < count);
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

        public _IConversionCntrlEvents_EventProvider(object container)
        {
            // The cast throws if the object does not implement IConnectionPointContainer, so a
            // wrong container fails here rather than at the first subscribe.
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        }

        public void Dispose()
        {
            this.Release();
            // The finalizer's work has already been done here, so the runtime is told not to run
            // it again.
            System.GC.SuppressFinalize(this);
        }
    }
}
