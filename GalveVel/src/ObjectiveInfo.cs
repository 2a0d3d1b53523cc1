/*
 * Plain data holders: a Mag value with two image names, and event arguments carrying a selected
 * Mag and its index.
 */
#region Object Info Class

namespace GalveVel
{
    using System;
    public class ObjectiveInfo
    {
        public double Mag { get; set; }
        public string ResImageName { get; set; }
        public string ResImageSmallName { get; set; }
    }

    /// <summary>
    /// Passes the routed event to the base, so handlers read Mag and Index.
    /// </summary>
    public class MagSelectedArgs : System.Windows.RoutedEventArgs
    {
        public MagSelectedArgs(System.Windows.RoutedEvent e) : base(e)
        {
        }

        public double Mag { get; set; }
        public int Index { get; set; }
    }
}

#endregion Object Info Class
