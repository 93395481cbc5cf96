/*
 * Converts a table copied from a spreadsheet onto the clipboard into tagged text whose element
 * names come from JSON settings. FromClipboard reads the clipboard's HTML form. FromHtml drops
 * everything before the "<html" tag and parses the rest with HtmlAgilityPack, and _Walk then
 * traverses the first table. During that traversal a Builder appends opening and closing tags for
 * each row and cell, using the row, cell and optional cell-root names from the configuration given
 * to the constructor.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;
using HtmlAgilityPack;
using System.Windows;

namespace DalveRo
{
    internal sealed class ExcelHandler
    {
        private const string FMT_HTML = "HTML Format";
        private const string FMT_EXCEL = "XML SpreadSheet";

        /// <summary>
        /// cfg is late-bound, and only fmt "json" is handled, with cfg.data holding a JSON object
        /// whose keys match the JsonProperty names. For any other cfg, fSettings stays null.
        /// </summary>
        public ExcelHandler(dynamic cfg)
        {
            if (cfg != null)
            {
                if (cfg.fmt == "json")
                {
                    fSettings = JsonConvert.DeserializeObject<JsonSettings>(cfg.data);
                }
            }
        }

        public string FromClipboard()
        {
            bool hasExcel = Clipboard.ContainsData(FMT_EXCEL);
            bool hasHtml = Clipboard.ContainsData(FMT_HTML);
            // The spreadsheet XML format and HTML must both be present; if either is missing the
            // result is null.
            if (!hasExcel || !hasHtml) return null;
            string rawHtml = Clipboard.GetData(FMT_HTML) as string;
            return FromHtml(rawHtml);
        }

        internal string FromHtml(string rawHtml)
        {
            // Clipboard HTML Format puts a plain-text header of offsets before the markup, so the
            // text is cut at the first "<html". The search is case-sensitive.
            int startIdx = rawHtml.IndexOf("<html");
            if (startIdx < 0) return null;
            string html = rawHtml.Substring(startIdx);
            if (string.IsNullOrEmpty(html))
            {
                return null;
            }

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(html);
            // Only the first table in document order is converted.
            HtmlNode nd = doc.DocumentNode.SelectSingleNode("//table");

            if (nd == null)
            {
                return null;
            }

            Builder builder = new Builder(fSettings);
            _Walk(nd, builder);
            return builder.ToString();
        }

        /// <summary>
        /// Only table and tr nodes are descended into, and only td nodes produce output. A td is
        /// written when it sits directly in a tr that sits directly in the table; any other node,
        /// such as th or a tbody wrapper, is skipped together with everything inside it.
        /// </summary>
        private void _Walk(HtmlNode nd, Builder builder)
        {
            // names records every node visited, in traversal order, including the skipped ones.
            builder.names.Add(nd.Name);

            if (nd.Name == "table")
            {
                builder.StartTable(nd);
                foreach (HtmlNode child in nd.ChildNodes)
                {
                    _Walk(child, builder);
                }
                builder.EndTable();
            }
            else if (nd.Name == "tr")
            {
                builder.StartRow(nd);
                foreach (HtmlNode child in nd.ChildNodes)
                {
                    _Walk(child, builder);
                }
                builder.EndRow();
            }
            else if (nd.Name == "td")
            {
                builder.StartCell(nd);
                builder.EndCell();
            }
        }

        private ISettings fSettings;

        private sealed class JsonSettings : ISettings
        {
            [JsonProperty("table_type")]
            public string TableType { get; set; }

            [JsonProperty("table")]
            public string Table { get; set; }

            [JsonProperty("row")]
            public string Row { get; set; }

            [JsonProperty("cell")]
            public string Cell { get; set; }

            [JsonProperty("cell_root")]
            public string CellRoot { get; set; }

            /// <summary>
            /// A null or empty cell_root means the cell text goes directly inside the cell tag.
            /// </summary>
            [JsonIgnore]
            public bool HasCellRoot { get { return !string.IsNullOrEmpty(CellRoot); } }
        }

        /// <summary>
        /// With Row "r", Cell "c" and CellRoot "v", a row holding cells 1 and 2 produces
        /// &lt;r&gt;&lt;c&gt;&lt;v&gt;1&lt;/v&gt;&lt;/c&gt;&lt;c&gt;&lt;v&gt;2&lt;/v&gt;&lt;/c&gt;&lt;/r&gt;
        /// followed by a newline. StartTable and EndTable add nothing to the output.
        /// </summary>
        private sealed class Builder
        {
            public Builder(ISettings settings)
            {
                fSettings = settings;
            }

            public void StartTable(HtmlNode nd_table)
            {
            }

            public void EndTable()
            {
            }

            public void StartRow(HtmlNode nd_row)
            {
                fLines.Append("<" + fSettings.Row + ">");
            }

            public void EndRow()
            {
                fLines.Append("</" + fSettings.Row + ">").Append(Environment.NewLine);
            }

            public void StartCell(HtmlNode nd_cell)
            {
                fLines.Append("<" + fSettings.Cell + ">");
                if (fSettings.HasCellRoot) fLines.Append("<" + fSettings.CellRoot + ">");
                // The cell's InnerText is placed between the tags without further processing.
                fLines.Append(nd_cell.InnerText);
            }

            public void EndCell()
            {
                if (fSettings.HasCellRoot) fLines.Append("</" + fSettings.CellRoot + ">");
                fLines.Append("</" + fSettings.Cell + ">");
            }

            public override string ToString()
            {
                return fLines.ToString();
            }

            private ISettings fSettings;
            private StringBuilder fLines = new StringBuilder();
            public IList<string> names = new List<string>();
        }

        private interface ISettings
        {
            string TableType { get; }
            string Table { get; }
            string Row { get; }
            string Cell { get; }
            string CellRoot { get; }
            bool HasCellRoot { get; }
        }
    }
}
