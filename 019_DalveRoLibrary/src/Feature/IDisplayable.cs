/*
 * Exposes separate HideRequested and ShowRequested events for listeners to subscribe to.
 */
using System;

namespace DalveRo.Library.Feature
{
	public interface IDisplayable
	{
		event EventHandler HideRequested;

		event EventHandler ShowRequested;
	}
}
