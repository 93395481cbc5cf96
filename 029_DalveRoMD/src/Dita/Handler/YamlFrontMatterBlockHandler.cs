/*
 * Parses a YAML front matter block into a YamlFrontMatter and stores it in the render context as
 * CurrentFrontMatter. The heading handler later reads its id there and writes it as the prolog of
 * a level-1 topic. Only a top-level mapping contributes: a list value keeps every item as a
 * string, and any other value is stored as its string form.
 */
using System;
using System.IO;
using System.Linq;
using Markdig.Extensions.Yaml;
using Markdig.Syntax;
using SharpYaml.Serialization;
using DalveRo.MD.Dita.Model;

namespace DalveRo.MD.Dita.Handler
{
    internal sealed class YamlFrontMatterBlockHandler : IHandler
    {
        public Type ObjectType => Types.YamlFrontMatterBlock;

        public void Write(IRenderer renderer, RenderOptions options, IRenderContext context, IWriter writer, IMarkdownObject obj)
        {
            var yamlBlock = obj as YamlFrontMatterBlock;
            if (yamlBlock == null)
            {
                return;
            }

            context.CurrentFrontMatter = _CreateFrontMatter(yamlBlock);
        }

        private static YamlFrontMatter _CreateFrontMatter(YamlFrontMatterBlock yamlBlock)
        {
            var frontmatter = new YamlFrontMatter();
            var root = _Load(yamlBlock);
            _Setup(frontmatter, root);
            // An empty result is stored as null, so the context holds no front matter when the
            // block set neither an id nor any other key.
            return frontmatter.IsEmpty ? null : frontmatter;
        }

        private static YamlNode _Load(YamlFrontMatterBlock yamlBlock)
        {
            var yaml = new YamlStream();
            yaml.Load(new StringReader(yamlBlock.Lines.ToString()));
            // Only the first YAML document is read; with none, the root is null and nothing is
            // added.
            return yaml.Documents.FirstOrDefault()?.RootNode;
        }

        private static void _Setup(YamlFrontMatter frontmatter, YamlNode root)
        {
            var mapping = root as YamlMappingNode;
            if (mapping != null)
            {
                foreach (var child in mapping.Children)
                {
                    var key = child.Key.ToString();
                    var val = child.Value;
                    // Keys are taken in mapping order, and a key repeated here would make
                    // YamlFrontMatter.Add throw.
                    var seq = val as YamlSequenceNode;
                    if (seq != null)
                    {
                        var items = seq.Children.Select(item => item.ToString());
                        frontmatter.Add(key, items.ToArray());
                    }
                    else
                    {
                        frontmatter.Add(key, val.ToString());
                    }
                }
            }

        }

    }
}
