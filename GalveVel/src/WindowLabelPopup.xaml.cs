/*
 * Window showing one label view, created in the constructor and placed as the grid's only child on
 * each load.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalveVel
{
	public partial class WindowLabelPopup : Window
	{
		public LabelViewCtrl LabelView;

		public WindowLabelPopup()
		{
			InitializeComponent();
			LabelView = new LabelViewCtrl();
		}

		private void Window_Loaded( object sender, RoutedEventArgs e )
		{
			gridLabel.Children.Clear();
			gridLabel.Children.Add( LabelView );
		}

	}
}
