/*
 * Display labels for file kinds, exposed as read-only static strings.
 */
namespace DalveRo.Kit.Extensions;

public static class FileType
{
    public static readonly string Doc = "Document";
    public static readonly string Image = "Image";
    public static readonly string Xml = "XML Document";
    public static readonly string Markdown = "Markdown";
}
