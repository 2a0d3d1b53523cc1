using System;
using System.Windows;
using System.Windows.Threading;

namespace GalveVelHost
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            MainWindow window = new MainWindow();
            // WPF raises no Unloaded once shutdown has begun, and the control saves its settings
            // in Unloaded. Closing the window queues that Unloaded at Loaded priority, so the
            // shutdown is queued below it.
            window.Closed += (s, a) => Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(Shutdown));
            window.Show();
        }
    }
}
