/*
 * Dialog that, once loaded, embeds a preferences control bound to the given viewer; OK applies its
 * settings to the viewer and closes true, Cancel closes false.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalveVel
{
	public partial class ViewPreferencesDlg : Window
	{
		CylaVoCtrl _Viewer = null;
		ViewPreferencesCtrl _Prefs = null;

		public ViewPreferencesDlg( CylaVoCtrl MainViewer )
		{
			InitializeComponent();
			this._Viewer = MainViewer;
		}


		private void Window_Loaded( object sender, RoutedEventArgs e )
		{
			// update display
			if ( this._Viewer == null )
				return;

			// The control fills itself from the viewer's current values in its own Loaded handler,
			// after it joins this grid.
			this._Prefs = new ViewPreferencesCtrl( this._Viewer );
			this.gridPrefs.Children.Add( this._Prefs );
		}

		private void btnOK_Click( object sender, RoutedEventArgs e )
		{
			this._Prefs.Apply();
			this.DialogResult = true;
		}

		private void btnCancel_Click( object sender, RoutedEventArgs e )
		{
			this.DialogResult = false;
		}
	}
}
