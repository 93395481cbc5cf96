/*
 * Holds the template categories read from the template manifest file, kept sorted by name. Every
 * insert goes through _InsertCategory, which places a category before the first one with a larger
 * name. Renaming removes and reinserts the category so the order still holds. Load swaps in a new
 * collection and, when the file exists, reads the root Templates element; the base class triggers
 * it again through _ConfigDataCore. Save rebuilds the whole Templates element from Items and
 * writes it only when the manifest file already exists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Template.Core {
    internal sealed class TemplateDomain : DataManagerBase, ITemplateDomain {

        #region Construction

        private const string TemplatesPath = "/Templates";

        public TemplateDomain(IXLogger logger, Library.IPubSub pubsub, ISpDataConfig spDataConfig)
            : base(logger, pubsub, spDataConfig) {
            Load();
        }

        #endregion

        #region ITemplateDomain Members

        public ObservableCollection<ITemplateCategory> Items { get; private set; }
        public bool HasCategories { get { return Items.Count > 0; } }
        public ITemplateCategory FirstCategory { get { return Items.FirstOrDefault(); } }

        public ITemplateCategory AddCategory(string name) {
            // An existing category with exactly this name, compared case-sensitively, is returned
            // instead of creating a duplicate.
            return FindCategory(name) ?? _AddCategory(name);
        }

        public ITemplateCategory FindCategory(string name) {
            return Items.FirstOrDefault(c => c.Name == name);
        }

        public bool HasCategory(string name) {
            return FindCategory(name) != null;
        }

        public void RemoveCategories(IEnumerable<ITemplateCategory> categories) {
            if (categories != null) {
                foreach (var category in categories) {
                    // Categories not present in Items are ignored, since Remove then just returns
                    // false.
                    Items.Remove(category);
                }
            }
        }

        public bool RenameCategory(ITemplateCategory category, string newName) {
            var isRenamed = false;
            // A category not held here is neither renamed nor inserted and the result is false.
            // Otherwise it is reinserted even when the name did not change, landing back in sorted
            // position.
            if (Items.Remove(category)) {
                isRenamed = category.Rename(newName);
                _InsertCategory(category);
            }
            return isRenamed;
        }

        public void AddTemplates(ITemplateCategory category, IEnumerable<string> urls) {
            if (category != null) {
                // Each URL becomes an item named after its file name; URLs already in the category
                // are skipped by the category itself.
                category.AddTemplates(urls.Select(u => new TemplateItem(u)));
            }
        }

        public ITemplateItem FindTemplate(ITemplateItem template) {
            // Categories are searched in their sorted order and the first stored match is
            // returned, or null.
            return Items.Select(c => c.FindTemplate(template)).FirstOrDefault(t => t != null);
        }

        public bool HasTemplate(ITemplateItem template) {
            return FindTemplate(template) != null;
        }

        public void Load() {
            // Replacing the collection rather than clearing it means handlers attached to the old
            // Items see no later changes.
            _Reset();
            if (_ManifestExists) {
                _Load();
            }
        }

        public void Save() {
            if (!_ManifestExists) { return; }
            var xElem = new XElement("Templates");
            foreach (var category in Items) {
                xElem.Add(category.Save());
            }
            _SaveTemplates(xElem);
        }

        #endregion

        #region Overrides

        protected override void _ConfigDataCore() {
            Load();
        }

        #endregion

        #region Helpers

        private bool _ManifestExists {
            get { return File.Exists(_TemplateManifest); }
        }

        private string _TemplateManifest {
            get { return _SpDataConfig.TemplateManifest; }
        }

        private void _Reset() {
            Items = new ObservableCollection<ITemplateCategory>();
        }

        private ITemplateCategory _AddCategory(string name) {
            var category = new TemplateCategory(name);
            _InsertCategory(category);
            return category;
        }

        private void _Load() {
            var elem = _FindTemplatesElement();
            // A missing element or one with another name leaves the domain with no categories.
            if (elem == null || elem.Name != "Templates") {
                return;
            }
            var xCategories = elem.Elements("Category");
            var categories = from category in xCategories.Select(TemplateCategory.Load)
                             where category != null
                             select category;
            foreach (var category in categories) {
                _InsertCategory(category);
            }
        }

        private XElement _FindTemplatesElement() {
            var xDocument = _TemplateManifest.LoadXml(_Logger);
            return TemplatesPath.FindElementIn(xDocument);
        }

        private void _InsertCategory(ITemplateCategory category) {
            var insertPos = _FindInsertPos(category);
            if (insertPos >= 0) {
                Items.Insert(insertPos, category);
            } else {
                Items.Add(category);
            }
        }

        private int _FindInsertPos(ITemplateCategory category) {
            // Uses culture-sensitive string.Compare. With "Alpha" and "Gamma", inserting "Beta"
            // finds "Gamma" at index 1 and inserts there. Inserting "Zeta" finds no larger name,
            // so IndexOf(null) gives -1 and the category is appended. An equal name goes after its
            // twin.
            var firstLarger = Items.FirstOrDefault(c => string.Compare(c.Name, category.Name) > 0);
            return Items.IndexOf(firstLarger);
        }

        private void _SaveTemplates(XElement xElem) {
            var xDoc = _TemplateManifest.LoadXml(_Logger);
            // The relative path "Templates", evaluated from the document node, selects a root
            // element named Templates, which is then replaced whole.
            var existing = xDoc.XPathSelectElement("Templates");
            if (existing != null) {
                existing.ReplaceWith(xElem);
            } else {
                xDoc.Add(xElem);
            }
            xDoc.Save(_TemplateManifest);
        }

        #endregion
    }
}
