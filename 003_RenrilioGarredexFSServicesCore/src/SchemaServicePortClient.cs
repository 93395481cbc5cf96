/*
 * Acts as a WCF client proxy for the schema service contract, with no state of its own beyond the
 * channel held by ClientBase. Each public method copies its loose arguments into a request message
 * object and passes it through a cast to SchemaServicePort. That cast reaches an explicit
 * interface member, which forwards the message to base.Channel, and the method then returns the
 * response's @return value. Each operation is exposed twice: once under a lowercase name and once
 * under a PascalCase name. The two forms behave the same except that GetTypeInfos turns the
 * returned array into a List.
 */
using System;
using System.ServiceModel;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Renrilio.Garredex.FS.DataModel.Core.Context;
using Renrilio.Garredex.FS.DataModel.Core.Schema;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using Renrilio.Garredex.FS.Runtime;
using Renrilio.Garredex.FS.Runtime.Context;
using Renrilio.Garredex.FS.Runtime.Impl.Common;
using Renrilio.Garredex.FS.Runtime.Impl.Proxy;
using Renrilio.Garredex.FS.Runtime.Impl.ServiceProvider.WCF;
using TypeInfo = Renrilio.Garredex.FS.DataModel.Core.Schema.TypeInfo;
namespace Renrilio.Garredex.FS.Services.Core
{

    /// <summary>
    /// The class both consumes SchemaServicePort through ClientBase and implements it explicitly.
    /// That is what lets the public convenience methods route through the interface to the channel
    /// without recursing into themselves.
    /// </summary>
    public class SchemaServicePortClient : ClientBase<SchemaServicePort>, ISchemaService, IContextHolder, SchemaServicePort
    {
        public IServiceContext GetServiceContext()
        {
            // Throws on every call, so code that reaches this client through IContextHolder must
            // not rely on getting a service context from it.
            throw new NotSupportedException();
        }
                

        /// <summary>
        /// ClientBase looks up the configured endpoint whose contract matches the ConfigurationName
        /// "SchemaServicePort". WCF throws if there is no such endpoint or if there is more than
        /// one.
        /// </summary>
        public SchemaServicePortClient()
        {
        }

        /// <summary>
        /// Selects one named endpoint element from configuration, which is needed when several
        /// endpoints share this contract.
        /// </summary>
        public SchemaServicePortClient(string endpointConfigurationName) :
            base(endpointConfigurationName)
        {
        }

        /// <summary>
        /// Takes binding and behaviours from the named endpoint but replaces its address with the
        /// given URI string.
        /// </summary>
        public SchemaServicePortClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
        }

