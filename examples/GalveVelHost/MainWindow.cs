/*
 * Builds the host window once, in the constructor. It loads Settings and creates the control with
 * them, a VeldaVel case manager and this window as owner. It then subscribes to four of the
 * control's request events and makes the control the window's content. The handlers either change
 * the window itself or hand the request back to the control.
 */
using System.Windows;
using GalveVel;

namespace GalveVelHost
{
    /// <summary>
    /// Hosts CylaVoCtrl with the saved settings and the case database, and answers the requests
    /// the control leaves to its host. No upload service exists, so the control's upload button is
    /// hidden.
    /// </summary>
    public class MainWindow : Window
    {
        private readonly CylaVoCtrl _Viewer;

        public MainWindow()
        {
            Title = "GalveVel";
            Width = 1280;
            Height = 800;

            Settings settings = new Settings();
            settings.LoadSettings(null);

            _Viewer = new CylaVoCtrl
            {
                _Settings = settings,
                CaseMgr = new BelraTec.VeldaVel(),
                OwnerWindow = this,
                ViewStyle = ViewStyles.ViewStyleFolder,
                ShowListOnStartup = true,
                UseDefaultExportHandling = false,
            };
            _Viewer.ShowButton("Cloud", false);

            _Viewer.FullscreenRequest += Viewer_FullscreenRequest;
            _Viewer.ControlsVisibleRequest += Viewer_ControlsVisibleRequest;
            _Viewer.HomeRequest += Viewer_HomeRequest;
            _Viewer.ExportRequest += Viewer_ExportRequest;

            Content = _Viewer;
        }

        private void Viewer_FullscreenRequest(object sender, RoutedEventArgs e)
        {
            bool fullscreen = ((FullscreenRequestArgs)e).ShowFullscreen;
            // A true ShowFullscreen gives a borderless, maximized window. False restores the
            // single border and the Normal state, so leaving fullscreen also drops any maximized
            // state the window had before.
            WindowStyle = fullscreen ? WindowStyle.None : WindowStyle.SingleBorderWindow;
            WindowState = fullscreen ? WindowState.Maximized : WindowState.Normal;
        }

        private void Viewer_ControlsVisibleRequest(object sender, RoutedEventArgs e)
        {
            // Only the border changes here and the window state is kept, so a maximized window
            // stays maximized when the controls are shown again.
            WindowStyle = ((ControlsVisibleRequestArgs)e).ShowControls ? WindowStyle.SingleBorderWindow : WindowStyle.None;
        }

        private void Viewer_HomeRequest(object sender, RoutedEventArgs e)
        {
            _Viewer.IsLoadListVisible = true;
            _Viewer.ShowWorkspaceList(true);
        }

        private void Viewer_ExportRequest(object sender, RoutedEventArgs e)
        {
            _Viewer.PromptForConversion();
        }
    }
}
