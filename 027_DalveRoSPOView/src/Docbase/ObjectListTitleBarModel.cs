/*
 * Holds the list title bar's bindable Title along with the message bus and localisation object
 * passed in. Purge purges the bus and drops both references; Title does not depend on either.
 */
using System.Windows;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.SPO.View.Docbase {
    internal sealed class ObjectListTitleBarModel : BindableBase, IPurgeable {
        public ObjectListTitleBarModel(IPubSub pubsub, INls nls) {
            fPubSub = pubsub;
            fNls = nls;
        }

        public void Purge() {
            fPubSub?.Purge();
            fPubSub = null;
            fNls = null;
        }

        public string Title {
            get { return fTitle; }
            set {
                if (SetProperty(ref fTitle, value)) {
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        IPubSub fPubSub;
        INls fNls;
        string fTitle;
    }
}
