/*
 * Converts between Garredex enum values and the strings the schema holds. Writing uses the member
 * name. Reading parses a name, or a numeric string, and falls back to a default value when it
 * cannot parse.
 */
using DfCondition = Renrilio.Garredex.FS.DataModel.Core.Query.Condition;
using DfDataType = Renrilio.Garredex.FS.DataModel.Core.Schema.DataType;

namespace DalveRo.DS.Query.Schema
{
  /// <summary>
  /// Maps between Garredex enums and the names stored in the schema.
  /// </summary>
  internal static class Helper
  {
    public static string Convert(DfDataType value)
    {
      return value.ToString();
    }

    public static DfDataType ToDataType(string value)
    {
      DfDataType dt;
      // An unparsable value gives default(DfDataType), the member whose value is zero.
      return System.Enum.TryParse<DfDataType>(value, out dt) ? dt : default(DfDataType);
    }

    public static string Convert(DfCondition value)
    {
      return value.ToString();
    }

    public static DfCondition ToCondition(string value)
    {
      DfCondition dt;
      // An unparsable condition becomes NOT_EQUAL.
      return System.Enum.TryParse(value, out dt) ? dt : DfCondition.NOT_EQUAL;
    }

    static T2 _Convert<T1, T2>(T1 value, T2 dfltValue)
      where T1 : struct
      where T2 : struct
    {
      T2 result;
      // Maps an enum member to the member of T2 with the same name; an undefined T1 value has no
      // name, so TryParse fails and dfltValue is returned.
      return System.Enum.TryParse(System.Enum.GetName(typeof(T1), value), out result) ? result : dfltValue;
    }
  }
}
