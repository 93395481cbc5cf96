/*
 * Base for provider contexts that track timing and errors. The construction time is the starting
 * point for the elapsed seconds that HowLong and Log report. Exceptions taken from tasks collect
 * in a synchronized Errors list, which Log writes out after its timing line.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Renrilio.Garredex.FS.DataModel.Core;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Async;
using DalveRo.Kit.Extensions;
using DalveRo.Log;

namespace DalveRo.DS.Query.Providers
{
	internal abstract class ProviderContextBase
	{
		protected ProviderContextBase ()
		{
			this.fStartTime = DateTime.Now;
			this.Errors = new SynchronizedCollection<Exception> ();
		}
		
		/// <summary>
		/// A null container or a missing r_link_cnt property counts as 0. Otherwise the property's
		/// string value is converted with ToInt, passing 0.
		/// </summary>
		public long GetTotalSize (DataObject container)
		{
			if (container == null)
			{
				return 0;
			}
			
			var prop = container.Properties.Get ("r_link_cnt");
			return prop == null ? 0 : prop.GetValueAsString ().ToInt (0);
		}
		
		public SynchronizedCollection<Exception> Errors { get; private set; }
		public bool HasErrors
		{
			get
			{
				return this.Errors != null && this.Errors.Count > 0;
			}
		}
		
		/// <summary>
		/// Only the InnerException of a caught AggregateException is kept, which is the first of
		/// its inner exceptions.
		/// </summary>
		public void CheckTaskError (Task t)
		{
			try
			{
				t.ObserveException ();
			}
			catch (AggregateException ex)
			{
				this.Errors.Add (ex.InnerException);
			}
		}
		
		public string HowLong
		{
			get { return this.fStartTime.SecondsFromNow (); }
		}
		
		public void Log (IXLogger logger, CmsId id)
		{
			this.Log (logger, id.ToString ());
		}

		/// <summary>
		/// Errors are logged but not cleared, so each call writes all collected errors again.
		/// </summary>
		public void Log (IXLogger logger, string msg)
		{
			logger.Info (string.Format ("{0} : {1}s", msg, this.HowLong));
			if (this.Errors == null)
			{
				return;
			}
			
			foreach (var error in this.Errors)
			{
				logger.Error (error);
			}
		}
		
		private DateTime fStartTime;
	}
}
