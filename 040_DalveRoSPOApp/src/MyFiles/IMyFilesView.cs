/*
 * Saga view for a site's cached files. It can show a check-in page filled from CheckinViewData, a
 * prompt with action and cancel, or the file list again, and ResetState resets it.
 */
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.App.Checkin;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.MyFiles;

namespace DalveRo.SPO.App.MyFiles {

  public interface IMyFilesView: ISagaView, IPurgeable {

    void Initialize(CmsSite site, IEnumerable<ICacheItem> items, System.Action close);

    void ShowCheckinPage(CheckinViewData vwData);

    void ShowPrompt(string prompt, System.Action action, System.Action cancel);

    void ShowMyFilesPage();

    void ResetState();
  }
}
