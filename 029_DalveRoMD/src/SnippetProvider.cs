using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DalveRo.Kit.Extensions;

namespace DalveRo.MD
{
    /// <summary>
    /// The global helper methods to load all snippet items.
    /// </summary>
    public class SnippetProvider
    {
        /// <summary>
        /// The snippet list is static and shared by every caller; Get returns null until a snippet
        /// with that name has been added.
        /// </summary>
        private static ICollection<Snippet> sSnippets = new List<Snippet>();
        private static string sBlockDir;
        private static string sInlineDir;

        /// <summary>
        /// Sets up the list environment.
        /// </summary>
        /// <param name="srcDir">The source resource directory.</param>
        /// <param name="userDir">The user directory.</param>
        public static void Setup(string srcDir, string userDir)
        {
            // Resource snippets are copied into the user directory, so the Block and Inline
            // folders are read from the user's copies.
            FileExtensions.CopyFolderToIf(srcDir, userDir);
            sBlockDir = Path.Combine(userDir, "Block");
            sInlineDir = Path.Combine(userDir, "Inline");
        }

        /// <summary>
        /// Gets the snippet by list type.
        /// </summary>
        /// <param name="type">The list type.</param>
        /// <returns>A <see cref="Snippet"/> instance.</returns>
        public static Snippet Get(ListType type)
        {
            switch (type)
            {
                case ListType.Bulleted: return Get(Snippet.BulletedList);
                case ListType.Numbered: return Get(Snippet.NumberedList);
                case ListType.Task: return Get(Snippet.TaskList);
                // List types without a matching snippet return null, so callers must check the
                // result.
                default: return null;
            }
        }

        /// <summary>
        /// Gets the snippet by name.
        /// </summary>
        /// <param name="name">The snippet name.</param>
        /// <returns>A <see cref="Snippet"/> instance.</returns>
        public static Snippet Get(string name)
        {
            // If two snippets share a name, the first one added wins.
            return sSnippets.FirstOrDefault(snippet => snippet.Name == name);
        }

        private static void _LoadBlocks(string name)
        {
        }

        private static void _LoadInlines(string name)
        {
        }

        private static void _Load(string filepath, string name, bool isBlock)
        {
            string markdown = File.ReadAllText(filepath, Encoding.UTF8);
            // Files that are empty or hold only whitespace are skipped and never become snippets.
            if (string.IsNullOrEmpty(markdown.Trim()))
                return;

            var snippet = new Snippet
            {
                Name = name,
                IsBlock = isBlock,
                Markdown = markdown,
            };

            sSnippets.Add(snippet);
        }
    }
}
