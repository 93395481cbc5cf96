using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autofac;
using DalveRo.DS.Addin;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Host;
using Renrilio.Garredex.FS.Runtime.Context;
using Xunit;

namespace DS.Tests
{
    /// <summary>
    /// A customer add-in: it refuses a check-in of documents without a title.
    /// </summary>
    public sealed class TitleRequiredAddin : IAddin, ICheckinAddin
    {
        public IServiceContext Context { get; private set; }

        public void Initialize(IServiceContext context, IHostView host) => Context = context;

        public void ShutDown() => Context = null;

        public ConfigureCheckinResponse ConfigureCheckin(IConfigureCheckinRequest req) => new ConfigureCheckinResponse();

        public ValidateCheckinResponse ValidateCheckin(IValidateCheckinRequest req) => new ValidateCheckinResponse {
            Results = req.ObjectItems.Select(item => new ValidateCheckinResponse.Result {
                ObjectId = (string)item["r_object_id"],
                Error = string.IsNullOrEmpty(item["title"] as string) ? "A title is required" : null
            }).ToArray()
        };
    }

    /// <summary>
    /// 015 Host: the add-in the connector's settings name is loaded, gets the session once the
    /// user is connected, and answers the check-in validation the checkin saga asks for; one that
    /// fails to load is logged.
    /// </summary>
    [Collection(QueryParts.Collection)]
    public class HostAddinTests
    {
        private sealed class Request : IValidateCheckinRequest
        {
            public IList<IDictionary<string, object>> ObjectItems { get; set; }
        }

        [Fact]
        public void HostLoadsTheConfiguredAddinWhichValidatesTheCheckin()
        {
            using (var standIn = StandIn.Start())
            using (var parts = new QueryParts(standIn, new XElement("AddinLocation", Path.GetFileName(typeof(TitleRequiredAddin).Assembly.Location))))
            {
                parts.Login();

                var host = parts.Container.Resolve<IHost>();
                Assert.NotNull(((dynamic)host.Addin).Context);
                var res = (host.Addin as ICheckinAddin).ValidateCheckin(new Request {
                    ObjectItems = new List<IDictionary<string, object>> {
                        new Dictionary<string, object> { ["r_object_id"] = "0900000000000001", ["title"] = "Intro" },
                        new Dictionary<string, object> { ["r_object_id"] = "0900000000000002", ["title"] = "" }
                    }
                });
                Assert.Equal(new[] { "0900000000000002" }, res.Errors.Select(r => r.ObjectId));

                parts.Bus.Publish(new Shutdown());
                Assert.Null(host.Addin);
            }
        }

        [Fact]
        public void AnAddinThatFailsToLoadIsLoggedAndTheConnectorStillConfigures()
        {
            using (var standIn = StandIn.Start())
            // The connector is configured as the parts start; a failure escaping it would end here.
            using (var parts = new QueryParts(standIn, new XElement("AddinLocation", "NoSuchAddin.dll")))
            {
                Assert.Null(parts.Container.Resolve<IHost>().Addin);
                Assert.Contains("NoSuchAddin", parts.LogText);
                parts.Login();
            }
        }
    }
}
