// Stand-in for MahApps.Metro's MetroWindow, which no registry serves: a plain WPF window, without
// the Metro chrome.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
