/*
 * Browser view model that pairs a parent list with a child list and delegates nearly all of its
 * behaviour to the child list. Each command created in the constructor forwards to one child-list
 * action. Selection, folder creation, sorting and browse mode are passed through to the same list.
 * Shutting down cascades to both lists.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;
using DalveRo.Library.X;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Service;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Feature;
using DalveRo.Library.Model;

namespace DalveRo.SP.Display.Browser.Core
{
  internal sealed class BrowserViewModel : ViewModelBase, IBrowserViewModel, ISortable
  {
    public BrowserViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider,
                            IParentListViewModel parentCollection, IChildListViewModel childCollection)
      : base(xspProvider, prismProvider)
    {
      ParentCollection = parentCollection;
      ChildCollection = childCollection;
      _InitializeCommands();
    }

    public IParentListViewModel ParentCollection { get; private set; }

    public IChildListViewModel ChildCollection { get; private set; }

    public BrowseMode BrowseMode
    {
      // Write-only pass-through. No value is kept here and no change notification is raised from
      // this class.
      set { ChildCollection.BrowseMode = value; }
    }

    public bool SingleSelection
    {
      get { return fSingleSelection; }
      set { SetValue(ref fSingleSelection, value, () => SingleSelection); }
    }

    public ICommand RefreshCommand { get; private set; }

    public ICommand DeleteCommand { get; private set; }

    public ICommand RenameCommand { get; private set; }

    public ICommand StartFindCommand { get; private set; }

    public ICommand FindNextCommand { get; private set; }

    public ICommand FindPrevCommand { get; private set; }

    public ICommand StepIntoContainerCommand { get; private set; }

    public ICommand StepOutContainerCommand { get; private set; }

    public IEnumerable<IXId> SelectedIdCollection
    {
      // Read live from the child list each time, so it always reflects the current selection
      // there.
      get { return ChildCollection.SelectedIdCollection; }
    }

    public bool IsSelectionSource(object source)
    {
      // Compares identity, not equality. This tests whether a sender object is one of this
      // browser's two list instances.
      return ReferenceEquals(ParentCollection, source)
             || ReferenceEquals(ChildCollection, source);
    }

    public void SelectNode(IXNode node)
    {
      ChildCollection.SelectNode(node);
    }

    public void CreateFolder(string folderName)
    {
      ChildCollection.CreateFolder(folderName);
    }

    public bool Sort(string target, SortDirection direction)
    {
      return ChildCollection.Sort(target, direction);
    }

    protected override void _ShutDownCore()
    {
      // The parent list shuts down before the child list.
      ParentCollection.ShutDown();
      ChildCollection.ShutDown();
    }

    private void _InitializeCommands()
    {
      // The commands are built without a CanExecute predicate, so Prism's DelegateCommand always
      // reports them as executable. Any guarding must happen inside the child-list methods.
      RefreshCommand = new DelegateCommand(() => ChildCollection.RefreshSelection());
      DeleteCommand = new DelegateCommand(() => ChildCollection.DeleteSelection());
      RenameCommand = new DelegateCommand(() => ChildCollection.RenameSelection());
      StartFindCommand = new DelegateCommand(() => ChildCollection.StartFind());
      FindNextCommand = new DelegateCommand(() => ChildCollection.FindNext());
      FindPrevCommand = new DelegateCommand(() => ChildCollection.FindPrev());
      StepIntoContainerCommand = new DelegateCommand(() => ChildCollection.StepIntoContainer());
      StepOutContainerCommand = new DelegateCommand(() => ChildCollection.StepOutContainer());
    }

    private bool fSingleSelection;
  }
}
