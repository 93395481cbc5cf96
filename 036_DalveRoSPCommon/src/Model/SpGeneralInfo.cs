/*
 * Loads import schemas and custom commands from the site's general manifest, on construction and
 * again through _ConfigDataCore. Each load first resets both lists to empty, so a missing manifest
 * or a null document leaves no schemas and no commands rather than stale ones. The manifest path
 * is read from the data config on every use, so a changed site path is picked up on the next load.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Command;
using DalveRo.SP.Common.Service;
using System.Xml.Linq;

namespace DalveRo.SP.Common.Model {
    internal sealed class SpGeneralInfo : DataManagerBase, ISpGeneralInfo {
        public SpGeneralInfo(IXLogger logger, IPubSub pubsub, ISpDataConfig spDataConfig) : base(logger, pubsub, spDataConfig) {
            _Load();
        }
        public IEnumerable<ISpImportSchema> ImportSchemas { get; private set; }
        public IEnumerable<CommandInfo> CustomCommands { get; private set; }

        protected override void _ConfigDataCore() {
            _Load();
        }

        private const string ImportSchemaPath = @"//General/ImportSchemas/Schema";
        private const string CustomCommandPath = @"//General/CustomCommands/Command";

        private bool _ManifestExists { get { return File.Exists(_GeneralManifest); } }
        private string _GeneralManifest { get { return _SpDataConfig.GeneralManifest; } }

        private void _Reset() { 
            _InitializeDefaults();
        }

        private void _Load() {
            _Reset();
            if (_ManifestExists) {
                _LoadManifest(_GeneralManifest.LoadXml(_Logger));
            }
        }

        private void _InitializeDefaults() {
            ImportSchemas = new ISpImportSchema[0];
            CustomCommands = new CommandInfo[0];
        }

        private void _LoadManifest(XNode doc) {
            if (doc == null) { return; }
            _LoadImportSchemas(doc);
            _LoadCustomCommands(doc);
        }

        private void _LoadImportSchemas(XNode doc) {
            var elems = ImportSchemaPath.FindElementsIn(doc); 
            // When a manifest is loaded, a default schema with an empty name and ".xml" is
            // prepended, and its empty name sorts it first. Without a manifest, the list stays
            // empty.
            ImportSchemas = (new[] { new SpImportSchema() }).Concat(elems.Select(elem => new SpImportSchema(elem))).OrderBy(schema => schema.Name).ToArray();
        }

        private void _LoadCustomCommands(XNode doc) {
            var elems = CustomCommandPath.FindElementsIn(doc);
            CustomCommands = elems.Select(e => new {elem = e, cmdInfo = _CreateCommandInfo(e)}).Where(e => e.cmdInfo != null).Select(e => e.cmdInfo).ToArray();
        }

        private CommandInfo _CreateCommandInfo(XElement elem) {
            var idElem = elem.Element("Id");
            // A missing Id element gives 0. Otherwise the element text goes through ToInt with 0
            // as its fallback argument.
            var id = idElem == null ? 0 : DalveRo.Library.Extension.StringExtensions.ToInt(idElem.ElemString(), 0);
            
            var nameElem = elem.Element("Name");
            var name = nameElem == null ? id.ToString() : nameElem.ElemString();
            if (string.IsNullOrEmpty(name)) { name = id.ToString(); }

            var groupElem = elem.Element("Group");
            var group = groupElem == null ? CommandInfo.MinGroup : groupElem.ElemString().ToInt(0);
            // A group below CommandInfo.MinGroup is raised to MinGroup, and a missing Group
            // element gives MinGroup directly.
            if (group < CommandInfo.MinGroup) { group = CommandInfo.MinGroup; }

            // Ids that CommandInfo.IsCustom rejects yield null, and _LoadCustomCommands drops
            // those entries.
            return !CommandInfo.IsCustom(id) ? null : new CommandInfo(id, ImageKey.Default, NlsKey.None, group, name);
        }
    }
}
