/*
 * Lists the attribute data type names and reduces them to a small set of base types through
 * BaseType.
 */
using System;

namespace DalveRo.DS.Common.Cms
{
    public static class DfDataType
    {
        public const string ANYTYPE = "ANYTYPE";
        public const string NUMBER = "NUMBER";
        public const string STRING = "STRING";
        public const string SHORT = "SHORT";
        public const string INTEGER = "INTEGER";
        public const string LONG = "LONG";
        public const string DOUBLE = "DOUBLE";
        public const string DATE = "DATE";
        public const string BOOLEAN = "BOOLEAN";
        public const string OBJECT_ID = "OBJECT_ID";
        public const string CUSTOM = "CUSTOM";

        /// <summary>
        /// Maps SHORT, INTEGER, LONG and DOUBLE to NUMBER and keeps DATE and BOOLEAN as they are.
        /// Any other value, null included, falls through to STRING, so OBJECT_ID and CUSTOM, for
        /// example, are treated as strings.
        /// </summary>
        public static String BaseType(String dt)
        {
            switch (dt)
            {
                case SHORT:
                case INTEGER:
                case LONG:
                case DOUBLE:
                    return NUMBER;
                case DATE:
                    return DATE;
                case BOOLEAN:
                    return BOOLEAN;
            }

            return STRING;
        }
    }
}
