/*
 * Selector page exposing a sequence of selector items.
 */
using System.Collections.Generic;
using DalveRo.SP.Module.ControlPanel.Base;

namespace DalveRo.SP.Module.ControlPanel.Selector {

  internal interface IConfigSelectorViewModel : IConfigViewModel {
    IEnumerable<ISelectorItem> SelectorCollection { get; }
  }

}
