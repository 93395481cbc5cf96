using System;
using System.Collections;
using System.Collections.Generic;

namespace DalveRo.Library.Model
{
    /// <summary>
    /// The failures of one command, by the name of what failed, in the order they were added; a
    /// name may come more than once.
    /// </summary>
    public sealed class ErrorInfo : IEnumerable<KeyValuePair<string, Exception>>
    {
        private readonly List<KeyValuePair<string, Exception>> fErrors = new List<KeyValuePair<string, Exception>>();

        public int Count
        {
            get { return fErrors.Count; }
        }

        public void Add(string name, Exception exception)
        {
            fErrors.Add(new KeyValuePair<string, Exception>(name, exception));
        }

        public IEnumerator<KeyValuePair<string, Exception>> GetEnumerator()
        {
            return fErrors.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
