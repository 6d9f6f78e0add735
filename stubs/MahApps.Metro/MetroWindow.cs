// Stand-in for the MahApps.Metro package, which no registry here serves: the members that GalvoDor
// calls, done in plain WPF.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A plain window.
    /// </summary>
    public class MetroWindow : Window
    {
    }
}
