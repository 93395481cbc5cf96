/*
 * Extends the shared services with a view service for showing dialogs.
 */
using DalveRo.DS.Common;
using DalveRo.Kit.Wpf.Service;

namespace DalveRo.DS
{
  internal interface ISagaServices : IServices
  {
    #region Public Properties

    IViewService Viewer { get; }
    #endregion
  }
}
