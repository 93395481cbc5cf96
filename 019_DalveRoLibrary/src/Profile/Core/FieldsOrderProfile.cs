using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Model;

namespace DalveRo.Library.Profile.Core
{
    /// <summary>
    /// The sort rules of a view in the order added. A rule knows only its field's name, so its
    /// field type is Unknown.
    /// </summary>
    public sealed class FieldsOrderProfile : IFieldsOrderProfile
    {
        private readonly List<OrderInfo> fRules = new List<OrderInfo>();

        public IEnumerable<string> FieldNames
        {
            get { return fRules.Select(r => r.Name); }
        }

        public IEnumerable<IOrderInfo> OrderInfoCollection
        {
            get { return fRules; }
        }

        public void AddAscRule(string name)
        {
            fRules.Add(new OrderInfo(name, true));
        }

        public void AddDescRule(string name)
        {
            fRules.Add(new OrderInfo(name, false));
        }

        private sealed class OrderInfo : IOrderInfo
        {
            public OrderInfo(string name, bool isAscending)
            {
                Name = name;
                IsAscending = isAscending;
            }

            public string Name { get; private set; }
            public FieldType Type { get { return FieldType.Unknown; } }
            public bool IsAscending { get; private set; }
        }
    }
}
