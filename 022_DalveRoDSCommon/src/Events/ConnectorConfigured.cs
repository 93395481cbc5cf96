/*
 * Carries connector settings: the repository location, certificate store and binding name, a
 * timeout, buffer and message size limits, result-count caps, and flags for parallel operation and
 * logging. It also holds an ini setting, field and group lists, and add-in and UI configuration.
 * Every setter is internal, so only code in this assembly can fill the event, while other
 * assemblies can only read it.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Models;

namespace DalveRo.DS.Common.Events {
    public sealed class ConnectorConfigured {
        public string DocbaseLocation { get; internal set; }

        public string CertificateStore { get; internal set; }

        public string BindingName { get; internal set; }

        public int Timeout { get; internal set; }

        public int MaxBufferPoolSize { get; internal set; }

        public int MaxBufferSize { get; internal set; }

        public int MaxReceivedMessageSize { get; internal set; }

        public int MaxResultCount { get; internal set; }

        public int MaxResultCountPerSource { get; internal set; }

        public bool ParallelOperation { get; internal set; }

        public bool LoggingEnabled { get; internal set; }

        public bool PerSessionLogging { get; internal set; }

        public string GarredexINI { get; internal set; }

        public IEnumerable<Field> ResmanObjectListFields { get; internal set; }

        public IEnumerable<Field> TaskmanSearchResultFields { get; internal set; }

        public IEnumerable<Group> LinkAttrNames { get; internal set; }

        public AddinInfo AddinInfo { get; internal set; }

        public UIConfig UIConfig { get; internal set; }
    }
}
