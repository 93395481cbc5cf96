using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using DalveRo.Log;

namespace DalveRo.Kit.Extensions
{
    /// <summary>
    /// Support for common languages features missing in .NET Framework
    /// </summary>
    public static class Language
    {
        /// <summary>
        /// Raises the event without a sender and with empty event arguments.
        /// </summary>
        public static void Raise(this EventHandler eh)
        {
            eh?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// See https://stackoverflow.com/a/78612
        /// </summary>
        public static T Clone<T>(T source)
        {
            // Checked before the null test, so even a null argument of a non-serializable type
            // throws.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", nameof(source));
            }

            // Don't serialize a null object, simply return the default for that object
            if (ReferenceEquals(source, null))
            {
                return default(T);
            }

            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var stream = new System.IO.MemoryStream())
            {
                // Deep copy through binary serialization; every type in the object graph must be
                // serializable or this throws.
                formatter.Serialize(stream, source);
                // Rewind so deserialization reads from the start of what was just written.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Create a fresh copy of an ObservableCollection to trigger a UI recreation of all items.
        /// </summary>
        public static void Refresh<T>(ObservableCollection<T> coll)
        {
            // Snapshot first, since Clear empties the collection the items come from.
            var items = coll.ToArray();
            // Clear raises a Reset notification, so bound views rebuild every item.
            coll.Clear();
            coll.AddRange(items);
        }

        /// <summary>
        /// Turns a dynamic into a enumerable so that all elements can be processed using LINQ.
        /// See https://stackoverflow.com/a/16223362.
        /// </summary>
        public static IEnumerable<T> ToEnumerable<T>(this object arg)
        {
            IList items = arg as IList;
            // Returns null, not an empty sequence, when the argument is not an IList.
            return items?.Cast<T>();
        }

        /// <summary>
        /// Create a dynamic from an arbitrary object
        /// utilize System.ComponentModel.TypeDescriptor 
        /// </summary>
        public static dynamic ToDynamic(this object value)
        {
            IDictionary<string, object> expando = new ExpandoObject();
            // Throws on a null value; only descriptor-visible properties are copied, with their
            // current values.
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(value.GetType()))
                expando.Add(property.Name, property.GetValue(value));
            return expando as ExpandoObject;
        }

        /// <summary>
        /// Invoke an action, trapping had exceptions.
        /// </summary>
        public static Exception NoThrow(this Action action, IXLogger logger = null)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception ex)
            {
                // Logs only when a logger is given; the exception is returned either way, null
                // meaning success.
                logger?.Error(ex);
                return ex;
            }
            return null;
        }

        /// <summary>
        /// Convert elements of an IList into an IEnumerable of the given type.
        /// Used to convert DynamicJsonObjectProperty collections (which are like IList).
        /// </summary>
        public static IList<T> ToListOf<T>(object self) where T : class
        {
            // Items that are not T become null entries instead of being dropped, keeping positions
            // aligned.
            if (self is IList<object> arr)
                return arr.Select(item => item as T).ToArray();
            return Array.Empty<T>();
        }
    }
}
