/*
 * Saga view for deleting, given delete and cancel actions and the Delete command it shows.
 */
using System;
using DalveRo.Kit;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Delete;

namespace DalveRo.SPO.App.Delete {
  public interface IDeleteView: ISagaView, IPurgeable {

    void Initialize(System.Action delete, System.Action cancel, Domain.Delete.Delete cmd);
  }
}
