/*
 * Base for window models that show an operation's output page. Callers set Nls, call Initialize
 * with an action or a first message plus a cancel callback, then Display to open the window
 * through the launcher. UpdateProgress and UpdateState are then called as work proceeds.
 * Subclasses can swap other pages into Content, and each progress update switches back to the
 * output page.
 */
using System;
using System.Linq.Expressions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.Kit.Models;

namespace DalveRo.SPO.App.View
{
  abstract class OutputWindowModel : WindowModelBase
  {
    protected OutputWindowModel(OutputPageModel outputPage, ILauncher launcher)
    {
      fOutputPage = outputPage;
      fLauncher = launcher;
    }

    protected override void PurgeCore()
    {
      fLauncher?.Purge();

      Nls = null;
      Content = null;
      base.PurgeCore();
    }

    public dynamic Nls
    {
      get { return fNls; }
      set
      {
        // The page is initialized before the field is stored, so it receives the new value
        // directly.
        fOutputPage.Initialize(value); fNls = value;
      }
    }

    public object Content { get; private set; }

    public void Initialize(string msg, Action cancel)
    {
      UpdateProgress(msg);
      // UpdateProgress runs first, so the message is on the page before the cleared action and the
      // cancel callback are set.
      Initialize((Action)null, cancel);
    }

    public void Initialize(Action action, Action cancel)
    {
      SetAction(action);
      fCancel = cancel;
      fOutputPage.Initialize(Nls, cancel);
    }

    public void SetAction(Action action)
    {
      fOutputPage.SetAction(action);
    }

    public void Display()
    {
      if (Content == null)
      {
        Content = fOutputPage;
      }
      OnPropertyChanged(() => Content);
      fLauncher.Show(this);
    }

    public void UpdateProgress(string msg, TextType type = TextType.Info)
    {
      _ShowProgress();
      fOutputPage.Add(msg, type);
    }

    public void UpdateState(string state, Action close = null)
    {
      if (fOutputPage != null)
      {
        fOutputPage.State = state;
        fOutputPage.SetAction(null);
        fOutputPage.SetClose(close ?? fCancel);
        // Copies Nls.Close into Nls.Cancel, resolved at run time since Nls is dynamic. With close
        // null, the page's close uses the stored cancel callback.
        Nls.Cancel = Nls.Close;
      }
    }

    private protected void _ShowContent(BindableBase page)
    {
      // Raises the change only when the page differs, unlike Display, which raises it every time
      // before showing the window.
      if (Content != page)
      {
        Content = page;
        OnPropertyChanged(() => Content);
      }
    }

    private void _ShowProgress()
    {
      _ShowContent(fOutputPage);
    }

    dynamic fNls;
    private Action fCancel;
    OutputPageModel fOutputPage;
    ILauncher fLauncher;
  }
}
