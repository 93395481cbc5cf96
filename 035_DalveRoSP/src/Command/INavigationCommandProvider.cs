/*
 * Command provider that exposes two separate command sequences, one for navigating to a place and
 * one for collapsing.
 */
using System.Collections.Generic;
using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Command {

  internal interface INavigationCommandProvider : ICommandProvider {
    IEnumerable<ICommandViewModel> NavigateToCommands { get; }

    IEnumerable<ICommandViewModel> CollapseCommands { get; }
  }
}
