/*
 * Defines the request and reply message types for a set of schema lookups: type, property,
 * repository and schema info, filtered type lists, dynamic assist values and value-assist
 * snapshots. Each request class holds the operation's arguments as public fields, numbered from
 * Order 0 with OperationOptions in the last slot. Each reply class holds one @return member read
 * from a getXResponse wrapper. A caller fills a request through its constructor and WCF's
 * XmlSerializer writes it as a getX element in the shared namespace with unprefixed children. The
 * classes keep no state beyond these fields and run no logic of their own.
 */
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using Renrilio.Garredex.FS.Runtime.Impl.Common;
using Renrilio.Garredex.FS.Runtime.Impl.ServiceProvider.WCF;
using TypeInfo = Renrilio.Garredex.FS.DataModel.Core.Schema.TypeInfo;
namespace Renrilio.Garredex.FS.Services.Core
{
    /// <summary>
    /// Request and response types are wrapped message contracts. The wrapper names, namespace and
    /// member Order values fix the element names and their sequence on the wire, so renaming a
    /// field or changing its Order breaks agreement with the server's schema.
    /// </summary>
    [MessageContract(WrapperName = "getTypeInfo", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/", IsWrapped = true)]
    public class getTypeInfoRequest
    {
        /// <summary>
        /// Unqualified form writes child elements without a namespace prefix, as the wrapped
        /// service style expects. With IsNullable false, a null field is left out of the message
        /// instead of being sent as xsi:nil.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 0)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string repositoryName;

        /// <summary>
        /// Sits between repositoryName and typeName; when null it is dropped, so the server
        /// receives repositoryName followed directly by typeName.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 1)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string schemaName;

        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 2)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string typeName;

        /// <summary>
        /// Options is always the last body member of each request, after the operation's own
        /// arguments.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 3)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public OperationOptions options;

        /// <summary>
        /// Every field stays null, so an instance built this way and then sent carries only the
        /// empty getTypeInfo wrapper, because null members are left out.
        /// </summary>
        public getTypeInfoRequest()
        {
        }

        /// <summary>
        /// Sets the same fields in their wire order. The parameterless constructor is still needed
        /// by the serializer.
        /// </summary>
        public getTypeInfoRequest(string repositoryName, string schemaName, string typeName, OperationOptions options)
        {
            // For example, new getTypeInfoRequest("r", "s", "t", null) is written as a getTypeInfo
            // element in the service namespace holding unprefixed repositoryName, schemaName and
            // typeName children and no options element.
            this.repositoryName = repositoryName;
            this.schemaName = schemaName;
            this.typeName = typeName;
            this.options = options;
        }
    }

    /// <summary>
    /// The wrapper must be named after the operation with a Response suffix, or WCF will not match
    /// the reply to the call.
    /// </summary>
    [MessageContract(WrapperName = "getTypeInfoResponse", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/", IsWrapped = true)]
    public class getTypeInfoResponse
    {
        /// <summary>
        /// An absent element deserializes to null, which the client passes on unchanged.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 0)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public TypeInfo @return;

        public getTypeInfoResponse()
        {
        }

        public getTypeInfoResponse(TypeInfo @return)
        {
            this.@return = @return;
        }
    }

    /// <summary>
    /// Repeats getTypeInfo's first three elements and adds propertyName at Order 3, which moves
    /// options to Order 4, so the two requests cannot stand in for each other on the wire.
    /// </summary>
    [MessageContract(WrapperName = "getPropertyInfo", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/", IsWrapped = true)]
    public class getPropertyInfoRequest
    {
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 0)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string repositoryName;

        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 1)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string schemaName;

        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 2)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string typeName;

        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 3)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string propertyName;

        /// <summary>
        /// Order 4 here against 3 in getTypeInfoRequest: each request numbers its own members from
        /// 0, and options takes the next free position.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 4)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public OperationOptions options;

        public getPropertyInfoRequest()
        {
        }

        /// <summary>
        /// Parameters follow the wire order, and all four names are strings, so passing two of them
        /// in swapped positions still compiles and sends each value in the wrong element.
        /// </summary>
        public getPropertyInfoRequest(string repositoryName, string schemaName, string typeName, string propertyName, OperationOptions options)
        {
            this.repositoryName = repositoryName;
            this.schemaName = schemaName;
            this.typeName = typeName;
            this.propertyName = propertyName;
            this.options = options;
        }
    }

    /// <summary>
    /// Shaped like getTypeInfoResponse but with a PropertyInfo result; only the wrapper name tells
    /// the two replies apart.
    /// </summary>
    [MessageContract(WrapperName = "getPropertyInfoResponse", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/", IsWrapped = true)]
    public class getPropertyInfoResponse
    {
        /// <summary>
        /// The full namespace fixes which PropertyInfo is meant, whatever the using directives
        /// above bring in.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 0)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public Renrilio.Garredex.FS.DataModel.Core.Schema.PropertyInfo @return;

        public getPropertyInfoResponse()
        {
        }

        public getPropertyInfoResponse(Renrilio.Garredex.FS.DataModel.Core.Schema.PropertyInfo @return)
        {
            this.@return = @return;
        }
    }

    /// <summary>
    /// The smallest request: repositoryName at Order 0 and options at Order 1.
    /// </summary>
    [MessageContract(WrapperName = "getRepositoryInfo", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/", IsWrapped = true)]
    public class getRepositoryInfoRequest
    {
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 0)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string repositoryName;

        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 1)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public OperationOptions options;

        public getRepositoryInfoRequest()
        {
        }

        public getRepositoryInfoRequest(string repositoryName, OperationOptions options)
        {
            this.repositoryName = repositoryName;
            this.options = options;
        }
    }

    [MessageContract(WrapperName = "getRepositoryInfoResponse", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/", IsWrapped = true)]
    public class getRepositoryInfoResponse
    {
        /// <summary>
        /// Also fully qualified; TypeInfo is the only Schema type this file reaches through an
        /// alias.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 0)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public Renrilio.Garredex.FS.DataModel.Core.Schema.RepositoryInfo @return;

        public getRepositoryInfoResponse()
        {
        }

        public getRepositoryInfoResponse(Renrilio.Garredex.FS.DataModel.Core.Schema.RepositoryInfo @return)
        {
            this.@return = @return;
        }
    }

    /// <summary>
    /// Carries the repository and schema names, then options at Order 2, one element fewer than
    /// getTypeInfoRequest.
    /// </summary>
    [MessageContract(WrapperName = "getSchemaInfo", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/", IsWrapped = true)]
    public class getSchemaInfoRequest
    {
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 0)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string repositoryName;

        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 1)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string schemaName;

        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 2)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public OperationOptions options;

        public getSchemaInfoRequest()
        {
        }

        public getSchemaInfoRequest(string repositoryName, string schemaName, OperationOptions options)
        {
            this.repositoryName = repositoryName;
            this.schemaName = schemaName;
            this.options = options;
        }
    }

    [MessageContract(WrapperName = "getSchemaInfoResponse", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/", IsWrapped = true)]
    public class getSchemaInfoResponse
    {
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 0)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public Renrilio.Garredex.FS.DataModel.Core.Schema.SchemaInfo @return;

        public getSchemaInfoResponse()
        {
        }

        public getSchemaInfoResponse(Renrilio.Garredex.FS.DataModel.Core.Schema.SchemaInfo @return)
        {
            this.@return = @return;
        }
    }

    /// <summary>
    /// The filter is sent as part of the body, so a null filter is left out of the message rather
    /// than sent as empty.
    /// </summary>
    [MessageContract(WrapperName = "getTypeInfos", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/", IsWrapped = true)]
    public class getTypeInfosRequest
    {
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 0)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string repositoryName;

        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 1)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string schemaName;

        /// <summary>
        /// Takes the slot that typeName holds in getTypeInfoRequest, so options sits at Order 3
        /// again.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 2)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public Renrilio.Garredex.FS.DataModel.Core.Schema.TypeFilter filter;

        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 3)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public OperationOptions options;

        public getTypeInfosRequest()
        {
        }

        public getTypeInfosRequest(string repositoryName, string schemaName, Renrilio.Garredex.FS.DataModel.Core.Schema.TypeFilter filter, OperationOptions options)
        {
            this.repositoryName = repositoryName;
            this.schemaName = schemaName;
            this.filter = filter;
            this.options = options;
        }
    }

    [MessageContract(WrapperName = "getTypeInfosResponse", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/", IsWrapped = true)]
    public class getTypeInfosResponse
    {
        /// <summary>
        /// The explicit element name and the lack of an XmlArray wrapper make each type a repeated
        /// sibling "return" element directly under the wrapper. When there are no matches, no
        /// elements arrive and the array may be null.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 0)]
        [XmlElementAttribute("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public Renrilio.Garredex.FS.DataModel.Core.Schema.TypeInfo[] @return;

        public getTypeInfosResponse()
        {
        }

        /// <summary>
        /// The array is stored as given; when written, an empty array and a null one both produce
        /// no return elements.
        /// </summary>
        public getTypeInfosResponse(Renrilio.Garredex.FS.DataModel.Core.Schema.TypeInfo[] @return)
        {
            this.@return = @return;
        }
    }

    /// <summary>
    /// The largest request: four names, a property set and options, six elements in all.
    /// </summary>
    [MessageContract(WrapperName = "getDynamicAssistValues", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/", IsWrapped = true)]
    public class getDynamicAssistValuesRequest
    {
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 0)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string repositoryName;

        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 1)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string schemaName;

        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 2)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string typeName;

        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 3)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public string propertyName;

        /// <summary>
        /// The property set is placed after the four names, at position 4; inserting a member
        /// before it would shift the positions that follow.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 4)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public PropertySet propertySet;

        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 5)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public OperationOptions options;

        public getDynamicAssistValuesRequest()
        {
        }

        /// <summary>
        /// The PropertySet reference is stored, not copied, so changes made to that object before
        /// the message is sent are still written.
        /// </summary>
        public getDynamicAssistValuesRequest(string repositoryName, string schemaName, string typeName, string propertyName,
            PropertySet propertySet, OperationOptions options)
        {
            this.repositoryName = repositoryName;
            this.schemaName = schemaName;
            this.typeName = typeName;
            this.propertyName = propertyName;
            this.propertySet = propertySet;
            this.options = options;
        }
    }

    [MessageContract(WrapperName = "getDynamicAssistValuesResponse", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/", IsWrapped = true)]
    public class getDynamicAssistValuesResponse
    {
        /// <summary>
        /// A single ValueAssist, unlike the array that getTypeInfosResponse carries.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 0)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public Renrilio.Garredex.FS.DataModel.Core.Schema.ValueAssist @return;

        public getDynamicAssistValuesResponse()
        {
        }

        public getDynamicAssistValuesResponse(Renrilio.Garredex.FS.DataModel.Core.Schema.ValueAssist @return)
        {
            this.@return = @return;
        }
    }

    /// <summary>
    /// Unlike the other requests, this one names no repository or schema; the nested request object
    /// carries that context.
    /// </summary>
    [MessageContract(WrapperName = "getValueAssistSnapshot", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/", IsWrapped = true)]
    public class getValueAssistSnapshotRequest
    {
        /// <summary>
        /// The ValueAssistRequest takes Order 0, the slot where the other requests put
        /// repositoryName.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 0)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public Renrilio.Garredex.FS.DataModel.Core.Schema.ValueAssistRequest request;

        /// <summary>
        /// Only the changed properties are sent, not the full set.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 1)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public PropertySet changedProperties;

        /// <summary>
        /// Order 2 here, because only the request and the changed properties come before it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 2)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public OperationOptions options;

        public getValueAssistSnapshotRequest()
        {
        }

        /// <summary>
        /// Stores the three references as given and checks none of them.
        /// </summary>
        public getValueAssistSnapshotRequest(Renrilio.Garredex.FS.DataModel.Core.Schema.ValueAssistRequest request,
            PropertySet changedProperties, OperationOptions options)
        {
            this.request = request;
            this.changedProperties = changedProperties;
            this.options = options;
        }
    }

    [MessageContract(WrapperName = "getValueAssistSnapshotResponse", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/", IsWrapped = true)]
    public class getValueAssistSnapshotResponse
    {
        /// <summary>
        /// The snapshot is returned as a single element; if it is absent, the client gets null.
        /// </summary>
        [MessageBodyMember(Namespace = "http://core.services.fs.garredex.renrilio.com/", Order = 0)]
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public Renrilio.Garredex.FS.DataModel.Core.Schema.ValueAssistSnapshot @return;

        public getValueAssistSnapshotResponse()
        {
        }

        public getValueAssistSnapshotResponse(Renrilio.Garredex.FS.DataModel.Core.Schema.ValueAssistSnapshot @return)
        {
            this.@return = @return;
        }
    }
}
