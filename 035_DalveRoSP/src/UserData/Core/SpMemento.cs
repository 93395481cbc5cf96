/*
 * Keeps container view-model mementos in memory by name, so a container's expansion state can be
 * stored and looked up again.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Wpf.Library.Model;

namespace DalveRo.SP.UserData.Core
{
    internal sealed class SpMemento : ISpMemento
    {
        public void AddContainerMemento(string name, IXContainerViewModelMemento memento)
        {
            // A later memento under the same name replaces the earlier one.
            fExpansionMemento[name] = memento;
        }

        public IXContainerViewModelMemento FindContainerMemento(string name)
        {
            // A null or empty name, or one never added, gives null instead of throwing.
            return string.IsNullOrEmpty(name) || !fExpansionMemento.Keys.Contains(name) 
                ? null 
                : fExpansionMemento[name];
        }

        private readonly Dictionary<string, IXContainerViewModelMemento> fExpansionMemento = new Dictionary<string, IXContainerViewModelMemento>();
    }
}
