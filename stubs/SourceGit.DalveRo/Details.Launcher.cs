// Stand-in for SourceGit.DalveRo.Details.Launcher, the Git client's detail panel that
// DalveRo.Git.Taskman's ViewSite hosts in an ElementHost and hands out as the detail site.
using System.Windows.Controls;

namespace SourceGit.DalveRo.Details
{
    public class Launcher : UserControl
    {
        public Launcher()
        {
            Content = new TextBlock { Text = "SourceGit details (stand-in)" };
        }
    }
}
