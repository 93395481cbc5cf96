/*
 * Stores a ClipboardPackage and reads or tests it per CmsSite; Find may return null.
 */
using JetBrains.Annotations;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Clipboard;

namespace DalveRo.SPO.Query.Clipboard
{
interface IClipboard
{
	void Set([NotNull] ClipboardPackage pkg);

	[CanBeNull]
	ClipboardPackage Find([NotNull] CmsSite site);

	bool IsEmpty([NotNull] CmsSite site);
}
}
