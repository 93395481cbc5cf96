// Stand-in for SourceGit.DalveRo.Launcher, the Git client's repository panel that DalveRo.Git.Resman's
// ViewSite hosts in an ElementHost. A plain view: it keeps the detail site it is connected to.
using System.Windows.Controls;

namespace SourceGit.DalveRo
{
    public class Launcher : UserControl
    {
        private object fDetailSite;
        private bool fStarted;

        public Launcher()
        {
            Content = new TextBlock { Text = "SourceGit (stand-in)" };
        }

        public void Connect(object detailSite)
        {
            fDetailSite = detailSite;
        }

        public void StartUp()
        {
            fStarted = true;
        }
    }
}
