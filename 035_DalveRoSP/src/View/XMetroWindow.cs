/*
 * Base window that runs a fixed setup once it has loaded: localized resources first, then the
 * control, focus and close-binding hooks, then a load notification for subclasses. Its title is
 * bound one-way to DialogTitle on whatever DataContext is set. Closing first asks a DataContext
 * that implements ICloseAware for permission. After the close, the subclass hook runs and the
 * DataContext is cleared. Subclasses customise the window by overriding the protected virtual
 * members.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using DalveRo.Library;
using DalveRo.Library.Feature;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library;
using DalveRo.Wpf.Library.Extension;

namespace DalveRo.SP.View
{
    internal class XMetroWindow : MahApps.Metro.Controls.MetroWindow,
        IView
    {
        public XMetroWindow()
        {
            _InitializeWindow();
            _SubscribeEvents();
        }

        [Microsoft.Practices.Unity.Dependency]
        public IL10NService L10NService
        {
            get;
            set;
        }

        [Microsoft.Practices.Unity.Dependency]
        public DalveRo.Library.Log.IXLogger LogService { get; set; }

        #region IView
        public string ViewName
        {
            get
            {
                return _ViewNameCore;
            }
        }
        #endregion

        protected void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Prevent memory leak in spite WeakEvent,
            this.Loaded -= OnWindowLoaded;

            _InitializeResourcesCore();

            _InitializeControlsCore();

            _InitializeFocusCore();

            // The close binding is hooked at load time, so a DataContext assigned after Loaded
            // never gets its CloseRequested handler.
            _InitializeCloseBinding();

            _NotifyWindowLoadedCore();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            ICloseAware closeAware = DataContext as ICloseAware;
			bool success = true;
            if (closeAware != null)
            {
                // A false result cancels the close and skips _ClosingCore; base.OnClosing still
                // runs either way.
                success = closeAware.StartClosing();
            }

            if (success)
            {
                _ClosingCore();
            }
            else
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
		}

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            _ClosedCore();

            // Clearing the DataContext after _ClosedCore detaches bindings, such as the title,
            // from the view model.
            DataContext = null;
        }

        protected virtual string _ViewNameCore
        {
            get
            {
                return "XMetroWindow";
            }
        }

        protected virtual string[] _UxNamesToPreloadCore
        {
            get
            {
                return new string[] { };
            }
        }

        protected virtual void _InitializeResourcesCore()
        {
            _LoadControlResources();

            _LoadAppButtonResources();
        }

        protected virtual void _InitializeControlsCore()
        {
        }

        protected virtual void _InitializeFocusCore()
        {
        }

        protected virtual void _NotifyWindowLoadedCore()
        {
        }

        protected virtual void _ShutDownCore()
        {
        }

        protected virtual void _ClosingCore()
        {
        }

        protected virtual void _ClosedCore()
        {
        }

        private void _InitializeWindow()
        {
            Name = "uxRoot";

            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // The binding has no Source, so it reads DialogTitle from the window's DataContext and
            // only flows from source to title.
            SetBinding(TitleProperty,
                new Binding
                {
                    Path = new PropertyPath("DialogTitle"),
                    Mode = BindingMode.OneWay,
                });
        }

        private void _SubscribeEvents()
        {
            Loaded += OnWindowLoaded;
        }

        private void _LoadControlResources()
        {
            // Resources that DataContext is not loaded upon initialization
            foreach(var uxName in _UxNamesToPreloadCore)
            {
                _AddResource(uxName);
            }
        }

        protected void _LoadAppButtonResources()
        {
            // For each AppButtonNames member, for example one named Foo, the text of
            // "AppButtonTooltip_Foo" is stored under "FooHint".
            string[] buttonNames = Enum.GetNames(typeof(AppButtonNames));
            foreach(var buttonName in buttonNames)
            {
                string key = buttonName + "Hint";
                string resourceName = string.Join("_",
                                                  new string[] { "AppButtonTooltip",
                                                                 buttonName });
                // L10NService must already be injected when this runs, because both loaders index
                // it directly.
                Resources.TryAdd(key, L10NService[resourceName]);
            }
        }

        private void _AddResource(string uxName)
        {
            // The key is "<ViewName>_<uxName>", so a subclass's _ViewNameCore scopes its texts.
            string resourceName = string.Join("_",
                                              new string[] { ViewName, uxName } );
            string value = L10NService[resourceName];
            // A value starting with "__" is treated as not found and replaced by the shared
            // "View_" entry for the same name.
            if (value.StartsWith("__"))
            {
                value = L10NService["View_" + uxName];
            }
            Resources.TryAdd(uxName, value);
        }

        protected virtual void _InitializeCloseBinding()
        {
            IClosable closable = DataContext as IClosable;
            if (closable != null)
            {
                closable.CloseRequested += (object o, EventArgs e) =>
                {
                    // The subclass shutdown runs before Close(), and Close() then still passes
                    // through OnClosing, which can cancel it.
                    _ShutDownCore();
                    Close();
                };
            }
        }
    }
}
