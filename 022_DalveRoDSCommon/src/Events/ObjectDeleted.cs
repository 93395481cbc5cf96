/*
 * Empty marker event that declares no members and carries no data.
 */
using System.Collections.Concurrent;

using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events
{
	#region ObjectDeleted
	public sealed class ObjectDeleted
	{
	}
	#endregion
}
