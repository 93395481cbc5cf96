/*
 * Exposes a recycle-bin fetch result under action key 15; every other member reads through Result,
 * which must be assigned before any of them is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Message
{
    internal sealed class FetchRecycleBinResponse : IFetchRecycleBinResponse
    {
        #region Constructors

        public FetchRecycleBinResponse()
        {
            ActionKey = 15;
        }

        #endregion

        #region Exposed features

        public int ActionKey { get; internal set; }

        public IEnumerable<string> RestoredItemDirNames
        {
            get
            {
                // The chain ends in ToArray, so each read builds a fresh snapshot of the names,
                // each with a leading slash ensured.
                return Result.RestoredItemDirNames.KeepPrefixIgnoreCase()
                        .Select(s => s.EnsureStartSlash())
                        .ToArray();
            }
        }

        public ISpRecycleBin RecycleBin { get { return Result.RecycleBin; } }
        public Exception Error { get { return Result.Exception; } }

        #endregion

        #region Internal features

        public SpRecycleBinResult Result { get; set; }

        #endregion
    }
}
