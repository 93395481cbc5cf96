/*
 * Hosts either the copy page or the move page in an output window. Each Initialize overload sets
 * the localized title, hands the window's Nls to the page, initializes the page with the packages,
 * input, action and cancel callback, and shows that page. Purge cleans up both pages before the
 * base window.
 */
using System;
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.SPO.Domain.Copy;
using DalveRo.SPO.Domain.Move;
using DalveRo.SPO.App.Organize;

namespace DalveRo.SPO.App.View.Organize
{
  sealed class OrganizeWindowModel : OutputWindowModel, IOrganizeView
  {
    #region Constructor(s)

    public OrganizeWindowModel(INls nls, CopyPageModel copyPage, MovePageModel movePage, OutputPageModel outputPage, ILauncher launcher)
      : base(outputPage, launcher)
    {
      fCopyPage = copyPage;
      fMovePage = movePage;
      Nls = nls.Create("Organize");
    }

    #endregion

    #region Overrides

    /// <summary>
    /// The null-conditional calls let purge proceed when a page reference is null.
    /// </summary>
    protected override void PurgeCore()
    {
      fCopyPage?.Purge();
      fMovePage?.Purge();
      base.PurgeCore();
    }

    #endregion

    #region Private Data Memebers

    CopyPageModel fCopyPage;
    MovePageModel fMovePage;

    #endregion

    #region IOrganizeView implementation

    public void Initialize(IEnumerable<CopyPackage> pkgs, CopyInput input, Action<CopyInput> copy, Action cancel)
    {
      Title = Nls.CopyTitle();
      // Nls is handed over before the page's Initialize runs, so the page has it during
      // initialization.
      fCopyPage.Nls = Nls;
      fCopyPage.Initialize(pkgs, input, copy, cancel);
      _ShowContent(fCopyPage);
    }
    public void Initialize(IEnumerable<MovePackage> pkgs, MoveInput input, Action<MoveInput> copy, Action cancel)
    {
      Title = Nls.MoveTitle();
      // This matches the copy overload; the action parameter named copy carries the move callback.
      fMovePage.Nls = Nls;
      fMovePage.Initialize(pkgs, input, copy, cancel);
      _ShowContent(fMovePage);
    }

    #endregion
  }
}
