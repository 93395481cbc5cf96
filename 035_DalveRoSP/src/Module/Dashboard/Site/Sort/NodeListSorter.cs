/*
 * Orders node view models by a list of sort fields, trying each field in turn until one of them
 * tells the two nodes apart. For each field, both nodes' values are read by name, and a missing
 * value is treated as empty text. The values are then compared according to the field's type, and
 * the sign is flipped for descending order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.Wpf.Library.ViewModel;


namespace DalveRo.SP.Module.Dashboard.Site.Sort
{
    internal sealed class NodeListSorter : IComparer
    {
        #region fields.

        private readonly IEnumerable<IOrderInfo> fSortInfo;

        #endregion


        public NodeListSorter(IEnumerable<IOrderInfo> sortInfo)
        {
            fSortInfo = sortInfo;
        }


        public int Compare(object x, object y)
        {
            var nodeX = x as IXNodeViewModel;
            var nodeY = y as IXNodeViewModel;
            // Anything that is not a node view model, including null, throws
            // NotSupportedException.
            if (nodeX == null || nodeY == null)
                throw new System.NotSupportedException();

            // FirstOrDefault yields 0 when every field ties or the field list is empty, so such
            // nodes count as equal. For example, with fields name then date, two nodes with the
            // same name are ordered by their dates.
            return fSortInfo.
                Select(orderInfo => _Compare(nodeX, nodeY, orderInfo)).
                FirstOrDefault(result => result != 0);
        }


        private static int _Compare(IXNodeViewModel nodeX, IXNodeViewModel nodeY, IOrderInfo orderInfo)
        {
            var valueX = nodeX.GetValue(orderInfo.Name) ?? string.Empty;
            var valueY = nodeY.GetValue(orderInfo.Name) ?? string.Empty;

            var result = _Compare(valueX, valueY, orderInfo.Type);

            // A descending field negates the typed result. For example, 1 becomes -1, so the
            // larger value sorts first.
            return orderInfo.IsAscending ? result : result * -1;
        }


        private static int _Compare(string valueX, string valueY, FieldType type)
        {
            switch (type)
            {
                case FieldType.Int:
                    return valueX.CompareAsInt(valueY);

                case FieldType.Number:
                    return valueX.CompareAsNumber(valueY);

                case FieldType.DateTime:
                    return valueX.CompareAsDateTime(valueY);

                // Int, Number and DateTime fields use their typed comparisons; every other field
                // type falls back to text comparison.
                default:
                    return valueX.CompareAsText(valueY);
            }
        }
    }
}
