using System.IO;
using System.Linq;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Dfs;
using Autofac;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.Runtime.Context;
using Xunit;

namespace DS.Tests
{
    /// <summary>
    /// 021 Factory: the binding and service context come from the connector's settings, the
    /// identity from the login, and the services it hands out reach the configured server.
    /// </summary>
    public class DfsFactoryTests
    {
        [Fact]
        public void FactoryReachesTheConfiguredServerAsTheConnectedUser()
        {
            using (var standIn = StandIn.Start(r => r.AddDocument("/Docs", "intro.xml", "<topic/>")))
            using (var parts = new ClientParts())
            {
                object context = null;
                parts.Bus.Subscribe<DfsContextInitialized>(e => context = e.Context);
                parts.Connector.ConfigureAdapter(ClientParts.ConfigFolder(standIn));
                parts.Bus.Publish(new RepositoryConnected {
                    RepoName = StandIn.RepositoryName, UserName = StandIn.User, Password = StandIn.Password, Domain = ""
                });
                Assert.IsAssignableFrom<IServiceContext>(context);

                var dfs = parts.Container.Resolve<IFactory>();
                Assert.Equal(StandIn.RepositoryName, dfs.RepositoryName);
                Assert.Equal(File.ReadAllLines(Path.Combine(ClientParts.Bin, "dql", "doc_props.txt")), dfs.DocumentPropNames);
                Assert.Contains(StandIn.RepositoryName,
                    dfs.RepositoryService(standIn.Location).GetRepositoryList(null).Select(r => r.Name));

                var found = dfs.QueryService.Execute(new PassthroughQuery {
                    QueryString = "SELECT r_object_id FROM dm_document WHERE FOLDER('/Docs')"
                }, new QueryExecution(), null).DataObjects.Single();
                var oid = found.Properties.Get("r_object_id").GetValueAsString();
                var doc = dfs.ObjectService.Get(dfs.CreateIdSet(new CmsId(objectId: oid)),
                    new OperationOptions { PropertyProfile = dfs.PropertyProfile }).DataObjects.Single();
                Assert.Equal("intro.xml", doc.Properties.Get("object_name").GetValueAsString());
            }
        }
    }
}
