/*
 * Pairs a settable Exception with a read-only HasError flag that implementers compute.
 */
using System;

namespace DalveRo.Library.Feature
{
	public interface IErrorAware
	{
		Exception Exception { get; set; }

		bool HasError { get; }
	}
}
