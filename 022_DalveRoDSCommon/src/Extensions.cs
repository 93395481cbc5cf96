/*
 * Extension helpers that shorten messages, turn semicolon lists into comma lists, open uniquely
 * tagged Autofac scopes, and decide from attributes or object flags whether a CMS item is a Vdm.
 */
using System.Linq;
using Autofac;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Common
{
    public static class Extensions
    {
        public static string DfError(this string msg)
        {
            var idx = msg.IndexOf("[DM");
            // A marker at index 0, or no marker, leaves msg unchanged; "Save failed [DM_X]" gives
            // "Save failed".
            return idx <= 0 ? msg : msg.Substring(0, idx).Trim();
        }
        public static string DfTwoLines(this string msg)
        {
            // Split always yields at least one part, so one branch applies: "A. B. C." gives "A.
            // B.", and text with no period gains one at the end.
            var lines = msg.Split('.');
            if (lines.Length == 1)
            {
                msg = string.Format("{0}.", lines[0]);
            }
            if (lines.Length > 1)
            {
                msg = string.Format("{0}. {1}.", lines[0], lines[1]);
            }
            return msg;
        }
        public static bool IsCurrent(this string label)
        {
            return ((label ?? string.Empty).Contains("CURRENT"));
        }
        public static string DfDisplay(this string s)
        {
            if (s == null)
            {
                return string.Empty;
            }
            var x = s.Tokenize(';').ToArray();
            return string.Join(", ", x);
        }
        public static ILifetimeScope NewScope(this ILifetimeScope scope, string prefix)
        {
            // The tick count keeps tags from repeated calls with one prefix apart.
            return scope.BeginLifetimeScope(prefix + "_" + System.DateTime.Now.Ticks);
        }
        public static bool IsVdm(this ICmsData cmsData)
        {
            // Primary attribute
            var isVdm = cmsData.Get("r_is_virtual_doc").ToInt(-1);
            // Look back through attribute
            var hasLinks = cmsData.Get("r_link_cnt").ToInt(-1);
            // Tri-state switch
            return (isVdm == 1) || ((isVdm == 0) && (hasLinks > 0));
        }
        public static bool IsVdm(this ICmsObject cmsObj)
        {
            return cmsObj != null && cmsObj.IsContainer && cmsObj.IsDocument;
        }
    }
}
