/*
 * Wraps a selection and an optional action key. ObjectId and Container read through to the
 * selection with ?., so both are null when the selection is null. ActionKey stays null when the
 * one-argument constructor is used.
 */
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Models;

namespace DalveRo.DS.Common.Events {
    public sealed class SelectDone {
        private Selection fSelection;

        public SelectDone(Selection sel) {
            fSelection = sel;
        }

        public SelectDone(Selection sel, string action)
            : this(sel) {
            this.ActionKey = action;
        }

        public string ObjectId { get { return fSelection?.ObjectId; } }

        public ICmsObject Container { get { return fSelection?.Container; } }

        public string ActionKey { get; private set; }
    }
}
