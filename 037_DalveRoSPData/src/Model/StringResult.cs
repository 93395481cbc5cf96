using System;

namespace DalveRo.SP.Data.Model
{
    /// <summary>
    /// The text one step of a batch yields (a restored item's folder) and the error it met, if any.
    /// </summary>
    internal sealed class StringResult
    {
        public string Value { get; set; }

        public Exception Exception { get; set; }
    }
}
