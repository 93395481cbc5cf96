// Part of the document-server stand-in: the schema service (type and property descriptions) and
// the repository inquiry and licence services.
using System;
using System.Linq;
using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Query = Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.DataModel.Core.Schema;
using Renrilio.Garredex.FS.Services.Core;

namespace Renrilio.Garredex.FS.Server
{
    public sealed partial class FsServices : SchemaServicePort, RepositoryInquiryServicePort, LicenseServicePort
    {
        getTypeInfoResponse SchemaServicePort.getTypeInfo(getTypeInfoRequest request)
        {
            return Call(user => new getTypeInfoResponse(TypeInfo(request.typeName, request.options)));
        }

        getTypeInfosResponse SchemaServicePort.getTypeInfos(getTypeInfosRequest request)
        {
            return Call(user => new getTypeInfosResponse(repository.Types.Select(t => TypeInfo(t.Name, request.options)).ToArray()));
        }

        getPropertyInfoResponse SchemaServicePort.getPropertyInfo(getPropertyInfoRequest request)
        {
            return Call(user => new getPropertyInfoResponse(TypeInfo(request.typeName, request.options).PropertyInfos
                .FirstOrDefault(p => p.Name == request.propertyName)
                ?? throw new RepositoryException("DM_API_E_BADATTRNAME: type " + request.typeName + " has no attribute " + request.propertyName)));
        }

        getRepositoryInfoResponse SchemaServicePort.getRepositoryInfo(getRepositoryInfoRequest request) { throw NotServed("getRepositoryInfo"); }
        getSchemaInfoResponse SchemaServicePort.getSchemaInfo(getSchemaInfoRequest request) { throw NotServed("getSchemaInfo"); }
        getDynamicAssistValuesResponse SchemaServicePort.getDynamicAssistValues(getDynamicAssistValuesRequest request) { throw NotServed("getDynamicAssistValues"); }
        getValueAssistSnapshotResponse SchemaServicePort.getValueAssistSnapshot(getValueAssistSnapshotRequest request) { throw NotServed("getValueAssistSnapshot"); }

        getRepositoryListResponse RepositoryInquiryServicePort.getRepositoryList(getRepositoryListRequest request)
        {
            return Call(user => new getRepositoryListResponse(Repositories()), login: false);
        }

        getRepositoryNameByObjectIdResponse RepositoryInquiryServicePort.getRepositoryNameByObjectId(getRepositoryNameByObjectIdRequest request)
        {
            return Call(user =>
            {
                var set = new ObjectIdentitySet();
                foreach (var id in (request.objectIdList ?? new ObjectId[0]).Where(i => repository.ById(i.Id) != null))
                {
                    set.AddIdentity(new ObjectIdentity(id, repository.Name));
                }
                return new getRepositoryNameByObjectIdResponse(set);
            }, login: false);
        }

        /// <summary>
        /// The stand-in grants no licence.
        /// </summary>
        requestLicenseResponse LicenseServicePort.requestLicense(requestLicenseRequest request)
        {
            throw Fault("E_LICENSE_REFUSED: no licence " + request.licenseName + " is granted to " + request.userName, true);
        }

        /// <summary>
        /// The type with every attribute (inherited first); r_ and i_ attributes are read-only,
        /// i_ ones hidden. Value assistance is given when the schema profile asks for values.
        /// </summary>
        private TypeInfo TypeInfo(string name, OperationOptions options)
        {
            var type = repository.Type(name) ?? throw new RepositoryException("DM_API_E_NO_TYPE: type " + name + " does not exist");
            bool values = Profile<SchemaProfile>(options)?.IncludeValues ?? false;
            var info = new TypeInfo { Name = type.Name, Label = type.Name, Description = type.Name, ParentName = type.Super };
            foreach (var attr in repository.Attributes(name))
            {
                var property = new PropertyInfo
                {
                    Name = attr.Name, Label = attr.Label, Description = attr.Label, DataType = attr.Type, IsArray = attr.Repeating,
                    IsSearchable = true, IsReadOnly = attr.Name.StartsWith("r_") || attr.Name.StartsWith("i_"),
                    IsHidden = attr.Name.StartsWith("i_") || attr.Name == "user_password"
                };
                if (values && attr.Values.Count > 0)
                {
                    property.ValueAssist = new ValueAssist();
                    property.ValueAssist.Values.AddRange(attr.Values);
                }
                info.PropertyInfos.Add(property);
            }
            return info;
        }

        private Query.Repository[] Repositories()
        {
            var host = OperationContext.Current?.Channel?.LocalAddress?.Uri.Host ?? Environment.MachineName;
            var result = new Query.Repository(repository.Name);
            result.Servers.Add(new Query.Server { Name = repository.Name, Hostname = host, Docbroker = host, Version = "stand-in" });
            return new[] { result };
        }
    }
}
