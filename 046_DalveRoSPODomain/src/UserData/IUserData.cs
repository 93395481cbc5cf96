/*
 * Exposes nine per-operation input objects (import, export, copy, move, create, search, task set,
 * work set and metadata) through get-only properties, so callers can read each input but cannot
 * replace it through this interface.
 */
using DalveRo.SPO.Domain.Copy;
using DalveRo.SPO.Domain.Create;
using DalveRo.SPO.Domain.Export;
using DalveRo.SPO.Domain.Import;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Domain.Move;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.TaskSet;
using DalveRo.SPO.Domain.WorkSet;

namespace DalveRo.SPO.Domain.UserData
{
    public interface IUserData
    {
        ImportInput ImportInput { get; }

        ExportInput ExportInput { get; }

        CopyInput CopyInput { get; }

        MoveInput MoveInput { get; }

        CreateInput CreateInput { get; }

        SearchInput SearchInput { get; }

        TaskSetInput TaskSetInput { get; }

        WorkSetInput WorkSetInput { get; }

        MetadataInput MetadataInput { get; }
    }
}
