using Autofac;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.WorkSet.Browser;

namespace DalveRo.SPO.WorkSet
{
    /// <summary>
    /// Registers the work-set pane: the start view and the pane model that switches between it
    /// and the docbase view of 027. Each ViewSite resolves its own pane from its scope.
    /// </summary>
    public static class Bootstrap
    {
        public static void Wire(ContainerBuilder builder, EnvData env)
        {
            builder.InstallType<StartViewModel>()
                   .InstallType<DocbasePaneModel>();
        }

        /// <summary>
        /// The ids of the host's two work-set panes, handed back from Runner.Initialize.
        /// </summary>
        public static void CollectConstants(dynamic kv)
        {
            kv.WorkSet1 = Constants.WorkSet1;
            kv.WorkSet2 = Constants.WorkSet2;
        }
    }
}
