/*
 * Pairs a recycle bin with the exception, if any, from an operation on it; HasError simply checks
 * for a non-null Exception.
 */
using System;
using System.Collections.Generic;
using DalveRo.Library.Feature;

namespace DalveRo.SP.Common.Model {
    public sealed class SpRecycleBinResult : IErrorAware {
        public SpRecycleBinResult(ISpRecycleBin recycleBin, Exception ex = null) {
            RecycleBin = recycleBin;
            Exception = ex;
            // Starts as an empty array, so callers can enumerate it without a null check.
            RestoredItemDirNames = new string[0];
        }

        public ISpRecycleBin RecycleBin { get; private set; }
        public IEnumerable<string> RestoredItemDirNames { get; set; }

        public Exception Exception { get; set; }
        public bool HasError { get { return Exception != null; } }
    }
}
