/*
 * Tests a source string against a target under a chosen SelectOperator, ignoring letter case. The
 * single entry point maps each operator to a case-insensitive string check and returns the boolean
 * outcome.
 */
using System;

using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Extension;

namespace DalveRo.Library.Condition.Core
{
  public static class StringCondition
  {
    #region Public static methods

    public static bool EvaluateIgnoreCase(String source, SelectOperator selector, String target)
    {
      // A null target is treated as empty.
      target = target ?? String.Empty;

      switch (selector)
      {
        // The empty checks look only at source and ignore target.
        case SelectOperator.IsEmpty:
          return String.IsNullOrEmpty(source);
        case SelectOperator.IsNotEmpty:
          return !String.IsNullOrEmpty(source);
        case SelectOperator.Contains:
          return source.ContainsIgnoreCase(target);
        case SelectOperator.BeginsWith:
          return source.StartsWithIgnoreCase(target);
        case SelectOperator.EndsWith:
          // Uses the current culture's case rules, so source "Report.PDF" with target ".pdf" gives
          // true.
          return source.EndsWith(target, StringComparison.CurrentCultureIgnoreCase);
        case SelectOperator.Equals:
          return source.MatchIgnoreCase(target);
        // Any operator without a case here, such as a logic value cast to this enum, evaluates to
        // false rather than throwing.
        default:
          return false;
      }
    }

    #endregion
  }
}
