using System;
using System.Collections.Generic;
using System.Windows;

namespace GalveVel
{
	/// <summary>
	/// One entry per open workspace, tying a scan and its file to the slide view showing it.
	/// </summary>
	public class CWorkspaceInfo
	{
		public string ScanID;
		public string Filename;
		public DateTime LastAccessed;
		public SlideViewCtrl SlideView;
		public bool ListUpdated;
		public bool IsSelected;
	}// end of class CWorkspaceInfo


	// ------------------------------------------------
	// Complex Data structure necessary to avoid bug in
	//  RaiseEvent which will handle one Event object
	//  only -- giving ALL subscribers the same object!
	// ------------------------------------------------
	public class WsUpdateInfo
	{
		/// <summary>
		/// Each subscriber gets its own list object rather than sharing one.
		/// </summary>
		public List<string> WsList;
	}// end of class WsUpdateInfo


	// ------------------------------------------------
	// WPF Event Args that support passing Case data
	// ------------------------------------------------
	public class LoadRequestArgs : RoutedEventArgs
	{
		/// <summary>
		/// The routed event passed in decides which handlers receive these arguments.
		/// </summary>
		public LoadRequestArgs( RoutedEvent e )
			: base( e )
		{ ;	}

		public string FilePath
		{ get; set; }

		public string CaseID
		{ get; set; }
	}// end of class LoadRequestArgs


	// ------------------------------------------------
	// WPF Event Args for change Input folder command
	// ------------------------------------------------
	public class InputFolderChangedArgs : RoutedEventArgs
	{
		/// <summary>
		/// Carries the newly chosen input folder to handlers of the folder-change command.
		/// </summary>
		public InputFolderChangedArgs( RoutedEvent e )
			: base( e )
		{ ; }

		public string FolderPath
		{ get; set; }
	}// end of class InputFolderChangedArgs


	// ------------------------------------------------
	// WPF Event Args for changing an Annotation
	//  Object property (e.g., color, thickness)
	// ------------------------------------------------
	public class AnnotationObjectPropChangedArgs : RoutedEventArgs
	{
		/// <summary>
		/// Only the index travels with the event; handlers look up the object and its changed
		/// property themselves.
		/// </summary>
		public AnnotationObjectPropChangedArgs( RoutedEvent e )
			: base( e )
		{ ; }

		public int ObjIndex
		{ get; set; }
	}// end of class AnnotationObjectPropChangedArgs


}// end of namespace GalveVel
