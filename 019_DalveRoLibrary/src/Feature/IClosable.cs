/*
 * Exposes a CloseRequested event; when it is raised is up to implementers.
 */
using System;

namespace DalveRo.Library.Feature
{
	public interface IClosable
	{
		event EventHandler CloseRequested;
	}
}
