/*
 * Defines the search condition names as string constants and classifies them in two ways.
 * HasOperand says whether a value must be supplied. ToBase folds each condition into one of three
 * shapes: EQUAL for single-value comparisons, BETWEEN for a range and IS_NULL for conditions that
 * carry no value. For every listed constant the two methods agree: ToBase returns IS_NULL exactly
 * where HasOperand returns false. A new constant must be added to both switches, because an
 * unlisted value gets true from HasOperand but UNDEFINED from ToBase.
 */
namespace DalveRo.DS.Common.Cms
{
    public static class DfCondition
    {
        public const string UNDEFINED = "UNDEFINED";
        public const string EQUAL = "EQUAL";
        public const string NOT_EQUAL = "NOT_EQUAL";
        public const string GREATER_THAN = "GREATER_THAN";
        public const string LESS_THAN = "LESS_THAN";
        public const string GREATER_EQUAL = "GREATER_EQUAL";
        public const string LESS_EQUAL = "LESS_EQUAL";
        public const string BEGINS_WITH = "BEGINS_WITH";
        public const string CONTAINS = "CONTAINS";
        public const string DOES_NOT_CONTAIN = "DOES_NOT_CONTAIN";
        public const string ENDS_WITH = "ENDS_WITH";
        public const string IN = "IN";
        public const string NOT_IN = "NOT_IN";
        public const string BETWEEN = "BETWEEN";
        public const string IS_NULL = "IS_NULL";
        public const string IS_NOT_NULL = "IS_NOT_NULL";
        public const string IS_TRUE = "IS_TRUE";
        public const string IS_FALSE = "IS_FALSE";
        public const string PREVIOUS_DAY = "PREVIOUS_DAY";
        public const string PREVIOUS_WEEK = "PREVIOUS_WEEK";
        public const string PREVIOUS_MONTH = "PREVIOUS_MONTH";
        public const string PREVIOUS_YEAR = "PREVIOUS_YEAR";
        public const string NEXT_DAY = "NEXT_DAY";
        public const string NEXT_WEEK = "NEXT_WEEK";
        public const string NEXT_MONTH = "NEXT_MONTH";
        public const string NEXT_YEAR = "NEXT_YEAR";
        public const string YESTERDAY = "YESTERDAY";
        public const string WITHIN_WEEK = "WITHIN_WEEK";
        public const string WITHIN_MONTH = "WITHIN_MONTH";
        public const string LE_100KB = "LE_100KB";
        public const string LE_1MB = "LE_1MB";
        public const string LE_10MB = "LE_10MB";
        public const string GE_10MB = "GE_10MB";
        public const string GE_100MB = "GE_100MB";

        /// <summary>
        /// Returns true for comparisons, pattern matches, set membership and BETWEEN, which need a
        /// value. It returns false for the null, boolean, relative-date and size-bucket conditions,
        /// whose meaning is fixed by the name alone.
        /// </summary>
        public static bool HasOperand(string condition)
        {
            switch (condition)
            {
                case EQUAL:
                case NOT_EQUAL:
                case GREATER_THAN:
                case LESS_THAN:
                case GREATER_EQUAL:
                case LESS_EQUAL:
                case BEGINS_WITH:
                case CONTAINS:
                case DOES_NOT_CONTAIN:
                case ENDS_WITH:
                case IN:
                case NOT_IN:
                case BETWEEN:
                    return true;

                case IS_NULL:
                case IS_NOT_NULL:
                case IS_TRUE:
                case IS_FALSE:
                case PREVIOUS_DAY:
                case PREVIOUS_WEEK:
                case PREVIOUS_MONTH:
                case PREVIOUS_YEAR:
                case NEXT_DAY:
                case NEXT_WEEK:
                case NEXT_MONTH:
                case NEXT_YEAR:
                case YESTERDAY:
                case WITHIN_WEEK:
                case WITHIN_MONTH:
                case LE_100KB:
                case LE_1MB:
                case LE_10MB:
                case GE_10MB:
                case GE_100MB:
                    return false;
            }

            // Anything not listed gets true and is treated as needing an operand. This includes
            // UNDEFINED and a null string, since a switch on a null string matches no case.
            return true;
        }

        /// <summary>
        /// Maps a condition to the shape of input it needs. For example, CONTAINS and NOT_IN both
        /// give EQUAL, BETWEEN stays BETWEEN, and WITHIN_WEEK gives IS_NULL.
        /// </summary>
        public static string ToBase(string condition)
        {
            switch (condition)
            {
                case EQUAL:
                case NOT_EQUAL:
                case GREATER_THAN:
                case LESS_THAN:
                case GREATER_EQUAL:
                case LESS_EQUAL:
                case BEGINS_WITH:
                case CONTAINS:
                case DOES_NOT_CONTAIN:
                case ENDS_WITH:
                case IN:
                case NOT_IN:
                    return EQUAL;

                case BETWEEN:
                    return BETWEEN;

                case IS_NULL:
                case IS_NOT_NULL:
                case IS_TRUE:
                case IS_FALSE:
                case PREVIOUS_DAY:
                case PREVIOUS_WEEK:
                case PREVIOUS_MONTH:
                case PREVIOUS_YEAR:
                case NEXT_DAY:
                case NEXT_WEEK:
                case NEXT_MONTH:
                case NEXT_YEAR:
                case YESTERDAY:
                case WITHIN_WEEK:
                case WITHIN_MONTH:
                case LE_100KB:
                case LE_1MB:
                case LE_10MB:
                case GE_10MB:
                case GE_100MB:
                    return IS_NULL;
            }

            // Unrecognised names, null included, return UNDEFINED. Here an unknown condition is
            // distinguishable from a known one, even though HasOperand answers true for it.
            return UNDEFINED;
        }
    }
}
