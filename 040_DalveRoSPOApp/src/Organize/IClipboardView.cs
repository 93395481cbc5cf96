/*
 * Saga view for a site's clipboard; its close callback gets a set of CMS objects.
 */
using System;
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Clipboard;

namespace DalveRo.SPO.App.Organize {

  public interface IClipboardView : ISagaView, IPurgeable{

    void Initialize(
      CmsSite                                 site, 
      ClipboardPackage                        package,
      System.Action<IEnumerable<ICmsObject>>  close);
  }
}
