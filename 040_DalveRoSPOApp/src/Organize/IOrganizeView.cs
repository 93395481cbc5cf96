/*
 * Saga view shared by copy and move. The overload follows the package type, and each takes its
 * packages, its input, a callback that gets the input, and a cancel action.
 */
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Copy;
using DalveRo.SPO.Domain.Move;

namespace DalveRo.SPO.App.Organize {

  public interface IOrganizeView: ISagaView, IPurgeable {

    void Initialize(IEnumerable<CopyPackage> pkgs, CopyInput input, System.Action<CopyInput> copy, System.Action cancel);

    void Initialize(IEnumerable<MovePackage> pkgs, MoveInput input, System.Action<MoveInput> move, System.Action cancel);
  }
}
