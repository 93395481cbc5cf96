/*
 * Value entry for one filter: a string value, a mode, a test against a given string, Update and
 * Reset that both take field info and an operator, and Clone.
 */
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;

namespace DalveRo.SP.Search.Filter
{
    internal interface ISearchFilterValueViewModel
    {
        string Value { get; set; }
        /// <summary>
        /// Textbox and String are aliases of Text in SearchFilterValueMode, so comparing Mode with
        /// any of the three gives the same result, and ToString may print any of those names.
        /// </summary>
        SearchFilterValueMode Mode { get; }

        bool HasValue(string value);
        void Update(IFieldInfo fieldInfo, SelectOperator selectOperator);
        void Reset(IFieldInfo fieldInfo, SelectOperator selectOperator);
        ISearchFilterValueViewModel Clone(IObjectModeMonitor modeMonitor);
    }
}
