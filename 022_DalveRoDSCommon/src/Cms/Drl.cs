using System;
using System.Text.RegularExpressions;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Common.Cms
{
    public sealed class Drl
    {
        /// <summary>
        /// Format templates with placeholders for repository name, id, spec keyword and anchor. The
        /// anchor variant puts '#' right after DMS_ANCHOR=, and _Parse skips that character when
        /// reading the anchor back.
        /// </summary>
        private const string DRL_OBJECT_ID = "dctm://{0}/{1}?DMS_OBJECT_SPEC={2}";
        private const string DRL_OBJECT_ID_ANCHOR = "dctm://{0}/{1}?DMS_OBJECT_SPEC={2}&DMS_ANCHOR=#{3}";

        #region Members

        private string fValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Parses s after Unescape. If the string does not match, or its spec is neither OBJECT_ID
        /// nor RELATION_ID, the object keeps empty ids and IsValid is false; nothing is thrown.
        /// </summary>
        public Drl(string s)
        {
            var value = s.Unescape();
            fValue = value;

            // Sets every string property to empty before parsing, so a failed match leaves empty
            // strings rather than null.
            _Initialize();

            var match = DRL_REGEX.Match(value);
            if (match.Success)
            {
                var groups = match.Groups;
                if (groups.Count != 4)
                    return;

                // Group 0 is the whole match; groups 1 to 3 hold the repository name, the id and
                // the text after DMS_OBJECT_SPEC=.
                RepoName = groups[1].Value;
                _Parse(groups[2].Value, groups[3].Value);
            }
        }

        /// <summary>
        /// Builds a locator from parts: ids that DfHelper.IsRelationId recognises become
        /// RelationId, and everything else becomes ObjectId. oid must not be null, because
        /// IsRelationId calls StartsWith on it. _Initialize is not called here, so the id property
        /// that is not set stays null rather than empty.
        /// </summary>
        public Drl(string repoName, string oid, string anchor = null)
        {
            RepoName = repoName;
            string spec = String.Empty;
            if (DfHelper.IsRelationId(oid))
            {
                RelationId = oid;
                spec = "RELATION_ID";
            }
            else
            {
                IsObjectId = true;
                ObjectId = oid;
                spec = "OBJECT_ID";
            }

            if (anchor.HasValue())
            {
                AnchorId = anchor;
                fValue = String.Format(DRL_OBJECT_ID_ANCHOR, repoName, oid, spec, anchor);
            }
            else
            {
                fValue = String.Format(DRL_OBJECT_ID, repoName, oid, spec);
            }
        }

        #endregion

        #region Properties

        public string RepoName
        {
            get;
            private set;
        }

        public string ObjectId
        {
            get;
            private set;
        }

        public string RelationId
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns whichever id the locator carries, chosen by IsObjectId.
        /// </summary>
        public string Id
        {
            get { return IsObjectId ? ObjectId : RelationId; }
        }

        public bool IsObjectId
        {
            get;
            private set;
        }

        public string AnchorId
        {
            get;
            private set;
        }

        public bool HasAnchor
        {
            get { return AnchorId.HasValue(); }
        }

        public bool IsValid
        {
            get { return ObjectId.HasValue() || RelationId.HasValue(); }
        }

        public string Locator
        {
            // Gives the id, then '#' and the anchor when one is present, for example abc123#a1;
            // otherwise it gives the bare id.
            get { return HasAnchor ? Id + "#" + AnchorId : Id; }
        }

        /// <summary>
        /// Applies Escape to the stored string on each read. The parsing constructor stored that
        /// string after Unescape.
        /// </summary>
        public string XmlValue
        {
            get { return fValue.Escape(); }
        }

        #endregion

        #region Publics

        /// <summary>
        /// Only a prefix test. It does not check that the rest parses, so a string that passes here
        /// can still give IsValid false.
        /// </summary>
        public static bool Recognize(string s)
        {
            return s.HasValue() && s.StartsWith("dctm://");
        }

        #endregion

        #region Privates

        private void _Initialize()
        {
            RepoName = String.Empty;
            ObjectId = String.Empty;
            RelationId = String.Empty;
            AnchorId = String.Empty;
        }

        /// <summary>
        /// Splits the text after DMS_OBJECT_SPEC= into the spec keyword and an optional anchor. The
        /// anchor may follow either as &amp;DMS_ANCHOR=#x or directly as #x.
        /// </summary>
        private void _Parse(string oid, string fragment)
        {
            // '&' may encode as '&amp;'
            fragment = fragment.Replace("&amp;", "&");

            int firstIndex = fragment.IndexOf("&");
            int fragmentIndex = fragment.IndexOf("#");

            string spec;
            // A '&' past the start takes precedence over '#': spec is everything before the first
            // '&', and only a DMS_ANCHOR key after it sets AnchorId. Other keys are ignored.
            if (firstIndex > 0)
            {
                spec = fragment.Substring(0, firstIndex);

                var second = fragment.Substring(firstIndex + 1);
                int equalIndex = second.IndexOf("=");
                if (equalIndex > 0 && second.Substring(0, equalIndex).Trim() == "DMS_ANCHOR")
                {
                    // Skips both '=' and the character after it. For DMS_ANCHOR=#a1 the '=' is at
                    // index 10, so the anchor is read from index 12 and is a1. With nothing after
                    // those two characters, the anchor is empty.
                    if (equalIndex + 2 < second.Length)
                    {
                        AnchorId = second.Substring(equalIndex + 2);
                    }
                    else
                    {
                        AnchorId = String.Empty;
                    }
                }
            }
            else if (fragmentIndex > 0)
            {
                spec = fragment.Substring(0, fragmentIndex);
                AnchorId = fragment.Substring(fragmentIndex + 1);
            }
            else
            {
                spec = fragment;
            }

            // Any other spec leaves both ids empty, so IsValid is false.
            if (spec == "OBJECT_ID")
            {
                IsObjectId = true;
                ObjectId = oid;
            }
            else if (spec == "RELATION_ID")
            {
                RelationId = oid;
            }
        }

        #endregion

        #region Static Members

        /// <summary>
        /// The greedy (.*) for the repository name runs to the last '/' that is followed by letters
        /// or digits and then '?'. The id part must be letters and digits only. Static initialisers
        /// run before the first constructor, so declaring these fields last does not matter.
        /// </summary>
        private static string DRL_REGEX_STR = Regex.Escape("dctm://") + "(.*)" + Regex.Escape("/") + "([a-zA-Z0-9]+)" + Regex.Escape("?") + "DMS_OBJECT_SPEC=(.*)";
        private static Regex DRL_REGEX = new Regex(DRL_REGEX_STR);

        #endregion
    }
}
