/*
 * Plain mutable request object implementing IRefreshNodeRequest; every property is a public
 * auto-property with no validation, so callers fill it in before sending.
 */
using DalveRo.SP.Common.Message;
using DalveRo.Library.Work;
using DalveRo.Library.X;

namespace DalveRo.SP.Message
{
    internal sealed class RefreshNodeRequest : IRefreshNodeRequest
    {
        public TaskSeverity TaskSeverity { get; set; }

        public IWorkPackage WorkPackage { get; set; }

        public IXId Id { get; set; }

        public string ProfileName { get; set; }

        public object Source { get; set; }
    }
}
