/*
 * Node command provider with the same write-only extender callback shape as the container command
 * provider.
 */
using System;
using DalveRo.Library.Work;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Command {

  internal interface INodeCommandProvider : ICommandProvider {
    Action<IXNodeViewModel, CommandMode, ActionKeySet> CandidateCommandsExtender { set; }
  }
}
