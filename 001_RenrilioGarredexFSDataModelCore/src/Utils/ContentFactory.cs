/*
 * Converts content between in-memory bytes, local files and URLs through one shared instance.
 * ToFileContent and ToContentFile fall back on ToBinaryContent whenever the content has no local
 * file, so URL content is downloaded and file content read in full before anything is written out.
 * LocalPath decides which content counts as already on disk and can be used in place.
 */
using System;
using System.IO;
using System.Net;
using Renrilio.Garredex.FS.DataModel.Core.Content;

namespace Renrilio.Garredex.FS.DataModel.Core.Utils
{
    /// <summary>
    /// Turns one kind of content into another: bytes into a file, a file or a URL into bytes. A file
    /// made from bytes or a download goes to the temp folder and is marked as an internal temp file.
    /// </summary>
    public class ContentFactory
    {
        private static readonly ContentFactory instance = new ContentFactory();

        public static ContentFactory Instance
        {
            get { return instance; }
        }

        private ContentFactory()
        {
        }

        public FileContent ToFileContent(Content.Content content)
        {
            if (content is FileContent fileContent)
            {
                return fileContent;
            }
            // A UCF content with a local file is wrapped in place without copying; only its format
            // carries over, not its page, rendition or intent settings.
            if (content is UcfContent ucf && ucf.LocalFilePath != null)
            {
                return new FileContent(ucf.LocalFilePath, content.Format);
            }
            // Any other content is written to the temp folder under a random name with no
            // extension; URL content is downloaded first through ToBinaryContent.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            File.WriteAllBytes(path, ToBinaryContent(content).Value);
            return new FileContent(path, content.Format, content.PageNumber, content.PageModifier,
                content.RenditionType, content.IntentModifier, true);
        }

        /// <summary>
        /// Writes the content to destDir/filename, replacing a file of that name, and returns it.
        /// With deleteLocalHint a local source file is removed once copied.
        /// </summary>
        public FileInfo ToContentFile(Content.Content content, string destDir, string filename, bool deleteLocalHint)
        {
            Directory.CreateDirectory(destDir);
            string target = Path.Combine(destDir, filename);
            string source = LocalPath(content);
            if (source != null)
            {
                // Skips the copy when source and target resolve to the same full path, since
                // copying and then deleting would remove the only file.
                if (!string.Equals(Path.GetFullPath(source), Path.GetFullPath(target), StringComparison.Ordinal))
                {
                    File.Copy(source, target, true);
                    if (deleteLocalHint)
                    {
                        File.Delete(source);
                    }
                }
            }
            else
            {
                // Content without a local file, such as binary or URL content, is turned into
                // bytes first and written whole.
                File.WriteAllBytes(target, ToBinaryContent(content).Value);
            }
            return new FileInfo(target);
        }

        public BinaryContent ToBinaryContent(Content.Content content)
        {
            if (content is BinaryContent binary)
            {
                return binary;
            }
            byte[] bytes;
            if (content is DataHandlerContent handler)
            {
                bytes = handler.Value;
            }
            else if (content is UrlContent url)
            {
                // The URL is fetched synchronously, and a failed download throws out of this
                // method.
                using (var client = new WebClient())
                {
                    bytes = client.DownloadData(url.Url);
                }
            }
            else
            {
                // Only file and UCF content can yield a path here; any other content kind, or UCF
                // content without a local file, throws.
                string path = LocalPath(content);
                if (path == null)
                {
                    throw new InvalidOperationException("E_CONTENT_HAS_NO_DATA " + content);
                }
                bytes = File.ReadAllBytes(path);
            }
            return new BinaryContent(bytes, content.Format, content.PageNumber, content.PageModifier,
                content.RenditionType, content.IntentModifier);
        }

        /// <summary>
        /// Null for every content kind except a FileContent or a UcfContent that has a local file
        /// path.
        /// </summary>
        private static string LocalPath(Content.Content content)
        {
            if (content is FileContent fileContent)
            {
                return fileContent.LocalPath;
            }
            return (content as UcfContent)?.LocalFilePath;
        }
    }
}
