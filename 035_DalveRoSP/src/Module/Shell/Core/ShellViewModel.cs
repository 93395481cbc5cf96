/*
 * Top-level shell view model that holds the start and main pages and saves user data on logout and
 * on close. A LogoutRequestedEvent causes a save and then a Reset, which makes the start page
 * active again and resets the main page. StartClosing shuts down both pages, saves, shuts this
 * view model down and then returns the base class result.
 */
namespace DalveRo.SP.Module.Shell.Core
{
    #region Using Directives

    using DalveRo.SP.Common.Service;
    using DalveRo.SP.Module.Shell.Main;
    using DalveRo.SP.Module.Shell.Start;
    using DalveRo.SP.UserData;
    using DalveRo.Wpf.Library.Service;
    using DalveRo.SP.Common.Base;
    using DalveRo.SP.Common.Event;

    #endregion

    /// <summary>
    /// Implements ShellViewModel interface
    /// </summary>
    internal sealed class ShellViewModel : ViewModelBase, IShellViewModel
    {
        private readonly IUserDataManager fUserDataManager;

        public ShellViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, IStartViewModel startPage, IMainViewModel mainPage, IUserDataManager userDataManager)
            : base(xspProvider, prismProvider)
        {
            StartPage = startPage;
            MainPage = mainPage;
            fUserDataManager = userDataManager;
            _SubscribeEvents();
        }

        #region IShellViewModel Members

        public IStartViewModel StartPage { get; private set; }
        public IMainViewModel MainPage { get; private set; }

        protected override void _ResetCore()
        {
            // The main page is switched off before the start page is switched on, and then the
            // main page's own state is reset.
            MainPage.IsActive = false;
            StartPage.IsActive = true;
            MainPage.Reset();
        }

        public override bool StartClosing()
        {
            StartPage.ShutDown();
            MainPage.ShutDown();
            // User data is saved after both pages have shut down and before this view model's own
            // shutdown.
            _CommitUserData();
            ShutDown();
            return base.StartClosing();
        }
        #endregion

        #region _Members

        private void _OnLogoutRequested(LogoutRequestedEvent evt)
        {
            // The save comes before Reset, so the current user data is written before the pages
            // return to their start state.
            _CommitUserData();
            Reset();
        }

        private void _SubscribeEvents()
        {
            _PubSub.Subscribe<LogoutRequestedEvent>(_OnLogoutRequested);
        }

        private void _CommitUserData()
        {
            fUserDataManager.Save();
        }

        #endregion
    }
}
