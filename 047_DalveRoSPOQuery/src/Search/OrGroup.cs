using System.Linq.Expressions;
using DalveRo.SPO.Domain.Search;
using CAML = JohnHolliday.Caml.Net.CAML;

namespace DalveRo.SPO.Query.Search {
	/// <summary>
	/// 二元或
	/// </summary>
	internal sealed class OrGroup : BinaryGroup {
		/// <summary>
		/// 初始化 <see cref="OrGroup"/> 实例
		/// </summary>
		/// <param name="group">条件组</param>
		/// <param name="group2">条件组</param>
		public OrGroup(BinaryGroup group, BinaryGroup group2) : base(group, group2) {
		}
		/// <summary>
		/// CAML语句
		/// </summary>
		public override string Caml {
			get {
				switch (fMode) {
					// Mode 1 returns the first group's CAML as is, with no Or element around it.
					case 1: return fGroup.Caml;
					case 2: return CAML.Or(fGroup.Caml, fGroup2.Caml);
				}
				// Other modes give an empty string, unlike AndGroup.
				return string.Empty;
			}
		}
	}
}
