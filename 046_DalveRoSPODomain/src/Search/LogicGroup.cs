/*
 * Named logical operators for joining search conditions, with display names taken from an Nls
 * resource created for "Operator" and kept in static properties.
 */
using System.Collections.Generic;
using Kit = DalveRo.Kit;

namespace DalveRo.SPO.Domain.Search
{
    public sealed class LogicGroup
    {
        /// <summary>
        /// Building one sets the static Filter, And, Or and Default, which stay null until then;
        /// each later construction replaces them.
        /// </summary>
        public LogicGroup(Kit.INls nls)
        {
            dynamic names = nls.Create("Operator");

            _Initialize(names);
        }

        LogicGroup(string name, LogicGroupValue value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public LogicGroupValue Value { get; }

        public static LogicGroup Filter { get; private set; }

        public static LogicGroup And { get; private set; }

        public static LogicGroup Or { get; private set; }

        public static IEnumerable<LogicGroup> Default { get; private set; }

        static void _Initialize(dynamic names)
        {
            Filter = new LogicGroup(names.Filter, LogicGroupValue.Filter);
            And = new LogicGroup(names.And, LogicGroupValue.And);
            Or = new LogicGroup(names.Or, LogicGroupValue.Or);
            // Default offers Or before And and leaves Filter out.
            Default = new LogicGroup[] { Or, And };
        }
    }
}
