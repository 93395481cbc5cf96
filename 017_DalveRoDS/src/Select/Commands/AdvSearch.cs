/*
 * Advanced search parameters that SelectSaga passes unchanged to ISearch with a token.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Select.Commands
{
  internal sealed class AdvSearch
  {
    public string Text { get; set; }
    public string Where { get; set; }
    public string ObjectType { get; set; }
    public IEnumerable<ConditionPackage> Conditions { get; set; }
  }
}
