using System;
using System.Collections.ObjectModel;
using System.Linq;
using DalveRo.Library.Log;

namespace DalveRo.Library.Extension
{
    public static class Language
    {
        /// <summary>
        /// Runs the action and returns what it threw, or null when it ran through; the exception
        /// is logged when a logger is given.
        /// </summary>
        public static Exception NoThrow(this Action action, IXLogger logger = null)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                if (logger != null)
                {
                    logger.Error(ex);
                }
                return ex;
            }
            return null;
        }

        /// <summary>
        /// Raises the event without a sender and with empty arguments; nothing when no one listens.
        /// </summary>
        public static void Raise(this EventHandler handler)
        {
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Empties and refills the collection, so that bound views rebuild and re-sort every item;
        /// a view's selection is lost.
        /// </summary>
        public static void Refresh<T>(this ObservableCollection<T> coll)
        {
            var items = coll.ToArray();
            coll.Clear();
            coll.AddRange(items);
        }
    }
}
