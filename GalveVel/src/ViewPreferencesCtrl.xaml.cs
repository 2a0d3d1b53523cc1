using System.Windows;
using System.Windows.Controls;

namespace GalveVel
{
	public partial class ViewPreferencesCtrl : UserControl
	{
		CylaVoCtrl _Viewer = null;

		/// <summary>
		/// The viewer given here is the one Apply writes back to.
		/// </summary>
		public ViewPreferencesCtrl( CylaVoCtrl MainViewer )
		{
			InitializeComponent();
			this._Viewer = MainViewer;
		}

		/// <summary>
		/// Values are read on Loaded rather than in the constructor, so the control shows the
		/// viewer's settings as they are when it is displayed.
		/// </summary>
		private void UserControl_Loaded( object sender, RoutedEventArgs e )
		{
			// update display
			if ( this._Viewer == null )
				return;

			// The slider shows percent while the viewer stores a fraction, so 0.25 displays as 25
			// and Apply divides by 100 to restore it.
			this.sliderOverlap.Value = this._Viewer.OverlapFactor * 100;
			this.chkInvertArrows.IsChecked = this._Viewer.PanReversed;
			this.chkInvertMousewheel.IsChecked = this._Viewer.ZoomWheelReversed;
			this.sliderMaxZoom.Value = this._Viewer.MaximumZoom;
		}



		// ***
		// *   Public Function(s)
		// ***

		public void Apply()
		{
			// Get control setting(s)
			double d = this.sliderOverlap.Value / 100.0;
			this._Viewer.OverlapFactor = d;
			// Invert Pan Direciton setting
			this._Viewer.PanReversed = this.chkInvertArrows.IsChecked.Value;
			// Invert Zoom Wheel Direciton setting
			this._Viewer.ZoomWheelReversed = this.chkInvertMousewheel.IsChecked.Value;
			// Maximum Zoom setting
			this._Viewer.MaximumZoom = this.sliderMaxZoom.Value;
		}
	}// end of class ViewPreferencesCtrl

}// end of namespace GalveVel
