using DalveRo.Kit.Extensions;
using DalveRo.DS.Common.Cms;
using System;

namespace DalveRo.DS.Common.Packages
{
    /// <summary>
    ///     Represents the condition for search requests
    /// </summary>
    public sealed class ConditionPackage
    {
        /// <summary>
        ///     Gets or sets whether the condition is combined using AND or OR operator
        /// </summary>
        public bool And { get; set; }

        /// <summary>
        ///     Gets or sets the DF column definition
        /// </summary>
        public IDfProperty Property { get; set; }

        /// <summary>
        ///     Gets or sets the DF condition
        /// </summary>
        public string Condition { get; set; }

        /// <summary>
        ///     Gets or sets the first DF operand. Depending on the value of <see cref="Condition"/>, the operand may be optional.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        ///     Gets or sets the second DF operand. It is present/required only when <see cref="Condition"/> has the value 'BETWEEN'.
        /// </summary>
        public string Value2 { get; set; }

        /// <summary>
        ///     Gets whether the current DF condition is a valid one
        /// </summary>
        public bool IsValid
        {
            get
            {
                // An unset condition or the "UNDEFINED" placeholder never counts as valid,
                // whatever operands are filled in.
                if (Property == null || Condition == null || Condition == "UNDEFINED")
                {
                    return false;
                }

                // Conditions that take no operand are valid at this point, and Value and Value2
                // are never examined.
                if (!DfCondition.HasOperand(Condition))
                {
                    return true;
                }

                if (!Value.HasValue())
                {
                    return false;
                }

                bool bDate = (Property.DataType == "DATE");
                // The second operand is required only for BETWEEN; for other conditions Value2 is
                // not required and may be left empty.
                if (Condition == "BETWEEN" && !Value2.HasValue())
                {
                    return false;
                }

                if (bDate)
                {
                    DateTime dt;
                    if (!DateTime.TryParse(Value, out dt))
                    {
                        return false;
                    }

                    // A Value2 present on a non-BETWEEN date condition must still parse as a date,
                    // or the whole condition is invalid.
                    if (Value2.HasValue() && !DateTime.TryParse(Value2, out dt))
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
