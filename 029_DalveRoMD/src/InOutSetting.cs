/*
 * Keeps export settings as process-wide static properties and copies them into a dynamic settings
 * object on Save. The two rebase strings are parsed again on every read of TemplateElemAtts or
 * HtmlElemAtts, so a change shows at the next access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;

namespace DalveRo.MD {
  public static class InOutSetting {
    public static string PandocGfmToHtml { get; private set; } 
    public static string NRecoHtmlToPdf { get; private set; } 
    public static string PandocPath { get; set; }
    public static string WorkDir { get; set; }
    public static string HtmlTemplate { get; set; }
    public static string HtmlTemplateContainerId { get; set; }
    public static bool Console { get; set; }


    public static string RebaseTemplate { get; set; }
    public static string RebaseHtml { get; set; }



    public static string PdfToolPath { get; set; }
    public static string Html2DitaXsl { get; set; }

    public static IEnumerable<KeyValue> TemplateElemAtts => _ParseElemAtts(RebaseTemplate);
    public static IEnumerable<KeyValue> HtmlElemAtts => _ParseElemAtts(RebaseHtml);
    /// <summary>
    /// Splits on commas and drops invalid chunks, so "img@src, a@href, bad" yields (img, src) and
    /// (a, href); an empty sequence is returned when HasValue is false.
    /// </summary>
    public static IEnumerable<KeyValue> _ParseElemAtts(string str) {
      if ( str.HasValue () ) {
        return str.Split ( ',' ).Select ( _ParseElemAtt ).Where ( ( kv ) => kv != null ).ToArray ();
      }
      return Enumerable.Empty<KeyValue>();
    }
    private static KeyValue _ParseElemAtt(string chunk) {
      chunk = chunk.Trim ();
      var item = chunk.Split ( '@' );
      // Exactly one '@' is required; "a@b@c" splits into three parts and is rejected.
      if ( item.Length == 2 ) {
        return new KeyValue ( item[0].Trim (), item[1].Trim () );
      }
      return null;
    }



    public static void Save(dynamic data) {
      data.pandoc_exe_path = PandocPath ?? "";
      data.export_work_dir = WorkDir ?? "";
      data.export_html_template_path = HtmlTemplate ?? "";
      data.export_html_markdown_elem_id = HtmlTemplateContainerId ?? "";
      data.export_console = Console;

      // Rebase strings are written unchanged, so null stays null, while the other strings fall
      // back to empty.
      data.export_rebase_template = RebaseTemplate;
      data.export_rebase_html = RebaseHtml;


      data.wkhtmltopdf_path = PdfToolPath ?? "";
    }


  }
}
