#region Using Directives

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

#endregion

namespace DalveRo.Library.Extension {
  /// <summary>
  /// <see cref="IEnumerable{T}"/> extension methods & functions.
  /// </summary>
  public static class CollectionExtensions {

    /// <summary>
    /// Applies a predicate <see langword="delegate"/> to every member in a <see cref="IEnumerable{TSource}"/>.
    /// Returns <see langword="true"/> if the collection is not empty 
    ///   and <paramref name="predicate"/> matches all members, <see langword="false"/> otherwise.
    /// </summary>
    /// <remarks>
    /// Consider <c>!source.Any(item => !predicate(item))</c>, which evaluates to 
    /// <see langword="true"/> even with an empty collection.
    /// </remarks>
    /// <typeparam name="TSource">Expected type of <paramref name="source"/> elements.</typeparam>
    /// <param name="source">This <see cref="IEnumerable{TSource}"/> instance.</param>
    /// <param name="predicate">A <see langword="delegate"/> to compare each element 
    /// against a certain condition.</param>
    /// <returns><see langword="true"/> if the collection is not empty 
    ///   and <paramref name="predicate"/> matches all members, <see langword="false"/> otherwise.</returns>
    public static bool StrictAll<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) {
      // Any runs before All so an empty source gives false; the source is enumerated twice, so a
      // one-shot sequence would be consumed by Any.
      return source.Any() && source.All(predicate);
    }

    /// <summary>
    /// Returns an <see cref="IEnumerable{T}"/> instance that portraits the specified collection when enumerated.
    /// </summary>
    /// <typeparam name="T">Expected member type of the collection.</typeparam>
    /// <param name="coll"><see cref="IEnumerable{T}"/> to convert.</param>
    /// <returns>An <see cref="IEnumerable{T}"/> instance that portraits the specified collection 
    /// when enumerated.</returns>
    public static IEnumerable<T> ToEnumerable<T>(this IEnumerable<T> coll) {
      // The Select wrapper hides the concrete type, so callers cannot cast the result back to a
      // list and change it.
      return coll.Select(t => t);
    }

    /// <summary>
    /// Applies an action to every member in a <see cref="IEnumerable{T}"/>.
    /// </summary>
    /// <typeparam name="T">Expected member type of the collection.</typeparam>
    /// <param name="coll">This <see cref="IEnumerable{T}"/> instance.</param>
    /// <param name="action">An <see cref="Action{T}"/> to apply for each member.</param>
    public static void ForEach<T>(this IEnumerable<T> coll, Action<T> action) {
      foreach (var t in coll)
        action(t);
    }

    /// <summary>
    /// Checks if a string <see cref="IEnumerable{String}"/> contains an element, ignoring case.
    /// </summary>
    /// <param name="coll">This <see cref="IEnumerable{String}"/> instance.</param>
    /// <param name="target">The string to find.</param>
    /// <returns>True if <paramref name="target"/> is an element within <paramref name="coll"/>.</returns>
    public static bool ContainsIgnoreCase (this IEnumerable <string> coll, string target)
    {
      // FirstOrDefault is compared with null, so a matching null entry would not count as found.
      return coll.FirstOrDefault(s => s.MatchIgnoreCase(target)) != null;
    }

    /// <summary>
    /// Returns <see langword="true"/> if the collection is empty, <see langword="false"/> otherwise.
    /// </summary>
    /// <typeparam name="T"><see cref="Type"/> that empty coll instances convert into via <see langword="null"/>.</typeparam>
    /// <param name="coll">This <see cref="IEnumerable{T}"/> instance.</param>
    /// <returns><see langword="true"/> if the collection is empty, <see langword="false"/> otherwise.</returns>
    /// <remarks>
    /// An empty collection is any collection that has no elements or an instance of the <typeparamref name="T"/> param with a null value.
    /// </remarks>
    public static bool IsEmpty<T>(this IEnumerable<T> coll) where T : class {
      // Only the first element is checked; a collection whose first item is null reports empty
      // even when later items exist.
      return coll.FirstOrDefault() == null;
    }

    /// <summary>
    /// Removes the last item on the specified <see cref="IList{T}"/>.
    /// </summary>
    /// <typeparam name="T">Expected member type of the collection.</typeparam>
    /// <param name="list">The <see cref="IList{T}"/> to remove from.</param>
    public static void RemoveLast<T>(this IList<T> list) where T : class {
      // Uses IsEmpty, so a list whose first item is null is left unchanged.
      if (!list.IsEmpty())
        list.RemoveAt(list.Count - 1);
    }

    /// <summary>
    /// Returns an empty <see cref="IEnumerable{T}"/> instance.
    /// </summary>
    /// <typeparam name="T"><see cref="Type"/> that empty coll instances convert into via <see langword="null"/>.</typeparam>
    /// <returns>An empty <see cref="IEnumerable{T}"/> instance</returns>
    public static IEnumerable<T> EmptyCollection<T>() where T : class {
      // The returned array has length zero, so it cannot be added to.
      return new T[0];
    }

