namespace GalveVel
{
    using System.Windows;
    using System.Windows.Controls;
}
