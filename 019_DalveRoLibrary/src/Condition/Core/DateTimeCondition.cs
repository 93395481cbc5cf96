/*
 * Declares a public sealed serializable class holding no state, only an empty constructor.
 */
using System;

using DalveRo.Library.Condition.Operator;

namespace DalveRo.Library.Condition.Core
{
  [Serializable]
  public sealed class DateTimeCondition
  {
    public DateTimeCondition()
    { }
  }
}