    /// <summary>
    /// Returns an <see cref="IEnumerable{T}"/> instance that 
    /// enumerates the specified <paramref name="item"/>.
    /// </summary>
    /// <typeparam name="T">Expected type of <paramref name="item"/>.</typeparam>
    /// <param name="item">The <see cref="IEnumerable{T}"/> instance</param>
    /// <returns>An <see cref="IEnumerable{T}"/> instance that 
    /// enumerates the specified <paramref name="item"/>.</returns>
    public static IEnumerable<T> AsCollection<T>(this T item) where T : class {
      // A null item yields an empty sequence rather than one holding null.
      if (item != null)
        yield return item;
    }

    /// <summary>
    /// Adds a range of items to a <see cref="ICollection{T}"/>.
    /// </summary>
    /// <typeparam name="T">Expected member type of the collection.</typeparam>
    /// <param name="coll">The <see cref="ICollection{T}"/> to add to.</param>
    /// <param name="items">The <see cref="IEnumerable{T}"/> instance whos items will be added.</param>
    public static void AddRange<T>(this ICollection<T> coll, IEnumerable<T> items) {
      // Adds one by one, so an observable target raises a notification per item.
      foreach (var item in items)
        coll.Add(item);
    }

    /// <summary>
    /// Replaces contents of a <see cref="List{T}"/> with one item.
    /// </summary>
    /// <typeparam name="T">Expected type of <paramref name="node"/>.</typeparam>
    /// <param name="list">The <see cref="List{T}"/> instantance to be replaced.</param>
    /// <param name="node">Node to be contained by <paramref name="list"/>.</param>
    /// <seealso cref="ReplaceRange{T}"/>
    public static void Replace<T>(this List<T> list, T node)
    {
      // Clear runs first, so the list always ends with exactly one element, even if node is null.
      list.Clear();
      list.Add(node);
    }

    /// <summary>
    /// Replaces contents of an <see cref="IList{T}"/> with a range of items.
    /// </summary>
    /// <typeparam name="T">Expected type of <paramref name="nodes"/> items.</typeparam>
    /// <param name="list">The <see cref="IList{T}"/> instantance to be replaced.</param>
    /// <param name="nodes">An instance of <see cref="IEnumerable{T}"/> whos items
    /// will replace the contents of <paramref name="list"/>.</param>
    public static void ReplaceRange<T>(this IList<T> list, IEnumerable<T> nodes)
    {
      // If nodes is this same list, Clear empties it before it is read, leaving it empty.
      list.Clear();
      list.AddRange(nodes);
    }

    /// <summary>
    /// Inserts an item in an <see cref="IList{T}"/> at a specified <paramref name="posItem"/>.
    /// </summary>
    /// <typeparam name="T">Expected member type of the collection.</typeparam>
    /// <param name="coll">This <see cref="IList{T}"/> instance.</param>
    /// <param name="item">Item to be inserted.</param>
    /// <param name="posItem">Item specifying the insert position.</param>
    public static void AddOrInsert<T>(this IList<T> coll, T item, T posItem) {
      // When posItem is missing, or is the default value and not present, the item goes at the
      // end.
      var insPos = coll.IndexOf(posItem);
      if (insPos > -1)
        coll.Insert(insPos, item);
      else
        coll.Add(item);  
    }

    /// <summary>
    /// Inserts item in an <see cref="IList{T}"/> at a specified <paramref name="posItem"/>.
    /// </summary>
    /// <typeparam name="T">Expected member type of the collection.</typeparam>
    /// <param name="coll">This <see cref="IList{T}"/> instance.</param>
    /// <param name="items">Items to be inserted.</param>
    /// <param name="posItem">Item specifying the insert position.</param>
    /// <remarks>
    /// Existing order within <paramref name="items"/> will be maintained.
    /// </remarks>
    public static void AddOrInsertRange<T>(this IList<T> coll, IEnumerable<T> items, T posItem) {
      var insPos = coll.IndexOf(posItem);
      // Inserting the reversed items at the same index keeps their original order: inserting C, B,
      // A at index 2 leaves A, B, C in that order from index 2.
      if (insPos > -1)
        items.Reverse().ForEach(i => coll.Insert(insPos, i));
      else
        coll.AddRange(items);
    }

    /// <summary>
    /// Removes <paramref name="items"/> from a <see cref="IList"/>.
    /// </summary>
    /// <typeparam name="T">Expected member type of the source collection.</typeparam>
    /// <param name="coll">This <see cref="IList"/> instance.</param>
    /// <param name="items">The items to remove.</param>
    /// <remarks>
    /// Use this methods over ranged lists and ranged observable 
    /// lists to prevent multiple notifications.
    /// </remarks>
    public static void RemoveRange<T>(this IList coll, IEnumerable<T> items) {
      // Copied to an array first, so items may be a live view of coll without breaking the loop.
      foreach (var item in items as T[] ?? items.ToArray())
        coll.Remove(item);
    }

