/*
 * Plain data holders and routed-event argument types. The Ws and CCopyInfo classes carry a
 * workspace list or source, a destination folder and a move flag between callers. ConversionInfo
 * also tracks requested and completed counts and an abort flag.
 */
#region Using
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

#endregion Using

namespace GalveVel {
    #region Args Classes
    
    #region WS Operations
    public class ConversionInfo {
        public List<string> WsList;
        public string DestFolder;
        public int ConversionsCompleted;
        public int ConversionsRequested;
        public bool Aborted;
    }

    public class WsDeleteInfo {
        public List<string> WsList;
    }

    public class WsCopyInfo {
        public List<string> WsList;
        public string DestFolder;
        public bool IsMoveOp;
    }
    public class CCopyInfo {
        public string SourceWs;
        public string DestFolder;
        public bool DoMoveOp;
    }
    #endregion WS Operations
    #region Events
    /// <summary>
    /// Passing the RoutedEvent to the base constructor ties each args instance to the event it is
    /// raised with; the bool carries the requested state.
    /// </summary>
    public class FullscreenRequestArgs : RoutedEventArgs {
        public FullscreenRequestArgs(RoutedEvent e): base(e) {
        }   //ctor 
        public bool ShowFullscreen { get; set; } 
    } // class 

    public class ControlsVisibleRequestArgs : RoutedEventArgs {
        public ControlsVisibleRequestArgs(RoutedEvent e) : base(e) {
        }//ctor 
        public bool ShowControls { get; set; }
    } // class 
    #endregion Events
    #endregion Args Classes
}
