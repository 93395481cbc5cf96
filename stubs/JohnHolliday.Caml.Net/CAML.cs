// Stand-in for JohnHolliday.Caml.Net (CAML.NET, not served here): the builders the SharePoint query code calls.
// Each returns a CAML fragment as an XML string; fragments passed in are taken as CAML and nested as they are,
// field names and values are escaped.
using System;
using System.Globalization;
using System.Linq;
using System.Security;

namespace JohnHolliday.Caml.Net
{
    public static class CAML
    {
        public enum Scope { Default, RecursiveAll }

        public enum SortType { Ascending, Descending }

        public static string FieldRef(string name) => $"<FieldRef Name=\"{SecurityElement.Escape(name)}\" />";

        public static string FieldRef(string name, SortType sortType) =>
            $"<FieldRef Name=\"{SecurityElement.Escape(name)}\" Ascending=\"{(sortType == SortType.Ascending ? "TRUE" : "FALSE")}\" />";

        public static string Value(string value) => Value("Text", value);

        public static string Value(int value) => Value("Integer", value.ToString(CultureInfo.InvariantCulture));

        /// <summary>
        /// ISO 8601 in UTC form, as SharePoint compares dates ("2024-05-01T00:00:00Z").
        /// </summary>
        public static string Value(DateTime value) => Value("DateTime", value.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));

        public static string Value(string valueType, string value) =>
            $"<Value Type=\"{SecurityElement.Escape(valueType)}\">{SecurityElement.Escape(value)}</Value>";

        public static string Eq(string fieldRef, string value) => Tag("Eq", fieldRef + value);
        public static string Neq(string fieldRef, string value) => Tag("Neq", fieldRef + value);
        public static string Gt(string fieldRef, string value) => Tag("Gt", fieldRef + value);
        public static string Geq(string fieldRef, string value) => Tag("Geq", fieldRef + value);
        public static string Lt(string fieldRef, string value) => Tag("Lt", fieldRef + value);
        public static string Leq(string fieldRef, string value) => Tag("Leq", fieldRef + value);
        public static string Contains(string fieldRef, string value) => Tag("Contains", fieldRef + value);
        public static string BeginsWith(string fieldRef, string value) => Tag("BeginsWith", fieldRef + value);
        public static string IsNull(string fieldRef) => Tag("IsNull", fieldRef);
        public static string IsNotNull(string fieldRef) => Tag("IsNotNull", fieldRef);

        public static string And(string left, string right) => Tag("And", left + right);
        public static string Or(string left, string right) => Tag("Or", left + right);

        public static string Where(string condition) => Tag("Where", condition);
        public static string Query(string content) => Tag("Query", content);
        public static string OrderBy(params object[] fieldRefs) => Tag("OrderBy", string.Concat(fieldRefs));
        public static string ViewFields(params object[] fieldRefs) => Tag("ViewFields", string.Concat(fieldRefs));
        public static string ViewFieldsByFieldNames(params string[] names) => ViewFields(names.Select(FieldRef).ToArray());
        public static string RowLimit(int count) => Tag("RowLimit", count.ToString(CultureInfo.InvariantCulture));

        /// <summary>
        /// The default scope writes no Scope attribute.
        /// </summary>
        public static string View(string content, Scope scope) =>
            scope == Scope.Default ? Tag("View", content) : $"<View Scope=\"{scope}\">{content}</View>";

        private static string Tag(string name, string content) => $"<{name}>{content}</{name}>";
    }
}
