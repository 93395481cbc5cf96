/*
 * General data: the available import schemas and the custom commands.
 */
using System.Collections.Generic;
using DalveRo.SP.Common.Command;

namespace DalveRo.SP.Common.Model
{
    public interface ISpGeneralInfo
    {
        IEnumerable<ISpImportSchema> ImportSchemas { get; }
        IEnumerable<CommandInfo> CustomCommands { get; }
    }
}
