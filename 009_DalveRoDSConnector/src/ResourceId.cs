using System;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Connector {
    ///<summary>Utilitiy class - interprets a given resource id</summary>
    internal sealed class ResourceId {
        ///<summary>Ctor</summary>
        public ResourceId (string s) {
            // Escaped ampersands are unescaped first so both forms of the same id give equal
            // paths.
            s = s.Replace("&amp;", "&");
            Value = s;
            if (Drl.Recognize(s)) {
                var d = new Drl(s);
                // A recognized Drl keeps the string up to the first '#' as its path; only the anchor
                // is taken from the parsed form.
                var h = s.IndexOf("#");
                Path = (h >= 0) ? s.Substring(0, h) : s;
                Anchor = d.AnchorId;
            }
            else {
                var i = s.IndexOf("#");
                // Splits at the first '#': " a.xml # x " gives path "a.xml" and anchor "x";
                // without '#' the path is kept untrimmed.
                Path = (i >= 0) ? s.Substring(0, i).Trim() : s;
                Anchor = (i >= 0) ? s.Substring(i + 1).Trim() : String.Empty;
            }
        }

        ///<summary>Converts the instance to an dalvero dataform locator composed of the <see cref="Path"/> and the <see cref="Anchor"/></summary>
        public string ToLocator (string path = null) {
            // An empty or null argument falls back to this id's own path.
            path = (path.HasValue()) ? path : Path;
            return (HasAnchor) ? path + "#" + Anchor : path;
        }

        public string Value { get; private set; }
        public string Path { get; private set; }
        public string Anchor { get; private set; }
        ///<summary>Indicates whether the instance has a specific anchor specified</summary>
        public bool HasAnchor { get { return Anchor.HasValue(); } }
        ///<summary>Indicates whether the instance is a valid id</summary>
        public bool IsValid { get { return Path.HasValue() || Anchor.HasValue(); } }
    }//ResourceId
}//ns
