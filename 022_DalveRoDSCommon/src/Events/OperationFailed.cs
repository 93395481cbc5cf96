using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using DalveRo.Kit.Extensions;
using DalveRo.Log;

namespace DalveRo.DS.Common.Events
{
	#region OperationFailed
	/// <summary>
	/// Errors collected for one operation; it counts as failed only when at least one error was
	/// added.
	/// </summary>
	public sealed class OperationFailed
	{
		#region Fields
		private ConcurrentBag<Exception> fErrors = new ConcurrentBag<Exception>();
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the trigger.
		/// </summary>
		/// <value>
		/// The trigger.
		/// </value>
		public string Trigger
		{
			get;
			set;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is active.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is active; otherwise, <c>false</c>.
		/// </value>
		public bool IsActive
		{
			get
			{
				return !fErrors.IsEmpty;
			}
		}

		/// <summary>
		/// Gets the errors.
		/// </summary>
		/// <value>
		/// The errors.
		/// </value>
		public IEnumerable<string> Errors
		{
			get
			{
				// Messages come out in bag order, not the order they were added.
				return fErrors.Select(ex => ex.Message);
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Adds the specified err msgs.
		/// </summary>
		/// <param name="errMsgs">The err msgs.</param>
		public void Add(IEnumerable<string> errMsgs)
		{
			errMsgs.ForEach(msg => Add(msg));
		}

		/// <summary>
		/// Adds the specified err MSG.
		/// </summary>
		/// <param name="errMsg">The err MSG.</param>
		public void Add(string errMsg)
		{
			// Plain messages are wrapped as exceptions so all errors are stored alike.
			Add(new Exception(errMsg));
		}

		/// <summary>
		/// Adds the specified ex.
		/// </summary>
		/// <param name="ex">The ex.</param>
		public void Add(Exception ex)
		{
			fErrors.Add(ex);
		}

		/// <summary>
		/// Logs the specified logger.
		/// </summary>
		/// <param name="logger">The logger.</param>
		public void Log(IXLogger logger)
		{
			// Logs the inner exception when there is one, since it carries the underlying cause.
			fErrors.ForEach(ex => logger.Error(ex.InnerException ?? ex));
		}
		#endregion
	}
	#endregion
}
