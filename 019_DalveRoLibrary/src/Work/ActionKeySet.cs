/*
 * Holds a set of integer action keys for membership tests; keys can be added singly or in bulk and
 * removed, and both constructors feed the same bulk Add.
 */
using System.Collections.Generic;

namespace DalveRo.Library.Work {
    public sealed class ActionKeySet {
        public ActionKeySet(IEnumerable<int> actionKeys) {
            Add(actionKeys);
        }

        public ActionKeySet(params int[] actionKeys) {
            Add((IEnumerable<int>)actionKeys);
        }

        public void Add(int actionKey) {
            fActionKeys.Add(actionKey);
        }

        public void Add(IEnumerable<int> actionKeys) {
            foreach (int key in actionKeys) Add(key);
        }

        public bool HasAction(int actionKey) {
            return fActionKeys.Contains(actionKey);
        }

        public void RemoveAction(int actionKey) {
            if (HasAction(actionKey)) fActionKeys.Remove(actionKey);
        }

        /// <summary>
        /// A hash set, so a key added twice is stored once and HasAction is a hash lookup.
        /// </summary>
        private readonly ISet<int> fActionKeys = new HashSet<int>();
    }
}
