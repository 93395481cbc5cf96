// Stand-in for MahApps.Metro's MetroProgressBar, which no registry serves: a plain WPF progress bar,
// without the Metro animation.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class MetroProgressBar : ProgressBar
    {
    }
}
