/*
 * Declares a public sealed serializable class holding no state, only an empty constructor.
 */
using System;

namespace DalveRo.Library.Condition.Core
{
  [Serializable]
  public sealed class NumberCondition
  {
    #region Constructors

    public NumberCondition()
    {
    }

    #endregion
  }
}
