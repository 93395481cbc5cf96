/*
 * Container command provider whose candidate commands a caller can extend through a write-only
 * callback taking node, mode and key set.
 */
using System;
using DalveRo.Library.Work;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Command {

  internal interface IContainerCommandProvider : ICommandProvider {
    Action<IXNodeViewModel, CommandMode, ActionKeySet> CandidateCommandsExtender { set; }
  }
}
