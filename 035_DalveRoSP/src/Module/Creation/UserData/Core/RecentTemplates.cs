/*
 * Keeps the recent-template list as two ordered lists, pinned and volatile, that share one pool
 * size and match entries through ITemplateItem.Match. Items yields pinned entries first, then
 * volatile ones, each wrapped in a new PinnableTemplate. Adding puts a template at the front of
 * the volatile list and evicts the oldest volatile entry when the pool is full; pinned entries are
 * never evicted. Pinning moves an entry across and sorts the pinned list by name, while unpinning
 * appends it to the end of the volatile list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Domain.Template;
using DalveRo.SP.Module.Creation.Template;

namespace DalveRo.SP.Module.Creation.UserData.Core
{
    [DataContract]
    internal sealed class RecentTemplates : IRecentTemplates
    {
        [DataMember(Name = "name")]
        private string fName;
        [DataMember(Name = "pinned_templates")]
        private readonly List<ITemplateItem> fPinnedTemplates = new List<ITemplateItem>();
        [DataMember(Name = "volatile_templates")]
        private readonly List<ITemplateItem> fVolatileTemplates = new List<ITemplateItem>();


        public string Name
        {
            get { return fName; }
            set
            {
                // Name can be set only while empty, so the first non-empty value sticks, including
                // one restored into fName by deserialization.
                if (string.IsNullOrEmpty(fName))
                {
                    fName = value;
                }
            }
        }


        public IEnumerable<object> Items
        {
            get
            {
                foreach (var template in fPinnedTemplates)
                {
                    yield return new PinnableTemplate(template, true);
                }
                foreach (var template in fVolatileTemplates)
                {
                    yield return new PinnableTemplate(template, false);
                }
            }
        }


        #region Manage Templates

        public void AddTemplate (ITemplateItem template)
        {
            // A template already pinned is left alone; otherwise an existing volatile copy is
            // removed first so the template moves to the front rather than appearing twice.
            if (!_IsTemplatePinned(template))
            {
                _RemoveVolatileTemplate(template);
                // Example with a pool size of 5, two pinned and three volatile: the oldest
                // volatile is dropped, leaving four, and the new template goes in at the front. If
                // all five are pinned, nothing can be dropped and the template is not added.
                _EnsureVolatileSpace();
                _InsertVolatileTemplate(template);
            }
        }


        public void PinTemplate (ITemplateItem template)
        {
            _MoveTemplate(fVolatileTemplates, fPinnedTemplates, template);
            _Sort();
        }


        public void UnpinTemplate (ITemplateItem template)
        {
            // The unpinned template goes to the end of the volatile list, making it the next one
            // evicted.
            _MoveTemplate(fPinnedTemplates, fVolatileTemplates, template);
        }


        public void FilterTemplates (Predicate<ITemplateItem> filter)
        {
            fPinnedTemplates.RemoveAll(filter);
            fVolatileTemplates.RemoveAll(filter);
        }


        public void RemoveTemplate (ITemplateItem template)
        {
            _RemovePinnedTemplate(template);
            _RemoveVolatileTemplate(template);
        }


        public void RemoveAll ()
        {
            fPinnedTemplates.Clear();
            fVolatileTemplates.Clear();
        }

        #endregion


        #region Implementations

        private bool _IsPoolFull
        {
            get { return fPinnedTemplates.Count + fVolatileTemplates.Count >= XPoolSize.RecentTemplates; }
        }


        private bool _IsTemplatePinned (ITemplateItem template)
        {
            return fPinnedTemplates.Find(t => t.Match(template)) != null;
        }


        private void _RemoveVolatileTemplate (ITemplateItem template)
        {
            _RemoveTemplate(fVolatileTemplates, template);
        }


        private void _RemovePinnedTemplate (ITemplateItem template)
        {
            _RemoveTemplate(fPinnedTemplates, template);
        }


        private static void _RemoveTemplate (List<ITemplateItem> coll, ITemplateItem item)
        {
            // With no match Find returns null and Remove(null) changes nothing, so removing an
            // absent template is a no-op.
            var match = coll.Find(t => t.Match(item));
            coll.Remove(match);
        }


        private void _EnsureVolatileSpace ()
        {
            if (_IsPoolFull && !fVolatileTemplates.IsEmpty())
            {
                // Only the single oldest volatile entry is dropped, which frees room for exactly
                // one insert.
                fVolatileTemplates.RemoveAt(fVolatileTemplates.Count - 1);
            }
        }


        private void _InsertVolatileTemplate (ITemplateItem template)
        {
            if (!_IsPoolFull)
            {
                fVolatileTemplates.Insert(0, template);
            }
        }


        private static void _MoveTemplate (List<ITemplateItem> src, List<ITemplateItem> dst, ITemplateItem template)
        {
            var match = src.Find(t => t.Match(template));
            if (match != null)
            {
                src.Remove(match);
                // A template not found in the source list is not moved; a found one is appended at
                // the end of the destination.
                dst.Add(match);
            }
        }


        private void _Sort ()
        {
            // Orders pinned templates by name using the current culture.
            fPinnedTemplates.Sort((t1, t2) => string.Compare(t1.Name, t2.Name, StringComparison.CurrentCulture));
        }

        #endregion
    }
}
