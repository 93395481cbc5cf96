/*
 * Holds the application services and, on Shutdown, purges the publish/subscribe hub reached
 * through them; the event subscription step is empty.
 */
using DalveRo.Kit.Events;

namespace DalveRo.DS.Resman
{
    /** App
     *  Resman application
     * interface
     */
    internal sealed class App : IApp
    {
// constructor/destructor
        public App(IServices services)
        {
            fServices = services;
            _Subscribe();
        }
// public
        #region IApp
        public void Shutdown()
        {
            // Clearing fServices after the purge makes any later Shutdown call do nothing.
            if (fServices != null)
            {
                _PubSub.Purge();
                fServices = null;
            }
        }
        #endregion
// private
        private IPubSub _PubSub { get { return fServices.PubSub; } }
        #region event handlers
        private void _Subscribe()
        {
        }
        #endregion
// attributes
        private IServices fServices;
    }
}
