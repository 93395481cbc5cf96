/*
 * Carries one message text, which can be set.
 */
namespace DalveRo.DS.Common.Events {
    public sealed class RepositoryUnauthorized {
        public string Message { get; set; }
    }
}
