/*
 * Bundles a WPF ProgressBar reference with an integer maximum, as two public fields.
 */
using System.Windows;


namespace GalveVel
{
    public class LoadworkspaceInfo
    {
        public System.Windows.Controls.ProgressBar progress;
        public int MaxEvents;
    }
}
