using System;

using Microsoft.Practices.Prism.Commands;

using DalveRo.Library;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Common.Command
{
    /// <summary>
    /// Item1 is the command id, Item2 the icon key, Item3 the name key, Item4 the group id, and
    /// Item5 an optional name that replaces the localized one. A command with Separator set opens a
    /// group of its own after the one it is given, so a menu shows a separator before it.
    /// </summary>
    public sealed class CommandInfo : Tuple<int, ImageKey, NlsKey, int, string>
    {
		private static readonly int MinCmdId = 3000;

        public static readonly int MinGroup = 30;

        public CommandInfo(int item1, ImageKey item2, NlsKey item3, int item4 = 0, string item5 = null, bool Separator = false)
            : base(item1, item2, item3, Separator ? item4 + 1 : item4, item5)
        {}

        public static bool IsCustom(int cmdId)
        {
            // Ids from 3000 upward are custom: 3000 is custom, 2999 is not.
            return cmdId >= MinCmdId;
        }
    }
}
