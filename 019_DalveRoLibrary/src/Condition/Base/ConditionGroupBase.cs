/*
 * Declares an internal serializable class with no state beyond an empty constructor.
 */
using System;

namespace DalveRo.Library.Condition.Base
{
  [Serializable]
  class ConditionGroupBase
  {
    public ConditionGroupBase()
    {
    }
  }
}
