using System.Linq.Expressions;
using DalveRo.SPO.Domain.Search;
using CAML = JohnHolliday.Caml.Net.CAML;

namespace DalveRo.SPO.Query.Search {
	/// <summary>
	/// 二元且
	/// </summary>
	internal sealed class AndGroup : BinaryGroup {
		/// <summary>
		/// 初始化 <see cref="AndGroup"/> 实例
		/// </summary>
		/// <param name="condi">条件</param>
		public AndGroup(ICondition condi) : base(condi) {
		}
		/// <summary>
		/// 初始化 <see cref="AndGroup"/> 实例
		/// </summary>
		/// <param name="group">条件组</param>
		/// <param name="group2">条件组</param>
		public AndGroup(BinaryGroup group, BinaryGroup group2) : base(group, group2) {
		}
		/// <summary>
		/// CAML语句
		/// </summary>
		public override string Caml {
			get {
				switch (fMode) {
					// Mode 1 returns the first group's CAML as is, with no And element around it.
					case 1:	return fGroup.Caml;
					case 2:	return CAML.And(fGroup.Caml, fGroup2.Caml);
				}
				// Modes other than 1 and 2 fall back to the base class text.
				return base.Caml;
			}
		}
	}
}
