/*
 * Carries the suggested values for a property and whether users may enter values outside that
 * list. Both are set once in the constructor and cannot be changed afterwards.
 */
using System.Collections.Generic;

namespace DalveRo.DS.Common.Cms
{
    public sealed class DfValueAssist
    {
        #region Constructors

        public DfValueAssist(IEnumerable<string> values, bool customizable)
        {
            Values = values;
            IsAllowUserValues = customizable;
        }

        #endregion

        #region Properties

        public IEnumerable<string> Values
        {
            get;
            private set;
        }

        public bool IsAllowUserValues
        {
            get;
            private set;
        }

        #endregion

    }
}
