/*
 * Main page view model made up of a navigation view model and an anchor host view model. It stays
 * inactive until a UserDataLoadedEvent arrives, then marks itself active and initializes
 * navigation before the anchor host. Reset and shutdown are passed to both children in that same
 * order.
 */
namespace DalveRo.SP.Module.Shell.Main
{
    #region Using Directives

    using DalveRo.SP.Common.Base;
    using DalveRo.SP.Common.Service;
    using DalveRo.SP.Event;
    using DalveRo.SP.Module.Shell.Anchor;
    using DalveRo.SP.Module.Shell.Navigation;
    using DalveRo.Wpf.Library.Service;

    #endregion

    internal sealed class MainViewModel : ViewModelBase, IMainViewModel
    {
        public MainViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, INavigationViewModel navigation, IAnchorHostViewModel anchorHost)
            : base(xspProvider, prismProvider)
        {
            Navigation = navigation;
            AnchorHost = anchorHost;
            _SubscribeEvents();
        }

        #region Shell Handlers

        private void _OnUserDataLoaded(UserDataLoadedEvent evt)
        {
            // Activation happens here, not in the constructor; the shell view model clears
            // IsActive on reset, and the next UserDataLoadedEvent sets it again.
            IsActive = true;
            Navigation.Initialize();
            AnchorHost.Initialize();
        }

        #endregion

        #region IMainViewModel Members

        public INavigationViewModel Navigation { get; private set;}
        public IAnchorHostViewModel AnchorHost { get; private set;}

        protected override void _ResetCore()
        {
            Navigation.Reset();
            AnchorHost.Reset();
        }

        protected override void _ShutDownCore()
        {
            Navigation.ShutDown();
            AnchorHost.ShutDown();
        }

        #endregion

        #region _Members

        private void _SubscribeEvents()
        {
            _PubSub.Subscribe<UserDataLoadedEvent>(_OnUserDataLoaded);
        }

        #endregion
    }
}