    /// <summary>
    /// Removes <paramref name="items"/> from an <see cref="ObservableCollection{T}"/>.
    /// </summary>
    /// <typeparam name="T">Expected member type of the source collection.</typeparam>
    /// <param name="coll">This <see cref="ObservableCollection{T}"/> instance.</param>
    /// <param name="items">The items to remove.</param>
    public static void RemoveCorrelatedRange<T>(this ObservableCollection<T> coll, IEnumerable<T> items) {
      // The items are copied first, so items may be coll itself or a separate list.
      var list = items is IList<T> ? items as IList<T> : items.ToList();
      foreach (var item in list.ToArray())
        coll.Remove(item);
    }

    /// <summary>
    /// Inserts an item in an <see cref="IList{T}"/> after a specified <paramref name="anchor"/>.
    /// </summary>
    /// <typeparam name="T">Expected member type of the collection.</typeparam>
    /// <param name="coll">This <see cref="IList{T}"/> instance.</param>
    /// <param name="anchor">The item to insert succeeding.</param>
    /// <param name="item">The item to insert.</param>
    public static void InsertAfter<T>(this ObservableCollection<T> coll, T anchor, T item) {
      // If the anchor is missing the item is appended at the end.
      var insPos = coll.IndexOf(anchor);
      if (insPos > -1)
        coll.Insert(insPos + 1, item);
      else
        coll.Add(item);
    }
    
    /// <summary>
    /// Creates a copy of an <see cref="ObservableCollection{T}"/> instance.
    /// </summary>
    /// <typeparam name="T">Expected member type of the original collection.</typeparam>
    /// <param name="coll">The original collection.</param>
    /// <returns>A new <see cref="ObservableCollection{T}"/> instance that has all members of 
    /// the <paramref name="coll"/> param.</returns>
    public static ObservableCollection<T> MakeCopy<T>(this ObservableCollection<T> coll) {
      var observableCollection = new ObservableCollection<T>();
      // Copies references only; the members are shared with the original.
      observableCollection.ReplaceRange(coll);
      return observableCollection;
    }

    /// <summary>
    /// Converts an instances of <see cref="IEnumerable{T}"/> to an object array.
    /// </summary>
    /// <typeparam name="T">Expected member type of the collection.</typeparam>
    /// <param name="coll">This <see cref="IEnumerable{T}"/> instance.</param>
    /// <returns>An array of <see cref="object"/> that has all members of 
    /// the <paramref name="coll"/> param.</returns>
    public static object [] ToParams<T>(this IEnumerable<T> coll) {
      return coll.Cast<object>().ToArray();
    }

    /// <summary>
    /// Takes a snapshot of the items, then empties coll; the returned array is unaffected by later
    /// changes to coll.
    /// </summary>
    public static IEnumerable<T> Contribute<T>(this ICollection<T> coll) {
      var items = coll.ToArray();
      coll.Clear();
      return items;
    }

    /// <summary>
    /// Inserts or updates items of a given target <see cref="IDictionary{TKey, TValue}"/>
    /// into the <paramref name="self"/> collection.
    /// </summary>
    /// <param name="self">This <see cref="IDictionary{TKey, TValue}"/> instance.</param>
    /// <param name="target">The collection to add or update.</param>
    public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> self,
                                                 IDictionary<TKey, TValue> target) {
      // A null target is ignored; a null self is not checked.
      if (target == null)
        return;

      foreach (var kvp in target) {
        // Remove then Add replaces the value; for a sorted or ordered dictionary the entry moves
        // to its new place rather than keeping its old one.
        if (self.ContainsKey(kvp.Key))
          self.Remove(kvp.Key);
      
        self.Add(kvp);
      }
    }

    /// <summary>
    /// Returns true if <paramref name="pred"/> returns true for an item in the <paramref name="coll"/>.
    /// </summary>
    /// <typeparam name="T">Expected member type of the collection.</typeparam>
    /// <param name="coll">This <see cref="IEnumerable{T}"/> instance.</param>
    /// <param name="pred"><see cref="Predicate{T}"/> delegate to execute.</param>
    /// <returns>True if <paramref name="pred"/> returns true for an item in the <paramref name="coll"/>; 
    /// false otherwise.</returns>
    /// <remarks>Use this method to implement anonymous looping structures.</remarks>
    public static bool DoUntil<T>(this IEnumerable<T> coll, Predicate<T> pred)
      =>  coll.Any(item => pred(item));

    /// <summary>
    /// Returns the last <paramref name="count"/> elements in an <see cref="IEnumerable{T}"/>.
    /// </summary>
    /// <typeparam name="T">Expected member type of the collection.</typeparam>
    /// <param name="coll">This <see cref="IEnumerable{T}"/> instance.</param>
    /// <param name="count">The number of elements to return from the end of the collection.</param>
    /// <returns>The last <paramref name="count"/> elements of <paramref name="coll"/>.</returns>
    public static IEnumerable<T> TakeLast<T> (this IEnumerable<T> coll, int count)
      => coll.Reverse ().Take (count).Reverse ();
  }
}
