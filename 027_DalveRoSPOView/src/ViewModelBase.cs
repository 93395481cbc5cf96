using System.Collections.Generic;
using System.Dynamic;
using DalveRo.Asset;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Log;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;

namespace DalveRo.SPO.View
{
    /// <summary>
    /// Base of the pane view models: a per-instance Id that tags what it publishes, the shared
    /// services taken once from IServices (so Purge drops this model's own subscriptions), and the
    /// sender test for replies.
    /// </summary>
    public abstract class ViewModelBase : BindableBase, IPurgeable
    {
        protected ViewModelBase(IServices services)
        {
            Id = GetType().Id();
            PubSub = services.PubSub;
            Logger = services.Logger;
            L10N = services.L10N;
            Images = services.Images;
        }

        public string Id { get; }

        public bool IsPurged { get; private set; }

        /// <summary>
        /// Set after a command has run; raised on every set so a view can close its menu each time.
        /// </summary>
        public bool CommandExecuted
        {
            get { return fCommandExecuted; }
            set { fCommandExecuted = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// True when this model, or a part it names in _IsSenderOfCore, sent the chain m is on.
        /// </summary>
        public bool IsSenderOf(Message m)
        {
            return m != null && (_FromSelf(m) || _IsSenderOfCore(m));
        }

        public void Purge()
        {
            if (IsPurged) { return; }
            _PurgeCore();
            IsPurged = true;
        }

        protected IPubSub PubSub { get; private set; }
        protected IXLogger2 Logger { get; }
        protected INls L10N { get; }
        protected IImages Images { get; }

        protected bool _FromSelf(Message m) => Id == m.OriginalSource;

        protected virtual bool _IsSenderOfCore(Message m) => false;

        protected virtual void _PurgeCore()
        {
            PubSub?.Purge();
        }

        /// <summary>
        /// The application images of the given keys as one object, read by key (Icons.CollapseAll).
        /// </summary>
        protected dynamic _CreateAppImages(params string[] keys)
        {
            IDictionary<string, object> icons = new ExpandoObject();
            foreach (var key in keys)
            {
                icons[key] = Images?.App[key];
            }
            return icons;
        }

        private bool fCommandExecuted;
    }
}
