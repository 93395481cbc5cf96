/*
 * Selection dialog set up with an untyped nls object, a selection mode, a read-only flag and a
 * callback that gets the chosen CmsIds. It extends only IPurgeable, not ISagaView, and Dispatch
 * takes any message object.
 */
using System;
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Models;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.App.Select {

  public interface ISelectView : IPurgeable {

    void Initialize(object nls, SelectionMode mode, bool @readonly, Action<IEnumerable<CmsId>> select);

    void Display();

    void Dispatch(object m);

    void ShowProgressPage(string msg);

    void ShowBrowserPage();

    void Close();
  }
}
