/*
 * Holds the value text of one filter condition and how that value is shown, and reports each
 * actual change of either to the owning monitor. Update picks the display mode from the operator
 * and the field type; Reset clears the text and then reapplies Update.
 */
using DalveRo.Wpf.Library.Base;

namespace DalveRo.SP.Search.Filter.Core
{
  using DalveRo.Library.Condition.Operator;
  using DalveRo.Library.Extension;
  using DalveRo.Library.Model;
  using DalveRo.Library.Profile;

  using FieldType = DalveRo.Library.Profile.FieldType;

  internal sealed class SearchFilterValueViewModel : NotificationObject, ISearchFilterValueViewModel
  {
    public SearchFilterValueViewModel(IObjectModeMonitor monitor, string val)
    {
      fModeMonitor = monitor;
      // Null becomes empty, so Value and HasValue never see null.
      fValue = val ?? string.Empty;
    }

    public string Value
    {
      get { return fValue; }

      set
      {
        if (SetValue(ref fValue, value, () => Value))
        {
          fModeMonitor.NotifyChange();
        }
      }
    }

    public SearchFilterValueMode Mode
    {
      get { return fMode; }

      private set
      {
        if (SetValue(ref fMode, value, () => Mode))
        {
          fModeMonitor.NotifyChange();
        }
      }
    }

    public bool HasValue(string value)
    {
      return Value.Match(value);
    }

    public void Update(IFieldInfo fieldInfo, SelectOperator selectOperator)
    {
      // A missing field leaves the current mode unchanged.
      if (fieldInfo == null)
      {
        return;
      }

      // Operators that need no operand hide the value input. Any other operator shows a choice
      // list for Choice fields and a textbox otherwise; for example, Today on a Choice field gives
      // Hidden.
      switch (selectOperator)
      {
        case SelectOperator.IsNull:
        case SelectOperator.IsNotNull:
        case SelectOperator.Today:
        case SelectOperator.Overdue:
        case SelectOperator.TwoWeeksAgo:
        case SelectOperator.TwoWeeksFromNow:
        case SelectOperator.Tomorrow:
        case SelectOperator.Yesterday:
        case SelectOperator.ForMe:
        case SelectOperator.ByMe:
        case SelectOperator.ThisWeek:
        case SelectOperator.NextWeek:
          Mode = SearchFilterValueMode.Hidden;
          break;
        default:
          Mode = fieldInfo.Type == FieldType.Choice ? SearchFilterValueMode.Choice : SearchFilterValueMode.Textbox;
          break;
      }
    }

    public void Reset(IFieldInfo fieldInfo, SelectOperator selectOperator)
    {
      // Clearing the value notifies the monitor if the text changed, before the mode is
      // recomputed.
      Value = string.Empty;
      Update(fieldInfo, selectOperator);
    }

    public ISearchFilterValueViewModel Clone(IObjectModeMonitor modeMonitor)
    {
      // Setting Mode in the initializer goes through the setter, so the new monitor is notified
      // when the copied mode differs from the default.
      return new SearchFilterValueViewModel(modeMonitor, Value) { Mode = Mode };
    }

    private string fValue;
    private SearchFilterValueMode fMode;
    private readonly IObjectModeMonitor fModeMonitor;
  }
}
