/*
 * Monitor contract: a settable cancel flag, a write-only cancel callback, message notification and
 * closing.
 */
using System;

namespace DalveRo.Library.Feature
{
	public interface IProgressMonitor
	{
		bool IsCancelled { get; set; }

		Action CancelAction { set; }

		void Notify(string message);

		void Close();
	}
}
