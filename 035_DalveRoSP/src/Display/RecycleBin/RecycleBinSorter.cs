/*
 * Sorts recycle-bin items by an ordered list of sort keys. Each key compares the two items, and
 * the first key that gives a nonzero result decides. If every key ties, or the list is empty, the
 * items count as equal.
 */
namespace DalveRo.SP.Display.RecycleBin {
	using Library.Extension;
	using Library.Model;
	using Library.Profile;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	internal sealed class RecycleBinSorter : IComparer
	{
		private readonly IEnumerable<IOrderInfo> fSortInfo;

		public RecycleBinSorter(IEnumerable<IOrderInfo> sortInfo)
		{
			fSortInfo = sortInfo;
		}

		public int Compare(object x, object y)
		{
			var nodeX = x as IRecycledItemViewModel;
			var nodeY = y as IRecycledItemViewModel;
			if (nodeX == null || nodeY == null)
			{
				throw new NotSupportedException();
			}
			// Select is lazy, so keys after the first deciding one are never evaluated;
			// FirstOrDefault yields 0 when no key decides.
			return fSortInfo.Select(orderInfo => _Compare(nodeX, nodeY, orderInfo)).FirstOrDefault(result => result != 0);
		}

		private static int _Compare(IRecycledItemViewModel itemX, IRecycledItemViewModel itemY, IOrderInfo orderInfo)
		{
			var result = 0;
			// For an item-type key, containers go before non-containers in ascending order. The
			// values decide only when both items, or neither, are containers.
			if (orderInfo.Type == FieldType.ItemType)
			{
				if (itemX.IsContainer && !itemY.IsContainer)
				{
					result = -1;
				}
				else if (!itemX.IsContainer && itemY.IsContainer)
				{
					result = 1;
				}
			}
			if (result == 0)
			{
				// A null value is compared as an empty string.
				var valueX = itemX.GetValue<object>(orderInfo.Name) ?? string.Empty;
				var valueY = itemY.GetValue<object>(orderInfo.Name) ?? string.Empty;
				result = _CompareByValue(valueX.ToString(), valueY.ToString(), orderInfo.Type);
			}
			if (!orderInfo.IsAscending)
			{
				return result * -1;
			}
			return result;
		}

		private static int _CompareByValue(string valueX, string valueY, FieldType type)
		{
			switch (type)
			{
				case FieldType.Integer:
					return valueX.CompareAsInt(valueY);
				case FieldType.Number:
					return valueX.CompareAsNumber(valueY);
				case FieldType.DateTime:
					return valueX.CompareAsDateTime(valueY);
				default:
					return valueX.CompareAsText(valueY);
			}
		}
	}
}
