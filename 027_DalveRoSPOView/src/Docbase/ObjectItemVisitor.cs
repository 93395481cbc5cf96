/*
 * Runs the action on items that have both a parent and an Id; the root yields true, Id-less items
 * false, all others null.
 */
using System;

namespace DalveRo.SPO.View.Docbase
{
	internal sealed class ObjectItemVisitor : IObjectItemVisitor
	{
		public ObjectItemVisitor(Action<IObjectItem> action)
		{
			fAction = action;
		}

		public bool? Visit(IObjectItem item)
		{
			if (item.Parent == null)
			{
				return true;
			}

			if (item.Id == null)
			{
				return false;
			}

			fAction(item);
			return null;
		}

		private readonly Action<IObjectItem> fAction;
	}
}
