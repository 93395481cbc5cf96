// Part of the document-server stand-in: the object service.
using System.Collections.Generic;
using System.Linq;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Content;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.DataModel.Core.Utils;
using Renrilio.Garredex.FS.Services.Core;

namespace Renrilio.Garredex.FS.Server
{
    public sealed partial class FsServices : ObjectServicePort
    {
        getResponse ObjectServicePort.get(getRequest request)
        {
            return Call(user => new getResponse(Package(request.forObjects.Identities.Select(i => Out(Resolve(i, user), request.options)))));
        }

        /// <summary>
        /// A modify object whose identity names the source (or the one at the same place) gives
        /// the copy's changed attributes.
        /// </summary>
        copyResponse ObjectServicePort.copy(copyRequest request)
        {
            return Call(user =>
            {
                var target = Folder(request.targetLocation, user);
                var deep = request.options?.Profiles.OfType<CopyProfile>().LastOrDefault()?.IsDeepCopyFolders ?? false;
                var copies = request.fromObjects.Identities.Select((identity, i) =>
                    repository.Copy(Resolve(identity, user), target, user, Convert.ToValues(Modify(request.modifyObjects, identity, i)?.Properties), deep));
                return new copyResponse(Package(copies.ToList().Select(o => Out(o, request.options))));
            });
        }

        deleteResponse ObjectServicePort.delete(deleteRequest request)
        {
            return Call(user =>
            {
                var profile = request.options?.Profiles.OfType<DeleteProfile>().LastOrDefault();
                bool allVersions = profile == null || profile.VersionStrategy != DeleteVersionStrategy.SELECTED_VERSIONS;
                bool deep = profile != null && (profile.IsDeepDeleteFolders || profile.IsDeepDeleteChildrenInFolders);
                foreach (var identity in request.objectsToDelete.Identities)
                {
                    repository.Delete(Resolve(identity, user), user, allVersions, deep);
                }
                return new deleteResponse();
            });
        }

        /// <summary>
        /// Each new object goes into the folders its "folder" relationships name as parent, with
        /// its first content.
        /// </summary>
        createResponse ObjectServicePort.create(createRequest request)
        {
            return Call(user =>
            {
                var profile = request.options?.Profiles.OfType<CreateProfile>().LastOrDefault();
                var created = request.dataPackage.DataObjects.Select(dob =>
                {
                    var parents = dob.Relationships.OfType<ReferenceRelationship>()
                        .Where(r => r.Name == Relationship.RELATIONSHIP_FOLDER && r.TargetRole == Relationship.ROLE_PARENT)
                        .Select(r => Resolve(r.Target, user)).ToList();
                    var content = dob.Contents.FirstOrDefault();
                    return repository.Create(dob.Type ?? "dm_document", user, Convert.ToValues(dob.Properties), parents,
                        content == null ? null : ContentFactory.Instance.ToBinaryContent(content).Value, content?.Format,
                        profile?.DocumentCheckout ?? false, profile?.DocumentLabels);
                }).ToList();
                return new createResponse(Package(created.Select(o => Out(o, request.options))));
            });
        }

        updateResponse ObjectServicePort.update(updateRequest request)
        {
            return Call(user => new updateResponse(Package(request.dataPackage.DataObjects.Select(dob =>
                Out(repository.Update(Resolve(dob.Identity, user), user, Convert.ToValues(dob.Properties)), request.options)).ToList())));
        }

        moveResponse ObjectServicePort.move(moveRequest request)
        {
            return Call(user =>
            {
                var from = request.sourceLocation?.Identity?.Value == null ? null : Folder(request.sourceLocation, user);
                var to = Folder(request.targetLocation, user);
                var moved = request.fromObjects.Identities.Select((identity, i) =>
                {
                    var o = repository.Move(Resolve(identity, user), from, to, user);
                    var changes = Modify(request.modifyObjects, identity, i);
                    return changes == null || changes.Properties.Properties.Count == 0 ? o : repository.Update(o, user, Convert.ToValues(changes.Properties));
                }).ToList();
                return new moveResponse(Package(moved.Select(o => Out(o, request.options))));
            });
        }

        validateResponse ObjectServicePort.validate(validateRequest request)
        {
            throw NotServed("validate");
        }

        createPathResponse ObjectServicePort.createPath(createPathRequest request)
        {
            throw NotServed("createPath");
        }

        getObjectContentUrlsResponse ObjectServicePort.getObjectContentUrls(getObjectContentUrlsRequest request)
        {
            throw NotServed("getObjectContentUrls");
        }

        private static DataPackage Package(IEnumerable<DataObject> dataObjects)
        {
            var package = new DataPackage();
            package.DataObjects.AddRange(dataObjects);
            return package;
        }

        private static DataObject Modify(DataPackage modify, ObjectIdentity identity, int index)
        {
            var objects = modify?.DataObjects ?? new List<DataObject>();
            return objects.FirstOrDefault(d => d.Identity?.GetValueAsString() == identity.GetValueAsString())
                ?? (index < objects.Count ? objects[index] : null);
        }
    }
}
