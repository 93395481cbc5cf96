/*
 * Multi-binding converter that fills a RichTextBox with a search summary. The summary is HTML-like
 * text; it is parsed with HtmlAgilityPack into plain runs, yellow-highlighted runs for "c0"
 * elements and "..." for "ddd" elements. The converter writes straight into the box's first
 * paragraph and returns null, so its effect comes from that side effect, not from the return
 * value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using HtmlAgilityPack;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.View.Search
{
  internal sealed class SummaryToRunConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      var editbox = values[0] as RichTextBox;
      var txt = values[1] as string;
      _Format(editbox, txt);
      return null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    private void _Format(RichTextBox editbox, string txt)
    {
      // A light grey background is set only when the document has none.
      var doc = editbox.Document;
      if (doc.Background == null)
        doc.Background = new SolidColorBrush(Color.FromRgb(248, 248, 248));
      var block = doc.Blocks.FirstBlock;
      if (block == null)
      {
        block = new Paragraph();
        doc.Blocks.Add(block);
      }
      var pgrf = block as Paragraph;
      var inlines = pgrf.Inlines;
      // Old content is cleared so that rebinding replaces the text instead of appending to it.
      inlines.Clear();
      txt = txt ?? string.Empty;
      try
      {
        // Parsing is fully materialized before anything is added, so on failure the catch adds one
        // plain run with whitespace collapsed and no partial content.
        _Convert(txt).ForEach(inline => inlines.Add(inline));
      }
      catch
      {
        inlines.Add(new Run { Text = _Collapse(txt) });
      }
    }

    private IEnumerable<Inline> _Convert(string txt)
    {
      var htmldoc = new HtmlDocument();
      htmldoc.LoadHtml(txt);
      // Only top-level nodes are converted. Other node types and unknown elements yield null and
      // are dropped.
      var inlines = htmldoc.DocumentNode.ChildNodes.Select(nd => _Convert(nd)).Where(inline => inline != null);
      return inlines.ToArray();
    }

    private Inline _Convert(HtmlNode node)
    {
      switch (node.NodeType)
      {
        case HtmlNodeType.Element:
          return _Convert(node.Name.ToLowerInvariant(), node.InnerText);
        case HtmlNodeType.Text:
          return new Run { Text = _Collapse(node.InnerText) };
      }
      return null;
    }

    /// <summary>
    /// Nested markup inside a "c0" element is reduced to its inner text.
    /// </summary>
    private Inline _Convert(string name, string txt)
    {
      switch (name)
      {
        case "ddd": return new Run { Text = "..." };
        case "c0": return new Run { Text = _Collapse(txt), Background = Brushes.Yellow };
      }
      return null;
    }

    /// <summary>
    /// Example: "a \n\t b" becomes "a b".
    /// </summary>
    private string _Collapse(string txt)
    {
      return Regex.Replace(txt, @"\s+", " ");
    }
  }
}
