using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common;
using System.Text.RegularExpressions;

namespace DalveRo.DS.Property
{
  /// <summary>
  /// One editable row of the property grid; keeps the starting text so empty required fields can
  /// fall back to it.
  /// </summary>
  internal sealed class PropertyItem : BindableBase
  {
    /// <summary>
    /// Matches dotted numbers with two or more parts, such as 1.0 or 2.3.1; a bare 5 does not
    /// match.
    /// </summary>
    static private Regex sVerRegex = new Regex(@"\d+(?:\.\d+)+");

    public PropertyItem(IDfProperty info, string value)
    {
      fInfo = info;
      fValue = value;

      if (info.IsArray)
      {
        // Array values are turned into display form before the starting text is saved.
        fValue = value.DfDisplay();
      }

      fArchive = fValue;

      // если есть leading spaces у string и options у этого свойства,
      // то SelectedOption.Value = fValue
      if (HasOptions)
      {
        // The match is exact text, so a value with extra spaces selects no option.
        fSelectedOption = Options.FirstOrDefault(op => op.Value == fValue);
      }

      // Version labels are split: CURRENT and numeric labels are fixed, the rest symbolic and
      // editable. For "1.0,CURRENT,draft", fixed is "1.0, CURRENT" and symbolic is "draft".
      if (info.Name == "r_version_label")
      {
        var fixedVer = new List<string>();
        var symVer = new List<string>();
        
        fValue.Tokenize(',').ForEach(label =>
        {
          if (label == "CURRENT" || sVerRegex.IsMatch(label))
          {
            fixedVer.Add(label);
          }
          else
          {
            symVer.Add(label);
          }
        });

        fFixedVersion = string.Join(", ", fixedVer);
        fSymbolicVersion = string.Join(", ", symVer);
      }
    }

    public string Name
    {
      get { return fInfo.Name; }
    }

    public string Label
    {
      get { return fInfo.Label; }
    }

    // bool, date не работают с этим свойством, вместо этого
    // bind на BoolVal, DateVal
    public string Value
    {
      get { return fValue; }
      set
      {
        if (SetProperty(ref fValue, value))
        {
          // SetProperty already raises the change, so the name is raised twice.
          OnPropertyChanged(() => Value);
        }
      }
    }

    // checkbox "True" или "False"
    public bool BoolValue
    {
      // Only the exact text "True" counts as checked; any other value reads as false.
      get { return fValue == "True"; }
      set
      {
        var val = value ? "True" : "False";

        if (SetProperty(ref fValue, val))
        {
          OnPropertyChanged(() => BoolValue);
        }
      }
    }

    // календарик выдает строку формата "yyyy-MM-dd HH:00:00" ?
    public string DateValue
    {
      get { return fValue; }
      set
      {
        if (SetProperty(ref fValue, value))
        {
          OnPropertyChanged(() => DateValue);
        }
      }
    }

    // Возможные варианты комбобокса
    public IEnumerable<NamedValue> Options
    {
      get { return fInfo.ValueMap; }
    }

    // Выбранный вариант комбобокса
    public NamedValue SelectedOption
    {
      get { return fSelectedOption; }
      set
      {
        if (SetProperty(ref fSelectedOption, value))
        {
          // не Option свойство, когда Option не выбирается, value = null
          Value = value?.Value ?? "";

          OnPropertyChanged(() => SelectedOption);
        }
      }
    }

    //
    public string FixedVersion
    {
      get { return fFixedVersion; }
    }
    //
    public string SymbolicVersion
    {
      get { return fSymbolicVersion; }
      set
      {
        if (SetProperty(ref fSymbolicVersion, value))
        {
          if (value.HasValue())
          {
            // Written straight to the field, so no change is raised for Value.
            fValue = fFixedVersion + "," + fSymbolicVersion;
          }
          else
          {
            fValue = fFixedVersion;
          }
          OnPropertyChanged(() => SymbolicVersion);
        }
      }
    }

    //
    public bool IsReadOnly
    {
      // Freeze makes the row read-only whatever the property says.
      get { return fInfo.IsReadOnly || fFrozen; }
    }

    //
    public bool IsRequired
    {
      get { return fInfo.IsRequired || fInfo.IsNotNull; }
    }

    //
    public bool IsArray
    {
      get { return fInfo.IsArray; }
    }

    // у свойства есть варианты для комбобокса
    public bool HasOptions
    {
      get { return !fInfo.ValueMap.IsEmpty(); }
    }

    // data type == boolean => нужен лейбл без :, не нужен комбоб.
    public bool IsBool
    {
      get { return fInfo.DataType == "BOOLEAN"; }
    }

    // data type == date => нужен календарик без комбоб
    public bool IsDate
    {
      get { return fInfo.DataType == "DATE"; }
    }

    //
    public NamedValue Group { get; set; }

    //
    public PropertyItem Clone { get { return new PropertyItem(fInfo, fValue); } }

    //
    public string ResultValue
    {
      get
      {
        // Empty object names, required fields and non-string not-null fields fall back to the
        // starting text.
        if (!fValue.HasValue())
        {
          // если не заполнено наименование, то установлено значение к наименованию выбранного файла.
          if (Name == "object_name")
          {
            return fArchive;
          }

          // условие для тех объектов, например CMS, для Register/РГН и т.д., у которых свойство 
          // явным образом помечено как обязательное для ввода, то присваивается значение из
          // объекта архива
          if (fInfo.IsRequired)
          {
            return fArchive;
          }

          // условие для тех объектов, например CMS, для Register/РГН и т.д., у которых свойство 
          // явным образом не помечено как обязательное для ввода, но данное свойство не имеет 
          // тип STRING
          if (fInfo.IsNotNull && fInfo.DataType != "STRING")
          {
            return fArchive;
          }
        }

        // если свойство многозначное
        if (fInfo.IsArray)
        {
          // символ-разделитель в подстроке = символ запятой и пробелу
          const string Separator = ", ";

          // вначале удаляем пробелы, потом разделяем строку по запятой, потом формируем строку
          // сформированной разделенной последовательностью результатов вычислений
          // дополненной символом-разделителем между получаемыми объектами из последовательности
          return string.Join(Separator, fValue.Tokenize());
        }
        return fValue;
      }
    }

    //
    public void Freeze()
    {
      fFrozen = true;
    }

    //
    private IDfProperty fInfo;
    private string fValue;
    private string fArchive;
    private bool fFrozen;
    private NamedValue fSelectedOption;
    private string fFixedVersion;
    private string fSymbolicVersion; 
  }
}
