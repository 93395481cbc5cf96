/*
 * Declares access-control operations for implementers that are also IContextHolder; Get and Delete
 * take lists of AclIdentity, while Create and Update each take and return an AclPackage.
 */
namespace Renrilio.Garredex.FS.Services.Core.Acl
{
    using System.Collections.Generic;
    using Renrilio.Garredex.FS.Runtime.Context;

    using Renrilio.Garredex.FS.DataModel.Core.Acl;

    using AclPackage = Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage;

    public interface IAccessControlService : IContextHolder
    {
        AclPackage Get(List<AclIdentity> aclIdentities);

        void Delete(List<AclIdentity> aclIdentities);

        AclPackage Create(AclPackage aclPackage);

        AclPackage Update(AclPackage aclPackage);
    }
}
