/*
 * Shows what the shared clipboard holds and lets the user clear it. Localised texts and the clear
 * command are built in the constructor. Initialize must then supply the clipboard before any
 * update, because _Update and _Clear both read it. Purge drops all references.
 */
using System;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.DS.Query;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Organize
{
    internal sealed class ClipboardPageModel : BindableBase, IPurgeable
    {
        private INls fNls;
        private IPublisher fPub;
        private IClipboard fClipboard;

        public ClipboardPageModel(INls nls, IPublisher pub)
        {
            fNls = nls;
            fPub = pub;

            _Initialize();
        }

        public void Purge()
        {
            fNls = null;
            fPub = null;
            fClipboard = null;
        }

        public object Nls { get; private set; }

        public string Display { get; private set; }

        public bool IsReady { get; private set; }

        public ICommand ClearCommand { get; private set; }

        public void Initialize(IClipboard clipboard)
        {
            fClipboard = clipboard;
            _Update();
        }

        private void _Clear()
        {
            fClipboard.Clear();
            _Update();
        }

        private void _Initialize()
        {
            var nls = _T(fNls);
            Nls = new { Clear = nls("btnClear"), Close = nls("btnClose") };

            ClearCommand = new DelegateCommand(_Clear);
        }

        private Func<string,string> _T(INls nls)
        {
            // Every lookup key gets the Clipboard_ prefix, so nls("btnClear") reads the text
            // stored under Clipboard_btnClear.
            return (name) => nls["Clipboard_" + name];
        }

        private void _Update()
        {
            IsReady = !fClipboard.IsEmpty;

            var nls = _T(fNls);
            // ClipboardItem is used as a format string with the package display text as its single
            // argument. An empty clipboard shows the ClipboardEmpty text instead.
            Display = IsReady ? string.Format(nls("ClipboardItem"), fClipboard.Package.Display) : nls("ClipboardEmpty");
            OnAllPropertiesChanged();
        }
    }
}
