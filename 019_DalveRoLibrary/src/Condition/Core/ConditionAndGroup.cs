/*
 * Declares a public, inheritable serializable class holding no state, only an empty constructor.
 */
using System;

namespace DalveRo.Library.Condition.Core
{
  [Serializable]
  public class ConditionAndGroup
  {
    public ConditionAndGroup()
    { }
  }
}
