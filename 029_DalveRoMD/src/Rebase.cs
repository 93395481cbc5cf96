/*
 * Rewrites URL attributes in HTML against a source and a target directory using string extensions
 * that take the attribute value and both directories. ResolveUrls and ResolveTemplateUrls walk
 * element/attribute pairs from InOutSetting. FixUrls handles only img src and a href, and can
 * reduce each result to a plain local path. Each one parses the HTML with HtmlAgilityPack and
 * edits matching attributes in place. They serialize the document again only when at least one
 * attribute changed; otherwise the original string is returned.
 */
using DalveRo.Kit.Models;
using DalveRo.Kit.Extensions;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.IO;

namespace DalveRo.MD
{
   internal static class Rebase
   {
      // public ///

      public static string ResolveTemplateUrls(string html, string srcPath, string tgtPath)
      {
         return _ResolveUrls(html, srcPath, tgtPath, InOutSetting.TemplateElemAtts);
      }

      public static string ResolveUrls(string html, string srcPath, string tgtPath)
      {
         return _ResolveUrls(html, srcPath, tgtPath, InOutSetting.HtmlElemAtts);
      }

      public static string FixUrls(string html, string srcPath, string tgtPath, bool useFileScheme)
      {
         // Without a target path there is nothing to rewrite against, so the HTML is returned as
         // is.
         if (string.IsNullOrWhiteSpace(tgtPath)) return html;

         var srcDir = Path.GetDirectoryName(srcPath);
         var tgtDir = Path.GetDirectoryName(tgtPath);

         // A target with no directory part, such as a bare file name, also leaves the HTML
         // untouched.
         if (string.IsNullOrWhiteSpace(tgtDir)) return html;

         // Load document //

         var doc = new HtmlDocument();
         doc.LoadHtml(html);

         // Process element attributes //

         var ok = false;

         // SelectNodes returns null rather than an empty list when nothing matches, hence the null
         // checks.
         var nodes = doc.DocumentNode.SelectNodes("//img");
         if (nodes != null)
         {
            foreach (var node in nodes)
            {
               if (_Fix(node, "src", srcDir, tgtDir, useFileScheme))
               {
                  ok = true;
               }
            }
         }

         nodes = doc.DocumentNode.SelectNodes("//a");
         if (nodes != null)
         {
            foreach (var node in nodes)
            {
               if (_Fix(node, "href", srcDir, tgtDir, useFileScheme))
               {
                  ok = true;
               }
            }
         }

         //  Finish //

         return !ok ? html : doc.DocumentNode.WriteTo();
      }

      // private //

      private static string _ResolveUrls(string html, string srcPath, string tgtPath, IEnumerable<KeyValue> kvs)
      {
         if (string.IsNullOrWhiteSpace(tgtPath))
         {
            return html;
         }

         var srcDir = Path.GetDirectoryName(srcPath);
         var tgtDir = Path.GetDirectoryName(tgtPath);

         if (string.IsNullOrWhiteSpace(tgtDir))
         {
            return html;
         }

         // Load document //

         var doc = new HtmlDocument();
         doc.LoadHtml(html);

         // Process element attributes //

         var ok = false;

         // Each pair names an element and the attribute that holds its URL. For example, key img
         // with value src would select every //img node and rewrite its src.
         foreach (var kv in kvs)
         {
            var elem = kv.Key;
            var att  = kv.Value;

            var nodes = doc.DocumentNode.SelectNodes("//" + elem);
            if (nodes == null)
            {
               continue;
            }

            foreach (var node in nodes)
            {
               if (_Rebase(node, att, srcDir, tgtDir))
               {
                  ok = true;
               }
            }
         }

         // Finish //

         return !ok ? html : doc.DocumentNode.WriteTo();
      }

      private static bool _Rebase(HtmlNode node, string att, string srcDir, string tgtDir)
      {
         // A missing or blank attribute counts as no change.
         var attVal = node.GetAttributeValue(att, "");
         if (string.IsNullOrWhiteSpace(attVal)) return false;

         var rebased = attVal.RebaseLocalPathUri(srcDir, tgtDir);
         // A null from the extension means no rewrite. The attribute is left alone, and returning
         // false leaves ok unchanged.
         if (rebased == null) return false;

         node.SetAttributeValue(att, rebased);
         return true;
      }

      private static bool _Fix(HtmlNode node, string att, string srcDir, string tgtDir, bool useFileScheme)
      {
         var attVal = node.GetAttributeValue(att, "");
         if (string.IsNullOrWhiteSpace(attVal)) return false;

         var fixedUrl = attVal.FixLocalPathUri(srcDir, tgtDir);
         if (fixedUrl == null) return false;

         // Without the file scheme the URL is reduced to its local path. If it cannot be parsed as
         // an absolute URI, the error is logged and the unreduced URL is written instead.
         if (!useFileScheme)
         {
            try
            {
               fixedUrl = new Uri(fixedUrl).LocalPath;
            }
            catch (Exception e)
            {
               Notify.Log(e);
            }
         }

         node.SetAttributeValue(att, fixedUrl);
         return true;
      }
   }
}
