/*
 * Switches the shell's content among four actor pages. A StartSearchTask from the pub/sub bus
 * selects an actor by index, initializes it, shows it and starts it, unless the task is exploring.
 * Menu entries switch the shown actor directly. ResultsActions check marks track the active actor,
 * because actors and menu entries share one order.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.UserData;

namespace DalveRo.SPO.TaskSet
{
  internal sealed class ShellViewModel : BindableBase, IPurgeable
  {
    private IPubSub                fPubSub    ;
    private dynamic                fNls       ;
    private IUserData              fUserData  ;
    private IList<ActorPageModel>  fActors    ;
    private ActorPageModel         fActiveActor;
    private object                 fContentPage;
    //
    public ShellViewModel(IPubSub pubsub, IUserData userdata, ActorPageModel actor, ActorPageModel actor2, ActorPageModel actor3, ActorPageModel actor4, INls nls)
    {
      fPubSub   = pubsub  ;
      fUserData = userdata;
      // The order matters: each actor's index here is the index used by StartSearchTask.WhereTo
      // and by its ResultsActions entry.
      fActors = new List<ActorPageModel>() { actor, actor2, actor3, actor4 };
      fNls    = nls.Create("TaskSet");
      _Initialize();
      _Subscribe();
    }
    //
    public void Purge()
    {
      fPubSub?.Purge();
      fActors?.ForEach(actor => actor?.Purge());
      this.Nullify();
    }
    //
    public object ContentPage
    {
      get { return fContentPage; }
      set { if (SetProperty(ref fContentPage, value)) OnPropertyChanged(() => ContentPage); }
    }
    public MenuItemCollection ResultsActions { get; private set; }
    
    public ICommand OpenResultsActionsCommand => new DelegateCommand(() => { });
    public ICommand RefreshResultsCommand => new DelegateCommand(_RefreshResults); 
    //
    private void _Initialize()
    {
      // Actors are named by their one-based position, so the actor at index 0 gets "1".
      for (int i = 1; i <= fActors.Count; i++) { fActors[i - 1].Name = i.ToString(); }
      //
      MenuItemCollection fResultsActions = new MenuItemCollection();
      // These entries only swap the shown actor; they never call Initialize or Start.
      fResultsActions.Add(new MenuItemViewModel(string.Empty, new DelegateCommand(() => _SelectActor(fActors[0]))) { Name = fNls.Find_1 });
      fResultsActions.Add(new MenuItemViewModel(string.Empty, new DelegateCommand(() => _SelectActor(fActors[1]))) { Name = fNls.Find_2 });
      fResultsActions.Add(new MenuItemViewModel(string.Empty, new DelegateCommand(() => _SelectActor(fActors[2]))) { Name = fNls.Find_3 });
      fResultsActions.Add(new MenuItemViewModel(string.Empty, new DelegateCommand(() => _SelectActor(fActors[3]))) { Name = fNls.Find_4 });
      ResultsActions = fResultsActions;
      ResultsActions.Enable();
    }

    private void _Subscribe() { fPubSub.Subscribe<StartSearchTask>(_Handle); }

    private void _Handle(StartSearchTask cmd)
    {
      if (cmd.Exploring) { return; }
      _SelectActor(cmd.WhereTo);
      // Initialize runs before ContentPage is set and Start is called, so the actor holds the new
      // task first.
      fActiveActor.Initialize(cmd);
      ContentPage = fActiveActor;
      fActiveActor.Start(fPubSub);
      _UpdateMenu();
    }

    private void _SelectActor(int whereto)
    {
      // Indexes 0 to 3 choose an actor directly, and -1 keeps the current one. Anything else falls
      // back to the first actor, e.g. 7, or -1 with none active.
      if (whereto >= 0 && whereto <= 3) { fActiveActor = fActors[whereto]; return; }
      if (fActiveActor != null && whereto == -1) { return; }
      fActiveActor = fActors[0];
    }

    private void _SelectActor(ActorPageModel actor)
    {
      fActiveActor = actor;
      ContentPage  = fActiveActor;
      _UpdateMenu();
    }

    private void _RefreshResults()
    {
      // Restarts the active actor without calling Initialize again.
      fActiveActor?.Start(fPubSub);
    }

    private void _UpdateMenu()
    {
      ResultsActions.ForEach(mi => mi.IsChecked = false);
      int i = fActors.IndexOf(fActiveActor);
      // The actor's position in fActors is also its menu entry's position, because both lists were
      // filled in the same order.
      ResultsActions[i].IsChecked = true;
    }
  }
}
