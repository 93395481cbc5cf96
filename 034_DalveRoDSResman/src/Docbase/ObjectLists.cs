using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Resman.Docbase
{
    /// <summary>
    /// The list pane of a folder page: the object lists it shows, made by the view factory with
    /// the configured fields. The first list follows the tree.
    /// </summary>
    internal sealed class ObjectLists : BindableBase, IPurgeable
    {
        private ViewFactory fFactory;
        private ObservableCollection<ObjectList> fLists = new ObservableCollection<ObjectList>();
        private ObjectList fCurrent;

        public ObjectLists(ViewFactory factory)
        {
            fFactory = factory;
        }

        public void Purge()
        {
            fLists?.ForEach(list => list.Purge());
            fLists = null;
            fFactory = null;
            fCurrent = null;
        }

        public IEnumerable<ObjectList> Lists => fLists;

        public ObjectList Current
        {
            get { return fCurrent; }
            set { if (SetProperty(ref fCurrent, value)) OnPropertyChanged(() => Current); }
        }

        public void Initialize(string name)
        {
            var list = fFactory.ObjectList(name);
            fLists.Add(list);
            Current = list;
        }

        /// <summary>
        /// Shows the container in the list that follows the tree.
        /// </summary>
        public void Set(ObjectItem container)
        {
            fLists.FirstOrDefault()?.Set(container);
        }
    }
}