        public SchemaServicePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
        }

        /// <summary>
        /// Builds the client entirely in code from the binding and address, with no configuration
        /// lookup.
        /// </summary>
        public SchemaServicePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// Explicit implementation that hands the message object straight to the WCF channel. A
        /// fault declared on the contract reaches the caller as
        /// FaultException&lt;SerializableException&gt;, and the attribute hides this overload from
        /// IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getTypeInfoResponse SchemaServicePort.getTypeInfo(getTypeInfoRequest request)
        {
            return base.Channel.getTypeInfo(request);
        }

        /// <summary>
        /// Marked CLSCompliant(false) because a PascalCase twin, GetTypeInfo, exists further down,
        /// and CLS forbids public names that differ only in case.
        /// </summary>
        [CLSCompliantAttribute(false)]
        public TypeInfo getTypeInfo(string repositoryName, string schemaName, string typeName, OperationOptions options)
        {

            getTypeInfoRequest inValue = new getTypeInfoRequest();
            inValue.repositoryName = repositoryName;
            inValue.schemaName = schemaName;
            inValue.typeName = typeName;
            inValue.options = options;
            // The cast is required because the request-message overload is an explicit interface
            // member, which is only reachable through an interface reference.
            getTypeInfoResponse retVal = ((SchemaServicePort)(this)).getTypeInfo(inValue);
            // @return escapes the C# keyword. Whatever the service returns, including null, is
            // passed through unchanged.
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getPropertyInfoResponse SchemaServicePort.getPropertyInfo(getPropertyInfoRequest request)
        {
            // Forwards to the channel in the same way as the other explicit members; the channel
            // call blocks until the reply or a fault arrives.
            return base.Channel.getPropertyInfo(request);
        }

        /// <summary>
        /// The propertyName field narrows the lookup to one property of the named type within the
        /// repository and schema.
        /// </summary>
        [CLSCompliantAttribute(false)]
        public PropertyInfo getPropertyInfo(string repositoryName, string schemaName, string typeName, string propertyName, OperationOptions options)
        {
            getPropertyInfoRequest inValue = new getPropertyInfoRequest();
            inValue.repositoryName = repositoryName;
            inValue.schemaName = schemaName;
            inValue.typeName = typeName;
            inValue.propertyName = propertyName;
            inValue.options = options;
            getPropertyInfoResponse retVal = ((SchemaServicePort)(this)).getPropertyInfo(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getRepositoryInfoResponse SchemaServicePort.getRepositoryInfo(getRepositoryInfoRequest request)
        {
            return base.Channel.getRepositoryInfo(request);
        }

        /// <summary>
        /// Needs only a repository name, so the request carries just that name and the options.
        /// </summary>
        [CLSCompliantAttribute(false)]
        public RepositoryInfo getRepositoryInfo(string repositoryName, OperationOptions options)
        {
            getRepositoryInfoRequest inValue = new getRepositoryInfoRequest();
            inValue.repositoryName = repositoryName;
            inValue.options = options;
            getRepositoryInfoResponse retVal = ((SchemaServicePort)(this)).getRepositoryInfo(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSchemaInfoResponse SchemaServicePort.getSchemaInfo(getSchemaInfoRequest request)
        {
            return base.Channel.getSchemaInfo(request);
        }

        [CLSCompliantAttribute(false)]
        public SchemaInfo getSchemaInfo(string repositoryName, string schemaName, OperationOptions options)
        {
            getSchemaInfoRequest inValue = new getSchemaInfoRequest();
            inValue.repositoryName = repositoryName;
            inValue.schemaName = schemaName;
            inValue.options = options;
            getSchemaInfoResponse retVal = ((SchemaServicePort)(this)).getSchemaInfo(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getTypeInfosResponse SchemaServicePort.getTypeInfos(getTypeInfosRequest request)
        {
            return base.Channel.getTypeInfos(request);
        }

        /// <summary>
        /// Returns the service's array as is. Compare GetTypeInfos, which wraps the same result in
        /// a List.
        /// </summary>
        [CLSCompliantAttribute(false)]
        public TypeInfo[] getTypeInfos(string repositoryName, string schemaName, TypeFilter filter, OperationOptions options)
        {
            getTypeInfosRequest inValue = new getTypeInfosRequest();
            inValue.repositoryName = repositoryName;
            inValue.schemaName = schemaName;
            inValue.filter = filter;
            inValue.options = options;
            getTypeInfosResponse retVal = ((SchemaServicePort)(this)).getTypeInfos(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDynamicAssistValuesResponse SchemaServicePort.getDynamicAssistValues(getDynamicAssistValuesRequest request)
        {
            return base.Channel.getDynamicAssistValues(request);
        }

        /// <summary>
        /// propertySet is sent along with the property coordinates, so the values that come back
        /// are computed against the properties supplied by the caller.
        /// </summary>
        [CLSCompliantAttribute(false)]
        public ValueAssist getDynamicAssistValues(string repositoryName, string schemaName, string typeName, string propertyName,
            PropertySet propertySet, OperationOptions options)
        {
            getDynamicAssistValuesRequest inValue = new getDynamicAssistValuesRequest();
            inValue.repositoryName = repositoryName;
            inValue.schemaName = schemaName;
            inValue.typeName = typeName;
            inValue.propertyName = propertyName;
            inValue.propertySet = propertySet;
            inValue.options = options;
            getDynamicAssistValuesResponse retVal = ((SchemaServicePort)(this)).getDynamicAssistValues(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getValueAssistSnapshotResponse SchemaServicePort.getValueAssistSnapshot(getValueAssistSnapshotRequest request)
        {
            return base.Channel.getValueAssistSnapshot(request);
        }

        /// <summary>
        /// Unlike the other operations, this one takes an already built ValueAssistRequest and adds
        /// the changed properties beside it, rather than passing repository, schema and type names.
        /// </summary>
        [CLSCompliantAttribute(false)]
        public ValueAssistSnapshot getValueAssistSnapshot(ValueAssistRequest request, PropertySet changedProperties, OperationOptions options)
        {
            getValueAssistSnapshotRequest inValue = new getValueAssistSnapshotRequest();
            inValue.request = request;
            inValue.changedProperties = changedProperties;
            inValue.options = options;
            getValueAssistSnapshotResponse retVal = ((SchemaServicePort)(this)).getValueAssistSnapshot(inValue);
            return retVal.@return;
        }

        /// <summary>
        /// Repeats the body of getTypeInfo line for line instead of delegating to it, so a change
        /// to how the request is built has to be made in both places.
        /// </summary>
        public TypeInfo GetTypeInfo(string repositoryName, string schemaName, string typeName, OperationOptions options)
        {
            getTypeInfoRequest inValue = new getTypeInfoRequest();
            inValue.repositoryName = repositoryName;
            inValue.schemaName = schemaName;
            inValue.typeName = typeName;
            inValue.options = options;
            getTypeInfoResponse retVal = ((SchemaServicePort)(this)).getTypeInfo(inValue);
            return retVal.@return;
        }

        /// <summary>
        /// Twin of getPropertyInfo; the same request fields are filled, in the same order.
        /// </summary>
        public PropertyInfo GetPropertyInfo(string repositoryName, string schemaName, string typeName, string propertyName, OperationOptions options)
        {
            getPropertyInfoRequest inValue = new getPropertyInfoRequest();
            inValue.repositoryName = repositoryName;
            inValue.schemaName = schemaName;
            inValue.typeName = typeName;
            inValue.propertyName = propertyName;
            inValue.options = options;
            getPropertyInfoResponse retVal = ((SchemaServicePort)(this)).getPropertyInfo(inValue);
            return retVal.@return;
        }

        /// <summary>
        /// Twin of getRepositoryInfo; only the repository name and options go into the message.
        /// </summary>
        public RepositoryInfo GetRepositoryInfo(string repositoryName, OperationOptions options)
        {
            getRepositoryInfoRequest inValue = new getRepositoryInfoRequest();
            inValue.repositoryName = repositoryName;
            inValue.options = options;
            getRepositoryInfoResponse retVal = ((SchemaServicePort)(this)).getRepositoryInfo(inValue);
            return retVal.@return;
        }

        /// <summary>
        /// Twin of getSchemaInfo, with identical request building and unwrapping.
        /// </summary>
        public SchemaInfo GetSchemaInfo(string repositoryName, string schemaName, OperationOptions options)
        {
            getSchemaInfoRequest inValue = new getSchemaInfoRequest();
            inValue.repositoryName = repositoryName;
            inValue.schemaName = schemaName;
            inValue.options = options;
            getSchemaInfoResponse retVal = ((SchemaServicePort)(this)).getSchemaInfo(inValue);
            return retVal.@return;
        }

        /// <summary>
        /// The only PascalCase method whose return type differs from its lowercase twin: it returns
        /// a List instead of an array.
        /// </summary>
        public List<TypeInfo> GetTypeInfos(string repositoryName, string schemaName, TypeFilter filter, OperationOptions options)
        {
            getTypeInfosRequest inValue = new getTypeInfosRequest();
            inValue.repositoryName = repositoryName;
            inValue.schemaName = schemaName;
            inValue.filter = filter;
            inValue.options = options;
            getTypeInfosResponse retVal = ((SchemaServicePort)(this)).getTypeInfos(inValue);
            // Copies the array into a new List, so a reply of three TypeInfo entries yields a list
            // of Count 3, and an empty array yields an empty list. A null @return stays null
            // instead of becoming an empty list, so callers still need a null check.
            return retVal.@return != null ? new List<TypeInfo>(retVal.@return) : null;
        }

        /// <summary>
        /// Twin of getDynamicAssistValues; all six arguments are copied into the request unchanged.
        /// </summary>
        public ValueAssist GetDynamicAssistValues(string repositoryName, string schemaName, string typeName, string propertyName,
            PropertySet propertySet, OperationOptions options)
        {
            getDynamicAssistValuesRequest inValue = new getDynamicAssistValuesRequest();
            inValue.repositoryName = repositoryName;
            inValue.schemaName = schemaName;
            inValue.typeName = typeName;
            inValue.propertyName = propertyName;
            inValue.propertySet = propertySet;
            inValue.options = options;
            getDynamicAssistValuesResponse retVal = ((SchemaServicePort)(this)).getDynamicAssistValues(inValue);
            return retVal.@return;
        }

        /// <summary>
        /// Twin of getValueAssistSnapshot. The ValueAssistRequest and the changed properties travel
        /// in one message, and the snapshot in the reply is returned unchanged.
        /// </summary>
        public ValueAssistSnapshot GetValueAssistSnapshot(ValueAssistRequest request, PropertySet changedProperties, OperationOptions options)
        {
            getValueAssistSnapshotRequest inValue = new getValueAssistSnapshotRequest();
            inValue.request = request;
            inValue.changedProperties = changedProperties;
            inValue.options = options;
            getValueAssistSnapshotResponse retVal = ((SchemaServicePort)(this)).getValueAssistSnapshot(inValue);
            return retVal.@return;
        }
       
    }
}
