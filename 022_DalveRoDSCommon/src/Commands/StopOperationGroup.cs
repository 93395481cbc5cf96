/*
 * Carries no data; only its type distinguishes it from other commands.
 */
namespace DalveRo.DS.Common.Commands {
    public sealed class StopOperationGroup {
    }
}
