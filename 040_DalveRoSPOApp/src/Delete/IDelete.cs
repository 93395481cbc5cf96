/*
 * Starts deleting a set of packages over a session, with the parent's CmsId passed alongside.
 */
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Delete;

namespace DalveRo.SPO.App.Delete {

  public interface IDelete : IPurgeable {

    void StartProcess(Message src, IEnumerable<DeletePackage> pkgs, ISession session, CmsId parentId);
  }
}
