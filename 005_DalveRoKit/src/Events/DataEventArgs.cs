using System;

namespace DalveRo.Kit.Events
{
    /// <summary>
    /// Implementation of event not requiring EventArgs empty constructor
    /// </summary>
    public class DataEventArgs<TData> : EventArgs
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="DataEventArgs{TData}"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public DataEventArgs(TData value)
        {
            // The value is fixed here; there is no setter, so handlers can read it but not replace
            // it.
            this._value = value;
        }

        /// <summary>
        /// The underlying value
        /// </summary>
        private readonly TData _value;

        /// <summary>
        /// The value sent and retrieved in the load event
        /// </summary>
        public TData Value
        {
            get { return _value; }
        }
    }

}
