/*
 * A clipboard of item id paths, tagged with an int action key and a source location; it reports
 * which forms of copy and move are allowed, and Add and Reset change its content.
 */
using System.Collections.Generic;
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Service
{
    public interface IClipboardService
    {
        int ActionKey { get; }
        IEnumerable<IXIdPath> IdPaths { get; }
        string FromLocation { get; }
        bool CanCopy { get; }
        bool CanCopyAs { get; }
        bool CanMove { get; }
        bool CanMoveAs { get; }
        void Add(int actionKey, IEnumerable<IXIdPath> xIdPaths);
        void Reset();
    }
}
