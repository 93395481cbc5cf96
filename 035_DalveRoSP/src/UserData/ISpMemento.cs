/*
 * Stores and looks up container view model mementos by string name.
 */
using DalveRo.Wpf.Library.Model;

namespace DalveRo.SP.UserData
{
    internal interface ISpMemento
    {
        void AddContainerMemento(string name, IXContainerViewModelMemento memento);
        IXContainerViewModelMemento FindContainerMemento(string name);
    }
}
