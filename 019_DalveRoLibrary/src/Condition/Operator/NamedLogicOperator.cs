/*
 * Pairs a display name with a LogicOperator value; both properties are assigned only by the
 * constructor, so the pair never changes afterwards.
 */
using System;


namespace DalveRo.Library.Condition.Operator
{
  public sealed class NamedLogicOperator
  {
    #region Public constructors

    public NamedLogicOperator(String name, LogicOperator op)
    {
      this.Name = name;
      this.Op = op;
    }

    #endregion

    #region Public properties

    public String Name { get; private set; }

    public LogicOperator Op { get; private set; }

    #endregion
  }
}
