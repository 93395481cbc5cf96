/*
 * Holds one editable search-filter row: a logic combiner, a field, a selector operator suited to
 * that field's type, and a value view model. It is built either from a saved filter or blank for
 * new entry. Changing the field refills the operator list and picks a selector, and changing the
 * selector resets the value display. Each setter change is reported to the shared mode monitor.
 * Reload rebinds to a new field profile by name, Clone copies the row onto another monitor, and
 * Build passes the row to a filter builder when a selector is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Domain.Search.Plan.Builder;
using DalveRo.Wpf.Library.Base;

namespace DalveRo.SP.Search.Filter.Core
{
  internal sealed class SearchFilterViewModel : NotificationObject, ISearchFilterViewModel
  {
    #region Construction Delegation

    /// <summary>
    /// 受信設定からの生成を支援します。
    /// </summary>
    /// <param name="modeMonitor">状態監視機構</param>
    /// <param name="fields">利用可能なフィールドの集合</param>
    /// <param name="logicOperatorProvider">ロジック演算子情報の提供元</param>
    /// <param name="selectorProvider">型に対応する演算子情報の提供元</param>
    /// <param name="searchFilter">適用する検索フィルタ情報</param>
    public SearchFilterViewModel(IObjectModeMonitor modeMonitor,
                                 IEnumerable<IFieldInfo> fields,
                                 ILogicOperatorProvider logicOperatorProvider,
                                 ISelectOperatorProvider selectorProvider,
                                 ISearchFilter searchFilter) : this(modeMonitor, selectorProvider)
    {
      // Reuses the sequence when it is already an array, so it is enumerated only once here.
      var fieldList = ((fields as IFieldInfo[]) ?? fields.ToArray());

      FilterFields = fieldList;
      Combiners = logicOperatorProvider.Combiners;

      fCombiner = logicOperatorProvider.Find(searchFilter.Combiner);
      // Assigned through the property, so a match fills Operators, sets Selector to its first
      // entry, creates a value view model and calls NotifyChange; the next two lines then replace
      // the selector and value with the saved ones.
      Field = fieldList.FirstOrDefault(f => f.Name.Match(searchFilter.Field.Name));
      fSelector = selectorProvider.Find(searchFilter.Selector);
      fValue = new SearchFilterValueViewModel(modeMonitor, searchFilter.Value);

      // When the saved field is not in the list, its name is kept so Reload can match it again
      // against a later profile.
      if (Field == null)
      {
        fFilterFieldName = searchFilter.Field.Name;
      }

      // Uses Update rather than Reset, which is the path taken when the selector changes later.
      _UpdateValueDisplay();
    }

    /// <summary>
    /// 新規作成のための生成を支援します。
    /// </summary>
    /// <param name="modeMonitor">状態監視機構</param>
    /// <param name="fields">利用可能なフィールドの集合</param>
    /// <param name="logicOperatorProvider">ロジック演算子情報の提供元</param>
    /// <param name="selectorProvider">型に対応する演算子情報の提供元</param>
    public SearchFilterViewModel(IObjectModeMonitor modeMonitor,
                                 IEnumerable<IFieldInfo> fields,
                                 ILogicOperatorProvider logicOperatorProvider,
                                 ISelectOperatorProvider selectorProvider) : this(modeMonitor, selectorProvider)
    {
      var fieldList = ((fields as IFieldInfo[]) ?? fields.ToArray());

      FilterFields = fieldList;
      Combiners = logicOperatorProvider.Combiners;

      fCombiner = logicOperatorProvider.Find(LogicOperator.And);
      // Same cascade through the setter: the first field's type picks the operators and the first
      // operator becomes the selector; with an empty list, Field stays null and no selector is
      // set.
      Field = fieldList.FirstOrDefault();
      fValue = new SearchFilterValueViewModel(modeMonitor, null);
    }

    // 構築を委譲する
    private SearchFilterViewModel(IObjectModeMonitor modeMonitor,
                                  ISelectOperatorProvider selectorProvider)
    {
      fModeMonitor     = modeMonitor;
      fSelectorProvider = selectorProvider;
      // Runs before either public body, while fFilterFieldName is still unset, so the name always
      // starts as an empty string.
      fFilterFieldName = fFilterFieldName ?? string.Empty;
    }

    #endregion

    #region ISearchFilterViewModel メンバ

    public IEnumerable<NamedLogicOperator> Combiners { get; private set; }

    public NamedLogicOperator Combiner
    {
      get
      {
        return fCombiner;
      }
      set
      {
        // 値が更新されているならば、更新を通知する
        if (SetValue(ref fCombiner, value, () => Combiner))
        {
          // 状態更新を通知
          fModeMonitor.NotifyChange();
        }
      }
    }

    public IEnumerable<IFieldInfo> FilterFields { get; private set; }

    public IFieldInfo Field
    {
      get
      {
        return fField;
      }
      set
      {
        // フィールドが指定されているならば
        if ((value != null) && SetValue(ref fField, value, () => Field))
        {
          _UpdateOperators();

          // Taking the first operator of the new type keeps the selector valid for the field; the
          // Selector setter then resets the value display.
          Selector = Operators.FirstOrDefault();

          // 状態更新を通知
          fModeMonitor.NotifyChange();
        }
      }
    }

    /// <summary>
    /// 演算指定を取得します。
    /// </summary>
    public ObservableCollection<NamedSelector> Operators
    {
      get
      {
        return fOperators;
      }
    }

    public NamedSelector Selector
    {
      get
      {
        return fSelector;
      }
      set
      {
        if (SetValue(ref fSelector, value, () => Selector))
        {
          // 必要に応じて値の表示方法を更新
          _ResetValueDisplay();

          // 状態更新を通知
          fModeMonitor.NotifyChange();
        }
      }
    }

    public ISearchFilterValueViewModel Value
    {
      get
      {
        return fValue;
      }
      set
      {
        // 値が変更されたならば
        if (SetValue(ref fValue, value, () => Value))
        {
          fModeMonitor.NotifyChange();
        }
      }
    }

    /// <summary>
    /// 新規作成のために値をリセットします。
    /// </summary>
    public void Reload(IFieldsProfile fieldsProfile)
    {
      // A null profile leaves an empty field list.
      FilterFields = (fieldsProfile == null) ? new IFieldInfo[0] : fieldsProfile.FilterFields;
      // The current field's name is captured first so the field can be found again by name in the
      // new list; if it is absent, fField becomes null but the name is kept for a later Reload.
      if (fField != null)
      {
        fFilterFieldName = fField.Name;
      }
      fField = FilterFields.FirstOrDefault(f => f.Name.Match(fFilterFieldName));

      // With fField null this returns early and the previous operators stay; fSelector is not
      // changed here.
      _UpdateOperators();
      // The fields were written directly, bypassing the setters and the monitor, so all bindings
      // are refreshed at once.
      base.RaiseAllPropertiesChanged();
    }

    #endregion

    #region ISearchFilterViewModel メンバ

    public void Build(ISearchFiltersBuilder builder)
    {
      // A row with no selector adds nothing to the builder.
      if (Selector == null)
      {
        return;
      }
      builder.AddFilter(Combiner.Op, Field, Selector.Op, Value.Value);
    }

    /// <summary>
    /// 検索フィルタ情報を複製します。
    /// </summary>
    /// <param name="modeMonitor">状態監視機構</param>
    /// <returns>複製された検索フィルタ情報</returns>
    public ISearchFilterViewModel Clone(IObjectModeMonitor modeMonitor)
    {
      // The new instance shares the Combiners and FilterFields sequences with this one.
      var clone = new SearchFilterViewModel(modeMonitor, fSelectorProvider)
      {
        Combiners = Combiners,
        FilterFields = FilterFields,
      };
      // Operators must be filled before _CopyData, which looks up the selector by name in the
      // clone's list.
      clone.fOperators.ReplaceRange(Operators);

      return _CopyData(clone);
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// フィールドに合わせた演算子の更新を行います。
    /// </summary>
    private void _UpdateOperators()
    {
      // フィールドが設定されていなければ
      if (fField == null)
      {
        return;
      }

      // Example: Integer and Number both get NumberSelectors; Text, Note and any other type get
      // TextSelectors.
      switch (fField.Type)
      {
        case FieldType.Integer: // 整数
        case FieldType.Number: // 数値
          fOperators.ReplaceRange(fSelectorProvider.NumberSelectors);
          break;
        case FieldType.DateTime: // 日付
          fOperators.ReplaceRange(fSelectorProvider.DateTimeSelectors);
          break;
        case FieldType.User: // ユーザー
          fOperators.ReplaceRange(fSelectorProvider.UserSelectors);
          break;
        case FieldType.Text: // テキスト
        case FieldType.Note: // リッチ テキスト
        default:
          fOperators.ReplaceRange(fSelectorProvider.TextSelectors);
          break;
      }
    }

    /// <summary>
    /// 入力値の初期化を行います。
    /// </summary>
    private void _UpdateValueDisplay()
    {
      if (fValue == null)
      {
        // The value is created only if missing, and the view is updated only when a selector was
        // found.
        fValue = new SearchFilterValueViewModel(fModeMonitor, string.Empty);
      }

      if (fSelector != null)
      {
        fValue.Update(fField, fSelector.Op);
      }
    }

    /// <summary>
    /// 入力値の表示をリセットします。
    /// </summary>
    private void _ResetValueDisplay()
    {
      // In the settings constructor this creates the value, because the Field setter runs before
      // fValue is assigned.
      if (fValue == null)
      {
        fValue = new SearchFilterValueViewModel(fModeMonitor, string.Empty);
      }

      if (fSelector != null)
      {
        fValue.Reset(fField, fSelector.Op);
      }
    }

    /// <summary>
    /// 構成情報の複製を行います。
    /// </summary>
    /// <param name="c">複製先</param>
    /// <returns>複製された構成情報</returns>
    private ISearchFilterViewModel _CopyData(SearchFilterViewModel c)
    {
      if (Combiner != null)
      {
        // Each item is matched by name against the clone's lists, not by reference, and no match
        // leaves the clone's field null. Writing fields directly skips monitor notification and
        // operator refresh.
        c.fCombiner = c.Combiners.FirstOrDefault(item => item.Name.Match(Combiner.Name));
      }

      c.fFilterFieldName = fFilterFieldName;
      if (Field != null)
      {
        c.fField = c.FilterFields.FirstOrDefault(item => item.Name.Match(Field.Name));
      }

      if (Selector != null)
      {
        c.fSelector = c.Operators.FirstOrDefault(item => item.Name.Match(Selector.Name));
      }

      if (Value != null)
      {
        // The value is cloned onto the clone's monitor so its changes are reported there.
        c.fValue = Value.Clone(c.fModeMonitor);
      }

      return c;
    }

    #endregion

    #region Private fields

    private readonly IObjectModeMonitor fModeMonitor;
    private readonly ISelectOperatorProvider fSelectorProvider;

    /// <summary>
    /// One collection for the instance's lifetime; its contents are replaced in place.
    /// </summary>
    private readonly ObservableCollection<NamedSelector> fOperators = new ObservableCollection<NamedSelector>();

    private NamedLogicOperator fCombiner;
    private IFieldInfo fField;
    private NamedSelector fSelector;
    private ISearchFilterValueViewModel fValue;
    /// <summary>
    /// Name of a field that could not be matched, kept for re-matching in Reload and copied by
    /// Clone.
    /// </summary>
    private string fFilterFieldName;

    #endregion
  }
}
