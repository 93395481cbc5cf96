/*
 * Starts publishing a set of packages over a session with a comment string.
 */
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Publish;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.App.Publish {

  public interface IPublish : IPurgeable {

    void StartProcess(Message src, IEnumerable<PublishPackage> pkgs, ISession session, string comment);
  }
}
