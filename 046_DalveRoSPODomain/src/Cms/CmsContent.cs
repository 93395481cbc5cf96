namespace DalveRo.SPO.Domain.Cms
{
    using System;
    using System.IO;

    /// <summary>
    /// CMS Content
    /// </summary>
    public sealed class CmsContent
    {
        private Byte[] fContent;

        /// <summary>
        /// The bytes are held only until Save writes them out.
        /// </summary>
        public CmsContent(ICmsData data, Byte[] content)
        {
            Data = data;
            fContent = content;
        }
        /// <summary>
        /// The metadata of the CMS Content
        /// </summary>
        public ICmsData Data { get; }
        /// <summary>
        /// The file path of the CMS Content
        /// 
        /// This is <c>null</c> if <see cref="Save(string)"/> was never called.
        /// </summary>
        public String FilePath { get; private set; }

        /// <summary>
        /// Save the CMS Content as a file
        /// </summary>
        public void Save(String filepath)
        {
            // FilePath is set before the write, so it already holds the target path if the write
            // throws.
            FilePath = filepath;
            File.WriteAllBytes(filepath, fContent);
            // Releases the bytes after writing, so only the first Save has content to write.
            fContent = null;
        }
    }
}
