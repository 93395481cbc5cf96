/*
 * A single filter row of field, operator and target that tests dashboard nodes with a
 * case-insensitive string condition. IsValid needs both a field and an operator, while the target
 * may stay unset. The clear command does not remove the row itself; it publishes a removal request
 * carrying this instance on the pub/sub channel, and the event's handler does the removal.
 */
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library;
using DalveRo.Library.Condition.Core;
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Profile;
using DalveRo.SP.Module.Dashboard.Site.Event;
using DalveRo.Wpf.Library.Base;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Dashboard.Site.Filter.Core
{
  internal sealed class FilterItem : NotificationObject, IFilterItem
  {
    private readonly IPubSub fPubSub;
    private IFieldInfo fFieldInfo;
    private NamedSelector fSelector;
    private string fTarget;

    public FilterItem (IPubSub pubsub)
    {
      fPubSub = pubsub;

      ClearCommand = new DelegateCommand (_RemoveSelf);
    }

    public IFieldInfo FieldInfo
    {
      get { return fFieldInfo; }
      set { SetValue (ref fFieldInfo, value, () => FieldInfo); }
    }

    public NamedSelector Selector
    {
      get { return fSelector; }
      set { SetValue (ref fSelector, value, () => Selector); }
    }

    public string Target
    {
      get { return fTarget; }
      set { SetValue (ref fTarget, value, () => Target); }
    }

    public bool IsValid
    {
      get { return fFieldInfo != null && fSelector != null; }
    }

    public ICommand ClearCommand
    {
      get;
      private set;
    }

    public bool Evaluate (IXNodeViewModel node)
    {
      // An incomplete filter, with no field or no operator, passes every node, so it never hides
      // anything.
      if (!IsValid)
      {
        return true;
      }

      var field = node.GetValue (fFieldInfo.Name);
      return StringCondition.EvaluateIgnoreCase (field, fSelector.Op, fTarget);
    }

    private void _RemoveSelf ()
    {
      // The event carries this instance so the owner can tell which row to remove.
      fPubSub.Publish (new RemoveFilterItemRequestedEvent (this));
    }
  }
}
