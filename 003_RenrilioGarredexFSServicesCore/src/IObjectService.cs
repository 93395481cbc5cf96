/*
 * Declares the object operations of a content server service, inheriting IContextHolder; most
 * calls take an ObjectIdentitySet or DataPackage together with OperationOptions and return a
 * DataPackage.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.Runtime.Context;

namespace Renrilio.Garredex.FS.Services.Core
{
  /// <summary>
  /// This is an interface for the Object Service of the Content Server.
  /// </summary>
  public interface IObjectService : IContextHolder
  {
    DataPackage Get(ObjectIdentitySet forObjects, OperationOptions options);

    /// <summary>
    /// Copy and Move both take a DataPackage of modifications alongside the source identities.
    /// </summary>
    DataPackage Copy(ObjectIdentitySet fromObjects, ObjectLocation targetLocation, DataPackage modifyObjects, OperationOptions options);

    void Delete(ObjectIdentitySet objectsToDelete, OperationOptions options);

    DataPackage Create(DataPackage dataPackage, OperationOptions options);

    DataPackage Update(DataPackage dataPackage, OperationOptions options);

    /// <summary>
    /// Unlike Create and Update, Validate takes no OperationOptions.
    /// </summary>
    ValidationInfoSet Validate(DataPackage dataPackage);

    /// <summary>
    /// Names the repository as a plain string and returns a single identity.
    /// </summary>
    ObjectIdentity CreatePath(ObjectPath objectPath, string repositoryName);

    DataPackage Move(ObjectIdentitySet fromObjects, ObjectLocation sourceLocation, ObjectLocation targetLocation, DataPackage modifyObjects, OperationOptions options);

    List<ObjectContentSet> GetObjectContentUrls(ObjectIdentitySet forObjects);
  }
}
