/*
 * Pairs a display name with a SelectOperator value; both properties are assigned only by the
 * constructor, so the pair never changes afterwards.
 */
using System;


namespace DalveRo.Library.Condition.Operator
{
  public sealed class NamedSelector
  {
    #region Public constructors

    public NamedSelector(String name, SelectOperator op)
    {
      this.Name = name;
      this.Op = op;
    }

    #endregion

    #region Public properties

    public String Name { get; private set; }

    public SelectOperator Op { get; private set; }

    #endregion
  }
}
