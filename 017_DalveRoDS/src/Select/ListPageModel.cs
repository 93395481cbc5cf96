using System;
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Select.Commands;
using DalveRo.DS.Select.Events;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Select
{
    /// <summary>
    /// Wraps the browser's object list for binding and owns it. The list takes the tree's id, so
    /// it shows the container selected in the tree; choosing an item (or Edit or View) hands the
    /// list's selection to the caller.
    /// </summary>
    internal sealed class ListPageModel : BindableBase, IPurgeable, IContextAware
    {
        private IPubSub fPubSub;
        private ObjectList fList;
        private Action<Selection> fSelect;
        private Action<Selection> fEdit;
        private Action<Selection> fView;

        public ListPageModel(IPubSub pubsub, ObjectList list)
        {
            fPubSub = pubsub;
            fList = list;
            SelectCommand = new DelegateCommand(_Select);
            EditCommand = new DelegateCommand(() => _Act(fEdit));
            ViewCommand = new DelegateCommand(() => _Act(fView));
            fPubSub.Subscribe<SelectItem>(e => _Select());
        }

        public void Purge()
        {
            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }
            if (fList != null)
            {
                fList.Purge();
                fList = null;
            }
            fSelect = null;
            fEdit = null;
            fView = null;
        }

        public object ObjectList => fList;

        public ICommand SelectCommand { get; }

        public ICommand EditCommand { get; }

        public ICommand ViewCommand { get; }

        public bool SelectFolder
        {
            get { return fList.SelectFolder; }
            set { fList.SelectFolder = value; }
        }

        public void PreviewContext(object context = null)
        {
            fList.PreviewContext(context);
        }

        public void Initialize(string id, IEnumerable<Field> fields, Action<Selection> select,
            Action<Selection> edit = null, Action<Selection> view = null)
        {
            fList.Id = id;
            fList.Set(fields);
            fSelect = select;
            fEdit = edit;
            fView = view;
        }

        /// <summary>
        /// ActionDone lets the browser keep its tree state and close the dialog.
        /// </summary>
        private void _Select()
        {
            fSelect?.Invoke(fList.Selection);
            fPubSub.Publish(new ActionDone());
        }

        /// <summary>
        /// Edit and View end the dialog as Select does; the folder dialog has neither.
        /// </summary>
        private void _Act(Action<Selection> act)
        {
            if (act == null) return;
            act(fList.Selection);
            fPubSub.Publish(new ActionDone());
        }
    }
}
