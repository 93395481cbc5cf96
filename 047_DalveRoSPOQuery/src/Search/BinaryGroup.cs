/*
 * Node of a binary tree of search conditions: a leaf holds one condition (mode 0), and an inner
 * node holds one child (mode 1) or two children (mode 2).
 */
using DalveRo.SPO.Domain.Search;

namespace DalveRo.SPO.Query.Search
{
	internal class BinaryGroup
	{
		protected int fMode;
		protected ICondition fCondi;
		protected BinaryGroup fGroup;
		protected BinaryGroup fGroup2;

		protected BinaryGroup(ICondition condi)
		{
			fCondi = condi;
			fMode  = 0;
		}

		protected BinaryGroup
				(BinaryGroup group,
				 BinaryGroup group2)
		{
			fGroup  = group;
			fGroup2 = group2;
			fMode   = fGroup2 == null ? 1 : 2;
		}

		public virtual string Caml
		{
			// Only leaves produce CAML here; inner nodes yield an empty string.
			get { return fCondi == null ? string.Empty : CamlBuilder.BuildFilter(fCondi); }
		}
	}
}
