/*
 * Logger contract: a settable file path, a write-only debug switch, and Debug, Info, Warn and
 * Error calls, with Error also accepting an exception.
 */
using System;

namespace DalveRo.Library.Log
{
	public interface IXLogger
	{
		string FilePath { get; set; }
		
		bool DebugEnabled { set; }
		
		void Debug(string message);

		void Warn(string message);

		void Error(string message);

		void Info(string message);

		void Error(Exception ex);
	}
}
