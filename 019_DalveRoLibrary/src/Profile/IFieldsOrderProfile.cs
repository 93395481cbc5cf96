/*
 * Holds field names and sort rules, where each rule is added by field name as either ascending or
 * descending.
 */
using System.Collections.Generic;
using DalveRo.Library.Model;

namespace DalveRo.Library.Profile
{
    public interface IFieldsOrderProfile
    {
        IEnumerable<string> FieldNames { get; }

        IEnumerable<IOrderInfo> OrderInfoCollection { get; }
        void AddAscRule(string name);
        void AddDescRule(string name);
    }
}
