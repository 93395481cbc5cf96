using Autofac;
using DalveRo.Kit.Wpf.Widgets;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;

namespace DalveRo.SPO.TaskSet
{
    /// <summary>
    /// Registers the task-manager shell with its four result pages; each actor gets its own
    /// progress and results page. The ViewSite resolves the shell from its scope.
    /// </summary>
    public static class Bootstrap
    {
        public static void Wire(ContainerBuilder builder, EnvData env)
        {
            builder.InstallType<ShellViewModel>()
                   .InstallType<ActorPageModel>()
                   .InstallType<ProgressPageModel>()
                   .InstallType<ResultsPageModel>();
        }
    }
}
