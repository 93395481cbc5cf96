/*
 * Window model for the check-in flow, built on the output window base. It holds a check-in page
 * model. Through ICheckinView, callers first hand data to that page with Initialize and then make
 * it the window's content with ShowCheckinPage. The localization object is created under "Checkin"
 * and is also handed to the output page during construction.
 */
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.SPO.App.Checkin;

namespace DalveRo.SPO.App.View.Checkin
{
    internal sealed class CheckinWindowModel : OutputWindowModel, ICheckinView
    {
        private CheckinPageModel fCheckinPage;

        public CheckinWindowModel(INls nls, CheckinPageModel checkinPage, OutputPageModel outputPage, ILauncher launcher) :
            base(outputPage, launcher)
        {
            fCheckinPage = checkinPage;
            Nls = nls.Create("Checkin");
            // The output page receives the same "Checkin" localization object that this window
            // uses.
            outputPage.Initialize(Nls);
        }

        #region Protected methods

        protected override void PurgeCore()
        {
            // The check-in page is purged before the base class purges the output side.
            fCheckinPage?.Purge();
            base.PurgeCore();
        }

        #endregion

        #region ICheckinView members

        public void Initialize(CheckinViewData data)
        {
            fCheckinPage.Initialize(data);
        }

        public void ShowCheckinPage()
        {
            _ShowContent(fCheckinPage);
        }

        #endregion
    }
}
