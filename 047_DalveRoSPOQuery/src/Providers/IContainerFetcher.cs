/*
 * Fetches a document library or folder remotely, each guided by a ContainerFetchInfo.
 */
using JetBrains.Annotations;
using DalveRo.SPO.Domain.Fetch;

namespace DalveRo.SPO.Query.Providers
{
interface IContainerFetcher
{
	void FetchDocLibRemotely([NotNull] FetchDocumentLibrary e, [NotNull] ContainerFetchInfo info);

	void FetchFolderRemotely([NotNull] FetchFolder e, [NotNull] ContainerFetchInfo info);
}
}
