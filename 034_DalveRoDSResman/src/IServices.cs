/*
 * Groups four read-only service properties: PubSub, Logger, Images and Nls.
 */
using DalveRo.DS.Common;
using DalveRo.Kit.Events;
using DalveRo.Log;

namespace DalveRo.DS.Resman {
	internal interface IServices {
		IPubSub PubSub { get; }
		IXLogger Logger { get; }
		IImages Images { get; }
		INls Nls { get; } }
}
