using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Content;
using Renrilio.Garredex.FS.DataModel.Core.Context;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.Runtime;
using Renrilio.Garredex.FS.Runtime.Context;
using Renrilio.Garredex.FS.Services.Core;
using Xunit;

namespace DS.Tests
{
    /// <summary>
    /// The client library's route to the server: a context and binding set up as the DS gateway
    /// (021 Factory) does, the project's WCF clients, SOAP over loopback.
    /// </summary>
    public class StandInRouteTests
    {
        private static IServiceContext Context(string password)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 10485760 };
            binding.Security.Mode = BasicHttpSecurityMode.Transport;
            ServiceFactory.Instance.SetBinding(binding);
            var context = ContextFactory.Instance.NewContext();
            context.SetProfile(new ContentTransferProfile { TransferMode = ContentTransferMode.UCF });
            context.SetProfile(new PropertyProfile(PropertyFilterMode.ALL));
            context.SetIdentities(new List<Identity> { new RepositoryIdentity(StandIn.RepositoryName, StandIn.User, password, "") });
            return context;
        }

        [Fact]
        public void QueriesChecksOutToLocalFileAndChecksInNewVersion()
        {
            using (var standIn = StandIn.Start(r => r.AddDocument("/Docs/Guides", "intro.xml", "<topic>v1</topic>")))
            {
                var context = Context(StandIn.Password);
                var query = ServiceFactory.Instance.GetRemoteService<IQueryService>(context, "core", standIn.Location);
                var dql = new PassthroughQuery { QueryString = "SELECT r_object_id, object_name FROM dm_document WHERE FOLDER('/Docs/Guides') ORDER BY object_name" };
                var found = query.Execute(dql, new QueryExecution(), null).DataObjects.Single();
                Assert.Equal("intro.xml", found.Properties.Get("object_name").GetValueAsString());

                var versions = ServiceFactory.Instance.GetRemoteService<IVersionControlService>(context, "core", standIn.Location);
                var ids = new ObjectIdentitySet(found.Identity);
                var options = new OperationOptions { ContentProfile = new ContentProfile(FormatFilter.ANY, null, PageFilter.ANY, 0, PageModifierFilter.ANY, null) };
                var local = versions.Checkout(ids, options).DataObjects.Single().Contents.Single().GetAsFile();
                Assert.Equal("<topic>v1</topic>", File.ReadAllText(local.FullName));

                File.WriteAllText(local.FullName, "<topic>v2</topic>");
                var input = new DataObject(found.Identity);
                input.Contents.Add(new FileContent(local.FullName, null));
                var checkedIn = versions.Checkin(new DataPackage(input), VersionStrategy.NEXT_MAJOR, false, new List<string> { "approved" },
                    new OperationOptions { CheckinProfile = new CheckinProfile { MakeCurrent = true } }).DataObjects.Single();

                var labels = ((Renrilio.Garredex.FS.DataModel.Core.Properties.StringArrayProperty)checkedIn.Properties.Get("r_version_label")).Values;
                Assert.Equal(new[] { "2.0", "CURRENT", "approved" }, labels);
                Assert.Equal("", checkedIn.Properties.Get("r_lock_owner").GetValueAsString());
                Assert.Equal("<topic>v2</topic>", System.Text.Encoding.UTF8.GetString(standIn.Repository.ReadContent(standIn.Repository.ByPath("/Docs/Guides/intro.xml"))));
            }
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            using (var standIn = StandIn.Start())
            {
                var query = ServiceFactory.Instance.GetRemoteService<IQueryService>(Context("wrong"), "core", standIn.Location);
                var fault = Assert.Throws<FaultException<SerializableException>>(() =>
                    query.Execute(new PassthroughQuery { QueryString = "SELECT r_object_id FROM dm_cabinet" }, new QueryExecution(), null));
                Assert.Contains("AUTHENTICATION", fault.Message);
            }
        }
    }
}
