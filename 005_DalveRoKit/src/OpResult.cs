/*
 * Carries an operation's value and an optional payload; a set exception marks failure and supplies
 * Message, which is empty on success.
 */
using System;

namespace DalveRo.Kit
{
    public class OpResult<TValue> : IErrorAware
    {
        public object Data { get; set; }

        public TValue Value { get; set; }

        public string Message => HasError ? Exception.Message : string.Empty;

        public Exception Exception { get; set; }

        public bool HasError => Exception != null;
    }
}
