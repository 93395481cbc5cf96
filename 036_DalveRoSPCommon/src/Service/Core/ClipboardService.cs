/*
 * Holds the pending clipboard action as an integer key plus the ID paths it covers. Add replaces
 * both values, and Reset clears them. Key 106 allows copy only, and key 107 allows both copy and
 * move. The "As" variants also need exactly one path. Any other key, including 0 after Reset,
 * turns all four checks off.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalveRo.Library.Extension;
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Service.Core
{
    sealed class ClipboardService : IClipboardService
    {
        #region Public.Methods

        public ClipboardService()
        {
            Reset();
        }

        public bool CanCopy
        {
            get { return ActionKey == CopyActionKey || ActionKey == MoveActionKey; }
        }

        public bool CanCopyAs
        {
            get { return CanCopy && IdPaths.Count() == 1; }
        }

        public bool CanMove
        {
            get { return ActionKey == MoveActionKey; }
        }

        public bool CanMoveAs
        {
            get { return CanMove && IdPaths.Count() == 1; }
        }

        public int ActionKey { get; private set; }

        public IEnumerable<IXIdPath> IdPaths { get; private set; }
        
        public void Add(int actionKey, IEnumerable<IXIdPath> xIdPaths)
        {
            ActionKey = actionKey;
            // A null list becomes an empty array, so Count, IsEmpty and First never see null.
            IdPaths = xIdPaths ?? new IXIdPath[0];
        }

        public void Reset()
        {
            ActionKey = 0;
            IdPaths = new IXIdPath[0];
        }

        public string FromLocation
        {
            get
            {
                // The source is the anchor path of the first held entry, or an empty string when
                // nothing is held.
                return IdPaths.IsEmpty() ? string.Empty : IdPaths.First().AnchorId.Path;
            }
        }

        #endregion Public.Methods

        #region Private.Constants

        const int CopyActionKey = 106;
        const int MoveActionKey = 107;

        #endregion Private.Constants
    }
}
