/*
 * Extension methods on an AvalonEdit TextEditor that carry out the Markdown editor's commands:
 * exporting through InOut and Dita after a save dialog, spell-check and synonym popups, headings,
 * lists, links, images, tables, quotes and code blocks, moving lines, paste handling, caret
 * navigation, zoom and inline emphasis toggles. Most commands follow the same path. They read the
 * caret or selection, build Markdown text, replace the selection or insert at a computed offset,
 * then place the caret. Knowledge of the surrounding Markdown structure comes from the
 * MarkdigHighlightingColorizer, found as the editor's last line transformer and reached through
 * QuerySelectionContext. A few static fields are shared by every editor that calls these methods:
 * the single completion window sDisplay, the sInsertLink flag flipped by InsertImageScope, and
 * AppsKeyDown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Rendering;
using Microsoft.Win32;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Service;
using MessageBox = System.Windows.MessageBox;

namespace DalveRo.MD
{
    internal static class EditorExtensions
    {
        /// <summary>
        /// Shared newline used to build every generated block; the remaining code compares and
        /// strips it by value.
        /// </summary>
        private static readonly string _CR = Environment.NewLine;
        /// <summary>
        /// Two newlines produce a blank line; used when a link definition goes at the end of the
        /// document so it starts a paragraph of its own.
        /// </summary>
        private static readonly string _CR2 = string.Concat(_CR, _CR);
        /// <summary>
        /// Written as a literal equal to the length of _CR; on Windows, where WPF runs,
        /// Environment.NewLine is "\r\n". InsertBlockQuote, _AdjustSelection and _InsertTable use
        /// it to step over one newline when placing the caret or selection.
        /// </summary>
        private const int _CR_LENGTH = 2;

        #region " Exporting "

        /// <summary>
        /// Compared with the SaveFileDialog's 1-based FilterIndex, so the entry the user picks in
        /// Nls.ExportFilter decides which _SaveAs* method runs.
        /// </summary>
        private const int HTML = 1;
        private const int FULL_HTML = 2;
        private const int DOCX = 3;
        private const int DITA = 4;
        private const int PDF = 5;

        /// <summary>
        /// Each string serves both as the thrown exception message and as a case label in Export's
        /// catch block, which is how the error kinds are told apart.
        /// </summary>
        private const string PANDOC_NOT_FOUND = "Error_Export_Pandoc_NotFound";
        private const string TEMPLATE_NOT_FOUND = "Error_Export_Template_NotFound";
        private const string CONTAINER_NOT_FOUND = "Error_Export_Container_NotFound";

        /// <summary>
        /// Checks for the converter, asks for a target file, then dispatches on the filter index.
        /// All failures end in the catch block. The three known messages show a notice and call
        /// config with the name of the setting to correct (PandocPath, TemplatePath or
        /// MarkdownContainerId). Any other exception is only logged, so a failed export never
        /// propagates to the caller.
        /// </summary>
        public static void Export(this TextEditor editor, string docPath,
                 Action<string> config)
        {
            try {
                // Checked before the dialog opens, so the user is not asked for a file name when
                // the export cannot run at all.
                if (!File.Exists(InOutSetting.PandocPath)) {
                    throw new Exception(PANDOC_NOT_FOUND);
                }
                // Dynamic because _Prompt returns an anonymous type; null means the dialog was
                // cancelled, and the method ends without writing anything.
                dynamic context = _Prompt(docPath);
                if (context == null) {
                    return;
                }

                string markdown = editor.Text;
                string path = context.FilePath;
                int index = context.Index;
                // An index outside 1–5 matches no case and writes nothing.
                switch (index) {
                    case HTML:
                        _SaveAsHtml(markdown, docPath, path);
                        break;

                    case FULL_HTML:
                        _SaveAsFullHtml(markdown, docPath, path);
                        break;

                    case DOCX:
                        // Only the target path is handed on here; no returned content is written
                        // by this method.
                        _SaveAsDocx(markdown, docPath, path);
                        break;

                    case DITA:
                        _SaveAsDita(markdown, docPath, path);
                        break;

                    case PDF:
                        _SaveAsPdf(markdown, docPath, path);
                        break;
                }
            }
            catch (Exception ex) {
                // Errors are told apart by their message text, so the thrown messages must stay
                // equal to the *_NOT_FOUND constants.
                switch (ex.Message) {
                    case PANDOC_NOT_FOUND:
                        Notify.Info(string.Format(Nls.Error_Export_Pandoc_NotFound,
                               Environment.NewLine));
                        // The null-conditional call lets callers pass no config callback and still
                        // get the notice.
                        config?.Invoke("PandocPath");
                        break;

                    case TEMPLATE_NOT_FOUND:
                        Notify.Info(Nls.Error_Export_Template_NotFound);
                        config?.Invoke("TemplatePath");
                        break;

                    case CONTAINER_NOT_FOUND:
                        Notify.Info(Nls.Error_Export_Container_NotFound);
                        config?.Invoke("MarkdownContainerId");
                        break;

                    default:
                        Notify.Log(ex);
                        break;
                }
            }
        }

        /// <summary>
        /// Opens a save dialog prefilled with the document's name without extension. On OK it
        /// returns an anonymous object with Index (the chosen filter, 1-based) and FilePath;
        /// otherwise it returns null.
        /// </summary>
        private static dynamic _Prompt(string docPath)
        {
            var dialog = new SaveFileDialog {
                FilterIndex = 1,
                OverwritePrompt = true,
                RestoreDirectory = true,
                FileName = Path.GetFileNameWithoutExtension(docPath),
                Filter = Nls.ExportFilter
            };
            var result = dialog.ShowDialog();
            // ShowDialog returns bool?; both null and false count as a cancel, so the cast runs
            // only on a real true.
            if ((result != null) && (bool) result) {
                return new {
                    Index = dialog.FilterIndex,
                    FilePath = dialog.FileNames[0]
                };
            }
            return null;
        }

        /// <summary>
        /// The HTML text comes back from InOut.ToHtml and is written as text to the chosen path,
        /// replacing any existing file (the dialog already asked about overwriting).
        /// </summary>
        private static void _SaveAsHtml(string markdown, string docPath, string filepath)
        {
            string result = InOut.ToHtml(markdown, docPath, filepath);
            File.WriteAllText(filepath, result);
        }

        private static void _SaveAsFullHtml(string markdown, string docPath,
               string filepath)
        {
            // The full-HTML export needs a template; a missing one raises TEMPLATE_NOT_FOUND,
            // which Export turns into a notice and a request for TemplatePath.
            if (!InOutSetting.HtmlTemplate.HasValue()) {
                throw new Exception(TEMPLATE_NOT_FOUND);
            }

            string html = InOut.ToFullHtml(markdown, docPath, filepath);
            File.WriteAllText(filepath, html);
        }

        private static void _SaveAsPdf(string markdown, string docPath, string filepath)
        {
            // PDF output arrives as raw bytes, so it is written with WriteAllBytes rather than as
            // text.
            byte[] bytes = InOut.ToPdf(markdown, docPath, filepath);
            File.WriteAllBytes(filepath, bytes);
        }

        private static void _SaveAsDocx(string markdown, string docPath, string filepath)
        {
            InOut.ToDocx(markdown, docPath, filepath);
        }

        private static void _SaveAsDita(string markdown, string docPath, string filepath)
        {
            // The document path is the base URI for resolving relative references, and Normalize
            // runs before rendering so the options are settled first. The Markdown is parsed with
            // the shared MarkdigDoc.Pipeline, and the null-conditional Save writes nothing when
            // Render returns null.
            var options = new Dita.RenderOptions { BaseUri = docPath, Html2DitaXsl = InOutSetting.Html2DitaXsl, EnableHtmlEscape = true };
            options.Normalize();
            Dita.Dita.Render(Markdig.Markdown.Parse(markdown, MarkdigDoc.Pipeline), options)?.Save(filepath);
        }

        #endregion " Exporting "

        #region " Spell check "

        /// <summary>
        /// The one popup shared by spelling suggestions and synonyms. It is null whenever no popup
        /// is open, because the Closed handler from _EnsureDisplay clears it.
        /// </summary>
        private static CompletionWindow sDisplay;

        /// <summary>
        /// HandleEnterKey reads this so that Enter goes to the popup's list instead of to the list
        /// and quote handling.
        /// </summary>
        public static bool IsSpellDisplayVisible => sDisplay != null;

        /// <summary>
        /// Closes only when the window is active; an open window that is not active is left alone
        /// and sDisplay keeps pointing at it.
        /// </summary>
        public static void CloseCompletionWindow(this TextEditor editor)
        {
            if (sDisplay?.IsActive == true) {
                sDisplay?.Close();
                sDisplay = null;
            }
        }

        /// <summary>
        /// See https://www.codeproject.com/Articles/42490/Using-AvalonEdit-WPF-Text-Editor.
        /// </summary>
        public static void ShowSuggestions(this TextEditor editor,
               ISpellCheckProvider spellChecker, dynamic cmds)
        {
            // Finds the next spelling error, moves the caret to it and builds the items; null
            // means no error is left. cmds is dynamic and must expose CorrectSpellingErrorCommand,
            // IgnoreOnceCommand, IgnoreAllCommand and AddToDictionaryCommand, which are only
            // resolved at run time.
            IEnumerable<SuggestionData> items = _CreateSuggestions(editor, spellChecker,
                   cmds);
            if (items != null) {
                // A new window is created on every call and must exist before _SetupDisplay, which
                // fills sDisplay directly.
                _EnsureDisplay(editor);
                _SetupDisplay(items);
                sDisplay.Show();
            }
            else {
                // No error was found, so the pass is reported as complete and focus goes back to
                // the editor instead of a popup.
                Notify.Info(Nls.Spell_Complete);
                editor.BeginFocus();
            }
        }

        public static void ShowSynonyms(this TextEditor editor,
               ISpellCheckProvider spellChecker, ICommand cmd)
        {
            // null only when there is no word at the caret; an empty synonym array is not null, so
            // the popup still opens, with no entries.
            IEnumerable<SynonymData> items = _CreateSynonyms(editor, spellChecker, cmd);
            if (items != null) {
                _EnsureDisplay(editor);
                _SetupDisplay(items);
                sDisplay.Show();
            }
            else {
                Notify.Info(Nls.Spell_No_Synonyms);
                editor.BeginFocus();
            }
        }

        /// <summary>
        /// Items come in a fixed order: the provider's suggestions first, shown bold, then Ignore
        /// Once, Ignore All and Add to Dictionary. The result is null when there is no error or the
        /// error text is blank after trimming.
        /// </summary>
        private static IEnumerable<SuggestionData> _CreateSuggestions(TextEditor editor,
                   ISpellCheckProvider spellChecker,
                   dynamic cmds)
        {
            TextSegment misspelledSegment = _FindMisspelledSegment(editor, spellChecker);
            if (misspelledSegment == null) {
                return null;
            }
            // The trimmed text goes to the provider and the items, while Segment still covers the
            // untrimmed range that the correction replaces.
            string misspelledText = editor.Document.GetText(misspelledSegment).Trim();
            if (!misspelledText.HasValue()) {
                return null;
            }

            List<SuggestionData> data = new List<SuggestionData>();
            _AddSuggestions(spellChecker, cmds, misspelledSegment, misspelledText, data);
            _AddOtherItems(cmds, misspelledSegment, misspelledText, data);
            return data;
        }

        private static TextSegment _FindMisspelledSegment(TextEditor editor,
               ISpellCheckProvider spellChecker)
        {
            TextSegment segment = spellChecker.FindOneError();
            if (segment == null) {
                return null;
            }

            // Moving the caret to the start of the error places the CompletionWindow at the word,
            // since the window opens at the caret; scrolling keeps the word visible.
            editor.CaretOffset = segment.StartOffset;
            editor.TextArea.Caret.BringCaretToView();
            return segment;
        }

        private static void _AddSuggestions(ISpellCheckProvider spellChecker,
               dynamic cmds,
               TextSegment misspelledSegment,
               string misspelledText,
               IList<SuggestionData> data)
        {
            IEnumerable<string> suggestions = spellChecker.Suggestions(misspelledText);
            foreach (string suggestion in suggestions) {
                // Every suggestion carries the error segment, so the correction command knows
                // which range to replace.
                data.Add(new SuggestionData {
                    Text = suggestion,
                    MisspelledText = misspelledText,
                    Segment = misspelledSegment,
                    Command = cmds.CorrectSpellingErrorCommand,
                    IsBold = true
                });
            }
            suggestions.Count();
        }

        private static void _AddOtherItems(dynamic cmds,
               TextSegment misspelledSegment,
               string misspelledText,
               IList<SuggestionData> data)
        {
            // Ignore Once carries the segment because it acts on this one occurrence; Ignore All
            // and Add to Dictionary carry only the text because they apply to the word everywhere.
            data.Add(new SuggestionData {
                Text = Nls.Spell_IgnoreOnce,
                MisspelledText = misspelledText,
                Segment = misspelledSegment,
                Command = cmds.IgnoreOnceCommand
            });
            data.Add(new SuggestionData {
                Text = Nls.Spell_IgnoreAll,
                MisspelledText = misspelledText,
                Command = cmds.IgnoreAllCommand
            });
            data.Add(new SuggestionData {
                Text = Nls.Spell_AddToDictionary,
                MisspelledText = misspelledText,
                Command = cmds.AddToDictionaryCommand
            });
        }

        /// <summary>
        /// Borderless, transparent and topmost so the list draws over the editor. The Closed
        /// handler clears the static field, which IsSpellDisplayVisible depends on, and returns
        /// focus to the editor.
        /// </summary>
        private static void _EnsureDisplay(TextEditor editor)
        {
            sDisplay = new CompletionWindow(editor.TextArea) {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Topmost = true
            };
            sDisplay.Closed += (c, e) => {
                sDisplay = null;
                editor.BeginFocus();
            };
        }

        private static void _SetupDisplay(IEnumerable<ICompletionData> items)
        {
            // Stretch lets item templates use the full width of the list.
            sDisplay.CompletionList.HorizontalContentAlignment =
                   HorizontalAlignment.Stretch;
            var data = sDisplay.CompletionList.CompletionData;
            foreach (ICompletionData item in items) {
                data.Add(item);
            }
            // The first item is preselected so that accepting the list right away takes the top
            // suggestion; an empty list gets no selection.
            if (items.Count() > 0) {
                sDisplay.CompletionList.SelectedItem = items.First();
            }
        }

        private static IEnumerable<SynonymData> _CreateSynonyms(TextEditor editor,
                   ISpellCheckProvider spellChecker,
                   ICommand cmd)
        {
            // Uses the selection start or the caret. A zero-length segment (whitespace, an empty
            // document) means there is no word and yields null.
            TextSegment segment = editor.GetWordSegmentAt();
            if (segment.Length == 0) {
                return null;
            }
            string word = editor.Document.GetText(segment).Trim();
            if (!word.HasValue()) {
                return null;
            }

            IEnumerable<string> synonyms = spellChecker.Synonyms(word);
            // ToArray builds the items once; each holds the same segment, so choosing a synonym
            // replaces the whole word.
            return synonyms.Select(synonym => new SynonymData {
                Text = synonym,
                Segment = segment,
                Command = cmd,
                IsBold = true
            }).ToArray();
        }

        /// <summary>
        /// See The following examples:
        /// https://docs.microsoft.com/en-us/dotnet/framework/wpf/advanced/how-to-print-a-fixeddocument-that-has-a-visual-of-large-dimension
        /// https://www.codeproject.com/Articles/8714/The-text-editor-control-can-print
        /// </summary>
        public static void Print(this TextEditor editor, string docPath, Theme theme,
               IViewService vs)
        {
            // The using block disposes the Printer after Run, including when Run throws.
            using (Printer printer = new Printer(editor, docPath, theme, vs)) {
                printer.Run();
            }
        }

        #endregion " Spell check "

        #region " Editing"

        /// <summary>
        /// Handle the case that the Enter key is pressed.
        /// </summary>
        /// <returns> Return whether the handling is done. </returns>
        public static bool HandleEnterKey(this TextEditor editor, MarkdigDoc doc)
        {
            // While the popup is open, Enter belongs to the popup's list, so false is returned and
            // the key is left to default handling.
            if (IsSpellDisplayVisible) {
                return false;
            }

            var ctx = editor.QuerySelectionContext();
            // Quotes are checked before lists, so a list item inside a block quote continues the
            // quote rather than the list.
            if (_HandleBlockQuote(editor, ctx)) {
                return true;
            }
            else if (_HandleList(editor, ctx, doc)) {
                return true;
            }
            return false;
        }

        private static bool _HandleBlockQuote(TextEditor editor, RangeContext ctx)
        {
            // A positive level means the caret is inside a quote; InsertBlockQuote starts a new
            // line quoted to the same depth.
            int level = ctx.BlockQuoteLevel;
            if (level > 0) {
                editor.InsertBlockQuote(level);
                return true;
            }
            return false;
        }

        private static bool _HandleList(TextEditor editor, RangeContext ctx,
               MarkdigDoc doc)
        {
            if (ctx.List != null) {
                // SplitListItem can still return false (caret at column 0), in which case Enter
                // gets its default handling.
                return editor.SplitListItem(doc);
            }
            return false;
        }

        #endregion " Editing "

        #region " Inserting "

        #region " Code block "

        /// <summary>
        /// Insert a code block block or wrap the selection in one. The active line
        /// is used when nothing is selected, else the selection is replaced by the
        /// code block block text.
        /// </summary>
        public static void InsertCodeBlock(this TextEditor editor)
        {
            // A missing selection counts as empty, so the fence is inserted empty at the caret.
            string sel = editor.SelectedText ?? string.Empty;
            int selBeg = editor.SelectionStart;

            // Example, with a three-character delimiter and "\r\n": mk is 7 characters, the
            // selected "x" at offset 10 becomes mk + "x" + newline + delimiter + newline, and the
            // caret lands at 17, at the start of the fenced content.
            string mk = Environment.NewLine + MarkdownDelimiter.CodeBlock +
                   Environment.NewLine;
            string code = mk + sel + Environment.NewLine + MarkdownDelimiter.CodeBlock +
                   Environment.NewLine;
            // Assigning SelectedText replaces the selection, or inserts at the caret when nothing
            // is selected.
            editor.SelectedText = code;
            editor.Select(selBeg + mk.Length, 0);
        }

        #endregion " Code block "

        #region " Heading "

        /// <summary>
        /// Heading level has a range from 1-6, where 1 is the top level.
        /// </summary>
        public static void InsertHeading(this TextEditor editor, int level)
        {
            // The caret's line is needed only by the _InsertHeading branch, but a null line stops
            // every branch.
            DocumentLine line = editor.Document.GetLineByOffset(editor.CaretOffset);
            if (line == null) {
                return;
            }

            // The level sets the number of '#' characters directly; for example 3 gives "### ".
            string header = new string('#', level) + " ";
            string sel = editor.SelectedText;
            // A selection made only of '#' characters, or an empty one, is not wrapped. That case
            // falls through to the context-based branches, which switch or insert a marker
            // instead.
            if (editor.SelectionLength > 0 && !_ContainedByHeading(sel)) {
                _ApplyHeading(editor, header, sel, editor.SelectionStart);
            }
            else {
                var ctx = editor.QuerySelectionContext();
                var heading = ctx?.Heading;
                // Only ATX headings (those opened by '#') are switched in place; any other case
                // inserts a marker at the start of the line.
                if (heading != null && heading.Name == MarkdownName.AtxHeading) {
                    _SwitchHeading(editor, header, heading);
                }
                else {
                    _InsertHeading(editor, header, line);
                }
            }
        }

        /// <summary>
        /// True when every character is '#', and also for an empty string, since the loop never
        /// runs.
        /// </summary>
        private static bool _ContainedByHeading(string sel)
        {
            string charset = "#";
            foreach (char ch in sel) {
                if (charset.IndexOf(ch) < 0) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Puts the selection on its own line after the marker and ends that line with a newline.
        /// Example: "Intro" selected at offset 5 with header "## " becomes "\r\n## Intro\r\n", and
        /// the caret goes to 5 + 5 = 10, just before "Intro".
        /// </summary>
        private static void _ApplyHeading(TextEditor editor, string header, string sel,
               int selBeg)
        {
            string cr = _CR + header;
            string text = cr + sel + _CR;
            editor.SelectedText = text;
            editor.Select(selBeg + cr.Length, 0);
        }

        private static void _SwitchHeading(TextEditor editor, string header,
               RangeItem heading)
        {
            // Replaces the first heading.Data.Length characters at the heading's start with the
            // new marker, then puts the caret right after it.
            editor.Select(heading.StartOffset, heading.Data.Length);
            editor.SelectedText = header;
            editor.Select(heading.StartOffset + header.Length, 0);
        }

        private static void _InsertHeading(TextEditor editor, string header,
               DocumentLine line)
        {
            int offset = line.Offset;
            LineData data = new LineData(editor, line);
            var listType = data.ListType;
            // On a list line the marker goes after the list marker, so a bulleted line stays a
            // list item whose text is now a heading.
            if (listType != ListType.None) {
                string markerText = ListMarker.GetMarkerText(data.Text, listType);
                offset = line.Offset + markerText.Length;
            }
            editor.Document.Insert(offset, header);
        }

        #endregion " Heading "

        #region " Horizontal rule "

        public static void InsertHorizontalRule(this TextEditor editor)
        {
            // The blank lines on both sides keep the rule apart from the paragraphs around it.
            string insertedText = Environment.NewLine + Environment.NewLine +
                   MarkdownDelimiter.HorizontalRule + Environment.NewLine +
                   Environment.NewLine;
            int offset = editor.SelectionStart;
            // Collapsing the selection to its start means the selected text is kept and the rule
            // is inserted before it; the caret ends after the inserted block.
            editor.Select(offset, 0);
            editor.SelectedText = insertedText;
            editor.Select(offset + insertedText.Length, 0);
        }

        #endregion " Horizontal rule "

        #region " Key press "

        /// <summary>
        /// Only plain Enter and Ctrl+End are handled here. Every other key or modifier combination
        /// returns false and is left to the editor.
        /// </summary>
        public static bool HandleKeyDown(this TextEditor editor, bool ctrl, bool shift,
               bool alt, Key key, MarkdigDoc doc)
        {
            // Return true if the key has been handled.
            switch (key) {
                case Key.Return:
                    if (!ctrl && !shift && !alt) {
                        // The result of HandleEnterKey is passed on, so Enter can still fall back
                        // to a normal newline.
                        return editor.HandleEnterKey(doc);
                    }
                    break;

                case Key.End:
                    if (ctrl && !shift && !alt) {
                        editor.GotoEnd();
                        return true;
                    }
                    break;
            }
            return false;
        }

        #endregion " Key press "

        #region " Line break "

        /// <summary>
        /// Insert a markdown line break.
        /// </summary>
        public static void InsertLineBreak(this TextEditor editor)
        {
            int selBeg = editor.SelectionStart;
            // The selection is cleared first; the delimiter then goes at the old selection start.
            editor.SelectedText = string.Empty;
            editor.Document.Insert(selBeg, MarkdownDelimiter.LineBreak);
        }

        #endregion " Line break "

        #region " Link "

        /// <summary>
        /// True for ordinary links. While an InsertImageScope is alive it is false: the dialog
        /// model gets InsertLink = false and _ConcatLinksDefs prefixes each link with "!" to make
        /// image syntax.
        /// </summary>
        private static bool sInsertLink = true;

        /// <summary>
        /// Insert the link at first index where link can be inserted. It can be current
        /// position of
        /// caret or, if selectiong exists, the line after the selection(dependending on
        /// whether end of
        /// selection is at the middle of a line or not.
        /// </summary>
        public static void InsertLink(this TextEditor editor, object locator,
               object callback, string basePath, MarkdigDoc doc,
               IViewService vs)
        {
            // The document's existing link definitions feed both the dialog and the
            // duplicate-label check in _Validate.
            var linkDefs = doc.LinkDefinitions;
            var data = _Prompt(locator, callback, basePath, linkDefs, vs);
            if (_Validate(data, linkDefs)) {
                _InsertLinkCore(editor, data);
            }
        }

        public static void InsertImage(this TextEditor editor, object locator,
               object callback, string basePath, MarkdigDoc doc,
               IViewService vs)
        {
            // Reuses the whole link flow inside the scope, and the using block restores link mode
            // even if the dialog or the insert throws.
            using (new InsertImageScope()) {
                editor.InsertLink(locator, callback, basePath, doc, vs);
            }
        }

        public static bool InsertLink(this TextEditor editor, ClipboardData clipboard)
        {
            // Image links are inserted first, then a newline if any were inserted, then the other
            // links.
            bool inserted = _InsertImage(editor, clipboard.AllImageLinks);
            if (inserted) {
                _InsertBreak(editor);
            }
            // _InsertLink comes before the || so it always runs, even when images were already
            // inserted; the result is true if either group added anything.
            inserted = _InsertLink(editor, clipboard.AllNonImageLinks) || inserted;
            return inserted;
        }

        /// <summary>
        /// Returns false only on a cancelled dialog. Otherwise it looks for an existing definition
        /// whose DisplayString or Label equals the new label and may clear data.Uri, so that only a
        /// reference is written and no second definition.
        /// </summary>
        private static bool _Validate(LinkViewModel data,
               IEnumerable<LinkDefinition> linkDefs)
        {
            if (data == null) {
                return false;
            }

            string label = data.Label;
            var def = linkDefs.Where((LinkDefinition item) => {
                return (item.DisplayString == label) || (item.Label == label);
            }).FirstOrDefault();
            if (def != null) {
                bool hasUri = def.Uri.HasValue();
                bool hasNewUri = data.Uri.HasValue();
                if (hasUri && hasNewUri) {
                    // Redefine a label.
                    if (def.Uri != _AdjustUriText(data.Uri)) {
                        // On Yes the new URI is kept in data; on No nothing is inserted.
                        return Notify.ConfirmYesNo(string.Format(
                               Nls.Error_Link_Label_Redefine, def.DisplayString)) ==
                               MessageBoxResult.Yes;
                    }
                    // Same label, same URI: clearing the URI stops a duplicate definition, and the
                    // reference is still inserted.
                    data.Uri = null;
                    return true;
                }
                else if (!hasUri && hasNewUri) {
                    // Same label as an existing one.
                    Notify.Alert(string.Format(Nls.Error_Link_Label_Existed,
                           def.DisplayString));
                    // The existing label has no URI, so after the alert the new URI is dropped and
                    // the link just reuses the label.
                    data.Uri = null;
                    return true;
                }
            }

            return true;
        }

        private static bool _InsertLink(TextEditor editor, IEnumerable<string> links)
        {
            // A null or empty list inserts nothing and returns false; more than one link switches
            // to one link per line.
            if (links?.FirstOrDefault() != null) {
                LinkViewModel link = new LinkViewModel(links) {
                    Multiline = links.Count() > 1
                };
                _InsertLinkCore(editor, link);
                return true;
            }
            return false;
        }

        private static bool _InsertImage(TextEditor editor, IEnumerable<string> links)
        {
            using (new InsertImageScope()) {
                // Runs the shared link path inside the scope so every clipboard link gets the "!"
                // image prefix.
                return EditorExtensions._InsertLink(editor, links);
            }
        }

        private static void _InsertLinkCore(TextEditor editor, LinkViewModel data)
        {
            // The finally block returns focus to the editor even when data is null or building the
            // text throws.
            try {
                if (data == null) {
                    return;
                }

                // Each run consists of a string array that can have two values: Link and
                // LinkDef
                var runs = data.Decompose().Select((LinkViewModel item) => {
                    return _CreateRuns(item);
                }).ToArray();
                _InsertLinks(editor, data, runs);
            }
            finally {
                editor.BeginFocus();
            }
        }

        /// <summary>
        /// See:
        /// https://www.codeproject.com/Articles/189360/AutoCompleteBox-adapted-for-ComboBox.
        /// </summary>
        private static LinkViewModel _Prompt(object locator, object callback,
               string basePath, IEnumerable<LinkDefinition> linkDefs, IViewService vs)
        {
            LinkViewModel vm = _CreateViewModel(locator, callback, basePath, linkDefs);
            var dialog = new LinkView {
                DataContext = vm
            };
            // On OK the view model is returned with its Callback cleared; a cancel returns null,
            // which _Validate turns into no insert.
            if (vs.ShowDialog(dialog)) {
                vm.Callback = null;
                return vm;
            }
            return null;
        }

        private static LinkViewModel _CreateViewModel(object locator, object callback,
               string basePath,
               IEnumerable<LinkDefinition> linkDefs)
        {
            // InsertLink copies the current sInsertLink so the dialog knows whether it is
            // inserting an image or a link.
            var vm = new LinkViewModel {
                Locator = locator,
                Callback = callback,
                BasePath = basePath,
                LinkDefs = linkDefs,
                InsertLink = sInsertLink
            };
            vm.Initialize();
            return vm;
        }

        private static string[] _CreateRuns(LinkViewModel data)
        {
            // A label means reference style ([text][label] plus an optional definition); otherwise
            // the inline form [text](uri) is used.
            if (data.HasLabel) {
                return _CreateRefLink(data);
            }
            else {
                return _CreateLink(data);
            }
        }

        /// <summary>
        /// Example: Text "Docs", Label "d", URI "a b", no existing definition selected gives
        /// ["[Docs][d]", "[d]: a%20b"]. When a definition was picked, or _Validate cleared the URI,
        /// the definition string stays empty.
        /// </summary>
        private static string[] _CreateRefLink(LinkViewModel data)
        {
            // Link
            string linkText = _CreateLinkText(data) + _CreateLabelText(data);

            // LinkDef
            string defText = string.Empty;
            if (data.SelectedLinkDef == null && data.Uri != null) {
                defText = _CreateLabelText(data) + ": " + _CreateUriText(data);
            }

            return new[]{
                linkText,
                defText
            };
        }

        private static string[] _CreateLink(LinkViewModel data)
        {
            // An inline link with no URI gives null, and _ConcatLinksDefs skips that run.
            if (!data.HasUri) {
                return null;
            }
            string runText = _CreateLinkText(data);
            // Example: text "[Home]" and URI "x y" with title "T" gives "[Home](x%20y \"T\")".
            runText = runText + "(" + _CreateUriText(data) + ")";
            return new[]{
                runText
            };
        }

        private static string _CreateLinkText(LinkViewModel data)
        {
            // With no text, the visible text falls back to the URI's host when IsUriPath holds,
            // otherwise to the file name of the path.
            string s = data.Text;
            if (!s.HasValue()) {
                s = data.Uri;
                if (s.IsUriPath()) {
                    try {
                        var uri = new Uri(s);
                        s = uri.Host;
                    }
                    catch (Exception ex) {
                        // An invalid URI is only logged; s keeps the full URI string as the text.
                        Notify.Log(ex);
                    }
                }
                else {
                    s = Path.GetFileName(s);
                }
            }
            // Blank text yields an empty string, not "[]", so the link is written without a text
            // part.
            if (!s.HasValue()) {
                return "";
            }
            return ("[" + s + "]");
        }

        private static string _CreateLabelText(LinkViewModel data)
        {
            string s = data.Label;
            var def = data.SelectedLinkDef;
            // A definition chosen in the dialog wins over the typed label.
            if (def != null) {
                // Reference style 1
                s = def.Label;
                return ("[" + s + "]");
            }
            else {
                if (!s.HasValue()) {
                    return ("");
                }
                else {
                    // Full reference style
                    if (s.StartsWith("[") && s.EndsWith("]")) {
                        return s;
                    }
                    return ("[" + s + "]");
                }
            }
        }

        private static string _CreateUriText(LinkViewModel data)
        {
            // The title is added after a space only when the model says it has one.
            string uri = _AdjustUriText(data.Uri);
            if (!data.HasTitle) {
                return uri;
            }
            string title = _CreateTitleText(data);
            return uri + " " + title;
        }

        private static string _AdjustUriText(string str)
        {
            if (!str.HasValue()) {
                return string.Empty;
            }
            // Backslashes become forward slashes before escaping, so a Windows path such as "a\b
            // c.png" ends up as "a/b%20c.png".
            return Uri.EscapeUriString(str.Replace('\\', '/'));
        }

        private static string _CreateTitleText(LinkViewModel data)
        {
            string s = data.Title;
            // Double quotes are used unless the title contains one, in which case single quotes
            // are used: say "hi" becomes 'say "hi"'.
            string quote = s.Contains("\"") ? "'" : "\"";
            return quote + s + quote;
        }

        private static void _InsertLinks(TextEditor editor, LinkViewModel data,
               string[][] runs)
        {
            dynamic links = _ConcatLinksDefs(data, runs);
            // Line-per-link layout needs both the model's Multiline flag and more than one run.
            bool multiline = data.Multiline && (runs.Length > 1);
            _InsertLinks(editor, links.Links, links.Defs, multiline, data.AppendDef);
        }

        /// <summary>
        /// Joins every run's first string into one link text and every second string into one
        /// definition block. Links are separated by a newline in multiline mode and by a space
        /// otherwise; definitions are always separated by newlines.
        /// </summary>
        private static dynamic _ConcatLinksDefs(LinkViewModel data, string[][] runs)
        {
            string links = "";
            string defs = "";
            for (int i = 0; i < runs.Length; i++) {
                var run = runs[i];
                // Null runs (inline links without a URI) and empty runs add nothing.
                if (run == null || run.Length == 0) {
                    continue;
                }
                // Outside link mode the "!" turns "[a](x.png)" into "![a](x.png)".
                string s = (sInsertLink) ? run[0] : "!" + run[0];
                links += s;
                if (run.Length >= 2) {
                    defs += run[1];
                }
                // The separator test uses the position in runs, so separators follow every run but
                // the last one in the array.
                if ((runs.Length > 1) && (i < runs.Length - 1)) {
                    links += data.Multiline ? _CR : " ";
                    defs += _CR;
                }
            }
            return new {
                Links = links,
                Defs = defs
            };
        }

        /// <summary>
        /// Insert link markdown and link definition back into the document according to
        /// current
        /// context and settings.
        /// </summary>
        private static void _InsertLinks(TextEditor editor, string links, string defs,
               bool multiline, bool append)
        {
            // With no selection the caret is the insert point; otherwise the selection start, and
            // the selection itself is replaced.
            int selLen = editor.SelectionLength;
            int selBeg = (selLen == 0) ? editor.CaretOffset : editor.SelectionStart;
            int insLen = _InsertReferences(editor, links, selBeg, selLen, multiline);
            // The caret is moved past the inserted text before the definitions are placed, because
            // _InsertDefinitions works relative to the caret's line.
            _AdjustSelection(editor, selBeg, insLen);
            _InsertDefinitions(editor, defs, append);
        }

        /// <summary>
        /// Chooses separators so the link never touches neighbouring text. The left space is
        /// dropped after whitespace, and the right space is dropped before whitespace or
        /// punctuation. Example: in "ab cd" with the caret at 2, the left gets " " and the right
        /// nothing (the next char is a space), giving "ab [x](y) cd".
        /// </summary>
        private static int _InsertReferences(TextEditor editor, string links,
               int selBeg, int selLen, bool multiline)
        {
            // Ensure context by separating title from text with a space or a new line.
            var doc = editor.Document;
            string multiSep = multiline ? _CR : " ";

            var begLine = doc.GetLineByOffset(selBeg);
            string lsep = multiSep;
            if (!multiline && (selBeg > begLine.Offset) &&
                   char.IsWhiteSpace(doc.GetCharAt(selBeg - 1))) {
                lsep = "";
            }
            var last = (selLen == 0) ? begLine : doc.GetLineByOffset(selBeg + selLen);
            string rsep = multiSep;
            if (!multiline && ((selBeg + selLen) < last.EndOffset)) {
                char rchar = doc.GetCharAt(selBeg + selLen);
                if (char.IsWhiteSpace(rchar) || char.IsPunctuation(rchar)) {
                    rsep = "";
                }
            }

            string insertText = "";
            // Layout depends on where the insert point sits in its line: an empty line, the line
            // start, the line end, or the middle.
            if (begLine == null) {
                insertText = links;
            }
            else if (begLine.Length == 0) {
                // On an empty line the links are followed by a newline.
                insertText = links;
                insertText += _CR;
            }
            else if (begLine.Offset == selBeg) {
                // At the start of a line only a right separator is needed.
                insertText = links + rsep;
            }
            else if (begLine.EndOffset == (selBeg + selLen)) {
                // When the selection reaches the end of its first line, only a left separator is
                // needed.
                insertText = lsep + links;
            }
            else {
                insertText = lsep + links + rsep;
            }
            // The return value is the inserted length, which the caller uses to put the caret
            // after the links.
            editor.SelectedText = insertText;
            return insertText.Length;
        }

        private static void _AdjustSelection(TextEditor editor, int selBeg, int insLen)
        {
            editor.Select(selBeg + insLen, 0);
            // The collapsed selection and the caret are both set to the same offset, after the
            // inserted links.
            editor.CaretOffset = selBeg + insLen;
        }

        private static void _InsertDefinitions(TextEditor editor, string defs,
               bool append)
        {
            // Inline links have no definitions, so nothing more is inserted.
            if (!defs.HasValue()) {
                return;
            }

            int caretPos = editor.CaretOffset;
            TextDocument doc = editor.Document;
            // Append mode puts definitions after the last non-empty line. Otherwise they go after
            // the caret's line, with blank lines arranged so that they form their own block.
            if (append) {
                // Append to the end of the last non-empty line.
                if (doc.LineCount > 0) {
                    var last = doc.Lines[doc.LineCount - 1];
                    // Walks back over trailing empty lines; last ends up null only when every line
                    // is empty.
                    for (; (last != null) && (last.Length == 0);
                           last = last.PreviousLine) {
                    }

                    if (last == null) {
                        editor.AppendText(defs);
                    }
                    else {
                        var next = last.NextLine;
                        if (next == null) {
                            editor.AppendText(_CR + defs);
                        }
                        else {
                            editor.Document.Insert(next.Offset, _CR + defs);
                        }
                    }
                }
                else {
                    editor.AppendText(_CR + defs);
                }
            }
            else {
                DocumentLine nextLine = editor.Document.GetLineByOffset(caretPos)
                       ?.NextLine;
                if (nextLine == null) {
                    // At the end of the document two newlines leave a blank line between the text
                    // and the definitions.
                    editor.AppendText(_CR2 + defs);
                }
                else if (nextLine.Length == 0) {
                    // An empty following line already provides the separation, so only a newline
                    // is added before the definitions.
                    editor.Document.Insert(nextLine.Offset, _CR + defs);
                }
                else {
                    // A non-empty following line gets newlines on both sides, so the definitions
                    // do not merge with it.
                    editor.Document.Insert(nextLine.Offset, _CR + defs + _CR);
                }
            }
        }

        private static void _InsertBreak(TextEditor editor)
        {
            // Puts the clipboard's non-image links on a new line after the images.
            editor.Document.Insert(editor.CaretOffset, _CR);
        }

        /// <summary>
        /// Sets sInsertLink to false when created and back to true on Dispose; with using, the flag
        /// is reset even when an exception leaves the block.
        /// </summary>
        private class InsertImageScope : IDisposable
        {
            public InsertImageScope()
            {
                sInsertLink = false;
            }

            public void Dispose()
            {
                sInsertLink = true;
            }
        }

        #endregion " Link "

        #region " List "

        /// <summary>
        /// Each Apply*List command fills ApplyListData and goes through _ApplyListType. Existing
        /// lines are toggled or converted first, and only when no line changed is a new list item
        /// inserted.
        /// </summary>
        public static void ApplyBulletedList(this TextEditor editor, MarkdigDoc doc)
        {
            ApplyListData data = new ApplyListData {
                ListType = ListType.Bulleted,
                Document = doc
            };
            _ApplyListType(editor, data);
        }

        public static void ApplyNumberedList(this TextEditor editor, MarkdigDoc doc)
        {
            ApplyListData data = new ApplyListData {
                ListType = ListType.Numbered,
                Document = doc
            };
            _ApplyListType(editor, data);
        }

        public static void ApplyTaskList(this TextEditor editor, MarkdigDoc doc)
        {
            ApplyListData data = new ApplyListData {
                ListType = ListType.Task,
                Document = doc
            };
            _ApplyListType(editor, data);
        }

        public static bool SplitListItem(this TextEditor editor, MarkdigDoc doc)
        {
            // Splits the caret's line at the caret, repeating the list marker. It returns false
            // when the caret is at column 0, so Enter gets its default handling there.
            LineData lineData = new LineData(editor);
            string lineText = lineData.Text;

            int selBeg = editor.SelectionStart;
            int col = selBeg - lineData.Offset;
            // col is the caret's column in the line; an empty prefix (caret at column 0) means
            // nothing is split.
            string leading = lineText.Substring(0, col);
            if (!leading.HasValue()) {
                return false;
            }

            // Split its list item at the caret.
            string markerText = ListMarker.GetMarkerText(lineText, lineData.ListType);
            int markerLen = markerText.Length;
            // A caret inside the marker is first moved to just after it, so the marker is never
            // cut in half.
            if (col < markerLen) {
                editor.Select(lineData.Offset + markerLen, 0);
                selBeg = editor.SelectionStart;
            }
            // The new line starts with the same marker text that GetMarkerText returned for the
            // current line; a selection, if any, is replaced.
            string inserted = _CR + markerText;
            editor.SelectedText = inserted;
            // The caret goes to the old position plus the inserted length, right after the
            // repeated marker on the new line.
            int caret = selBeg + inserted.Length;
            _SetCaret(editor, caret);
            return true;
        }

        #region " Apply list"

        private static void _ApplyListType(TextEditor editor, ApplyListData applyData)
        {
            // Falls back to inserting a new list item only when no existing line was changed.
            if (!_ApplyListTypeCore(editor, applyData)) {
                _InsertList(editor, applyData);
            }
        }

        /// <summary>
        /// Carries the target list type, the parsed document used to find the list at the caret,
        /// and the marker text shown for that type.
        /// </summary>
        private class ApplyListData
        {
            public ListType ListType
            {
                get;
                set;
            }

            public MarkdigDoc Document
            {
                get;
                set;
            }

            public string Display
            {
                get {
                    return ListMarker.GetDisplay(ListType);
                }
            }
        }

        /// <summary>
        /// Changes every line in the range; applied is on the right of ||, so later lines are still
        /// processed after the first success.
        /// </summary>
        private static bool _ApplyListTypeCore(TextEditor editor,
               ApplyListData applyData)
        {
            bool applied = false;
            var lines = _GetLineRange(editor, applyData);
            foreach (var line in lines) {
                applied = _ApplyListTypeToLine(editor, line, applyData) || applied;
            }

            if (applied) {
                // The caret is placed only after a change, at the position CaretIndex gives for
                // the first line's new text.
                _AdjustCaret(editor, lines, applyData.ListType);
            }

            return applied;
        }

        /// <summary>
        /// Get all lines at selection or those inside the same list.
        /// </summary>
        private static IEnumerable<DocumentLine> _GetLineRange(TextEditor editor,
               ApplyListData applyData)
        {
            // An empty selection means "the whole list at the caret"; otherwise every line touched
            // by the selection is used.
            Selection sel = editor.TextArea.Selection;
            if (sel.IsEmpty) {
                return _GetLineRangeByCaret(editor, applyData);
            }
            else {
                return _GetLineRangeBySelection(editor, sel);
            }
        }

        private static IEnumerable<DocumentLine> _GetLineRangeByCaret(
               TextEditor editor, ApplyListData applyData)
        {
            // Outside any list the range is empty, so _ApplyListTypeCore reports no change and a
            // new item is inserted.
            var list = applyData.Document.FindContainingList(editor.CaretOffset);
            if (list != null) {
                // Each offset in ChildPos is mapped to the document line that contains it.
                return ((IEnumerable<int>)(list.ChildPos)).Select<int, DocumentLine>((
                        int offset) => {
                    return editor.Document.GetLineByOffset(offset);
                }).ToArray();
            }
            return new List<DocumentLine>();
        }

        private static IEnumerable<DocumentLine> _GetLineRangeBySelection(
               TextEditor editor, Selection sel)
        {
            // Selection positions can be reversed when the user selects upwards, hence min and
            // max.
            int begLineNo = Math.Min(sel.StartPosition.Line, sel.EndPosition.Line);
            int endLineNo = Math.Max(sel.StartPosition.Line, sel.EndPosition.Line);
            DocumentLine begLine = _GetLine(editor, begLineNo);
            DocumentLine endLine = _GetLine(editor, endLineNo);
            List<DocumentLine> lines = new List<DocumentLine>();
            // Walks from the first line to the last one inclusive, and also stops at the end of
            // the document if endLine is never reached.
            for (DocumentLine line = begLine; line != null; line = line.NextLine) {
                lines.Add(line);
                if (line == endLine) {
                    break;
                }
            }
            return lines;
        }

        private static DocumentLine _GetLine(TextEditor editor, int lineno)
        {
            // Line numbers are 1-based, so 0 is not a real line and the caret's line is used
            // instead.
            if (lineno == 0) {
                return editor.CurrentLine();
            }
            return editor.Document.GetLineByNumber(lineno);
        }

        private static bool _ApplyListTypeToLine(TextEditor editor, DocumentLine line,
               ApplyListData applyData)
        {
            if (line == null) {
                return false;
            }
            LineData lineData = new LineData(editor, line);
            // Empty lines are skipped and do not count as changed, so an empty selection of blank
            // lines leads to inserting a new item.
            if (lineData.IsEmpty) {
                return false;
            }
            _ApplyListType(lineData, applyData);
            return true;
        }

        private static void _ApplyListType(LineData lineData, ApplyListData applyData)
        {
            // Applying the type a line already has removes its marker, so each command works as an
            // on/off toggle.
            if (lineData.ListType == applyData.ListType) {
                lineData.RemoveMarker();
            }
            else if (lineData.ListType == ListType.None) {
                // A plain line simply gets the display marker in front of it.
                lineData.InsertMarker(applyData.Display);
            }
            else {
                switch (applyData.ListType) {
                    case ListType.Bulleted:
                        _ApplyBulletedList(lineData);
                        break;

                    case ListType.Numbered:
                        _ApplyNumberedList(lineData);
                        break;

                    case ListType.Task:
                        _ApplyTaskList(lineData);
                        break;
                }
            }
        }

        /// <summary>
        /// Replaces the marker matched by the line's current type with the target display text. The
        /// target type itself never reaches here, because equal types are removed in
        /// _ApplyListType.
        /// </summary>
        private static void _ApplyBulletedList(LineData lineData)
        {
            switch (lineData.ListType) {
                case ListType.Numbered:
                    lineData.ReplaceMarker(ListMarker.NumberMarker,
                           ListMarker.BulletDisplay);
                    break;

                case ListType.Task:
                    lineData.ReplaceMarker(ListMarker.TaskMarker,
                           ListMarker.BulletDisplay);
                    break;
            }
        }

        private static void _ApplyNumberedList(LineData lineData)
        {
            switch (lineData.ListType) {
                case ListType.Bulleted:
                    lineData.ReplaceMarker(ListMarker.BulletMarker,
                           ListMarker.NumberDisplay);
                    break;

                case ListType.Task:
                    lineData.ReplaceMarker(ListMarker.TaskMarker,
                           ListMarker.NumberDisplay);
                    break;
            }
        }

        private static void _ApplyTaskList(LineData lineData)
        {
            switch (lineData.ListType) {
                case ListType.Bulleted:
                    lineData.ReplaceMarker(ListMarker.BulletMarker, ListMarker.TaskDisplay);
                    break;

                case ListType.Numbered:
                    lineData.ReplaceMarker(ListMarker.NumberMarker, ListMarker.TaskDisplay);
                    break;
            }
        }

        private static void _InsertList(TextEditor editor, ApplyListData applyData)
        {
            ListType listType = applyData.ListType;
            string markdown = _GetListMarkdown(editor, listType);
            // Inserts only when ListMarker produced text; the caret is then placed inside the new
            // item.
            if (markdown.HasValue()) {
                int offset = _InsertListCore(editor, markdown);
                _AdjustCaret(editor, listType, markdown, offset);
            }
        }

        private static string _GetListMarkdown(TextEditor editor, ListType listType)
        {
            int lead = _GetLeadingCount(editor);
            return ListMarker.GetListMarkdown(listType, lead, 3);
        }

        /// <summary>
        /// Get the leading spaces according to previous nearest list item.
        /// </summary>
        private static int _GetLeadingCount(TextEditor editor)
        {
            LineData prevLineData = new LineData(editor).PreviousLine;
            if (prevLineData == null) {
                return 0;
            }

            string prevLine = prevLineData.Text;
            // The indent is the text before the first character found by FirstCharIndex.
            int col = prevLine.FirstCharIndex();
            string leading = prevLine.Substring(0, col);
            int count = leading.Replace("\t", "    ").Length;

            if (prevLineData.ListType == ListType.None) {
                return count;
            }
            return count + 4;
        }

        private static int _InsertListCore(TextEditor editor, string markdown)
        {
            // FindInsertPosition picks the start of the caret's line or of the next line, so the
            // new item never splits existing text.
            int offset = FindInsertPosition(editor);
            editor.Select(offset, 0);
            editor.Document.Insert(offset, markdown);
            return offset;
        }

        private static void _AdjustCaret(TextEditor editor,
               IEnumerable<DocumentLine> lines, ListType listType)
        {
            var first = lines.FirstOrDefault();
            if (first == null) {
                return;
            }

            // Reads the first line's text after the change, so the caret offset matches the new
            // marker.
            string mk = editor.Document.GetText(first);
            _AdjustCaret(editor, listType, mk, first.Offset);
        }

        private static void _AdjustCaret(TextEditor editor, ListType listType,
               string markdown, int offset)
        {
            // CaretIndex gives the position inside the item's Markdown, relative to where that
            // Markdown starts.
            int adj = ListMarker.CaretIndex(markdown, listType);
            int caret = offset + adj;
            _SetCaret(editor, caret);
        }

        private static void _SetCaret(TextEditor editor, int caret)
        {
            // Negative positions are ignored and the caret stays where it is.
            if (caret >= 0) {
                editor.Select(caret, 0);
                editor.CaretOffset = caret;
            }
        }

        #endregion " Apply list"

        /// <summary>
        /// Moves the selected lines, or the caret line, up by one. It takes the line above them and
        /// reinserts it below them, which has the same effect.
        /// </summary>
        public static void MoveLineUp(this TextEditor editor)
        {
            // Remove selected line(s) and insert before preceding line.
            dynamic sel = _SelectChunkToMoveUp(editor);
            if (sel != null) {
                _MoveChunkUp(editor, sel.CurrentLine, sel.Chunk);
            }
        }

        private static dynamic _SelectChunkToMoveUp(TextEditor editor)
        {
            TextArea area = editor.TextArea;
            TextDocument doc = editor.Document;
            int currLineNo;
            DocumentLine chunk;
            Selection sel = area.Selection;
            if ((sel != null) && (sel.StartPosition.Line > 1)) {
                currLineNo = Math.Max(sel.StartPosition.Line, sel.EndPosition.Line);
                int beg = Math.Min(sel.StartPosition.Line, sel.EndPosition.Line);
                chunk = doc.GetLineByNumber(beg).PreviousLine;
            }
            else {
                currLineNo = area.Caret.Line;
                if (currLineNo == 1) {
                    return null;
                }
                chunk = doc.GetLineByNumber(currLineNo).PreviousLine;
            }

            return new {
                CurrentLine = currLineNo,
                Chunk = chunk
            };
        }

        private static void _MoveChunkUp(TextEditor editor, int currentLine,
               DocumentLine chunk)
        {
            TextArea area = editor.TextArea;
            TextDocument doc = editor.Document;
            // BeginChange and EndChange wrap the removal and the insert, so they form a single
            // undo step.
            editor.BeginChange();
            try {
                // TotalLength includes the line delimiter, so the line moves together with its
                // newline.
                string text = doc.GetText(chunk.Offset, chunk.TotalLength);
                doc.Remove(chunk.Offset, chunk.TotalLength);
                // Once the previous line is removed, lines shift up by one; when currentLine is
                // now past the end, the chunk is appended.
                int insert = (currentLine > doc.LineCount) ?
                                    doc.TextLength : doc.GetOffset(currentLine, 0);
                doc.Insert(insert, text);
                area.Caret.Line = currentLine - 1;
                area.Caret.BringCaretToView();
            }
            finally {
                editor.EndChange();
                // Redraw runs in finally, after EndChange, so the view is refreshed even if the
                // edit throws.
                _Redraw(editor);
            }
        }

        /// <summary>
        /// Moves the selected lines, or the caret line, down by one. It takes the line below them
        /// and reinserts it above them.
        /// </summary>
        public static void MoveLineDown(this TextEditor editor)
        {
            // Remove selected line(s) and insert after the following line.
            dynamic sel = _SelectChunkToMoveDown(editor);
            if (sel != null) {
                _MoveChunkDown(editor, sel.CurrentLine, sel.Chunk);
            }
        }

        private static dynamic _SelectChunkToMoveDown(TextEditor editor)
        {
            TextArea area = editor.TextArea;
            TextDocument doc = editor.Document;
            int currLineNo;
            DocumentLine chunk;
            Selection sel = area.Selection;
            // The selection branch also requires the selection to end before the last line,
            // because a next line is needed to swap with.
            if ((sel != null) && (sel.StartPosition.Line > 0) &&
                   (sel.EndPosition.Line < editor.LineCount)) {
                currLineNo = Math.Min(sel.StartPosition.Line,
                       sel.EndPosition.Line);
                int end = Math.Max(sel.StartPosition.Line, sel.EndPosition.Line);
                chunk = doc.GetLineByNumber(end).NextLine;
            }
            else {
                currLineNo = area.Caret.Line;
                // On the last line there is no following line, so nothing moves.
                if (currLineNo >= editor.LineCount) {
                    return null;
                }
                chunk = doc.GetLineByNumber(currLineNo).NextLine;
            }

            return new {
                CurrentLine = currLineNo,
                Chunk = chunk
            };
        }

        private static void _MoveChunkDown(TextEditor editor, int currentLine,
               DocumentLine chunk)
        {
            TextArea area = editor.TextArea;
            TextDocument doc = editor.Document;
            editor.BeginChange();
            try {
                string text = doc.GetText(chunk.Offset, chunk.TotalLength);
                doc.Remove(chunk.Offset, chunk.TotalLength);
                doc.Insert(doc.GetOffset(currentLine, 0), text);
                area.Caret.Line = currentLine + 1;
                area.Caret.BringCaretToView();
            }
            finally {
                editor.EndChange();
                _Redraw(editor);
            }
        }

        #endregion " List "

        public static void InsertBlockQuote(this TextEditor editor, int level = 1)
        {
            // Insert a block quote block or wrap the selection in one and add one "> "
            // to the n-th level.
            // The active line is used when nothing is selected, else the selection is
            // replaced by the block quote text.
            if (level <= 0) {
                return;
            }
            DocumentLine line = editor.Document.GetLineByOffset(editor.CaretOffset);
            if (line == null) {
                return;
            }

            int lineEndOffset = line.EndOffset;
            string sel = editor.SelectedText;
            int selBeg = editor.SelectionStart;
            int selEnd = editor.SelectionStart + editor.SelectionLength;
            // The marker is level copies of the delimiter's first character plus a space; with '>'
            // as that character, level 2 gives ">> ".
            string mk = new string(MarkdownDelimiter.BlockQuote[0], level) + " ";
            if (editor.SelectionLength == 0) {
                string code = Environment.NewLine + mk;
                // Without a selection a new line with the marker is inserted at the caret.
                // HandleEnterKey relies on this to continue a quote on Enter.
                editor.Document.Insert(selBeg, code);
                editor.Select(selBeg + code.Length, 0);
            }
            else {
                // A selection ending before the end of its line is followed by one more quoted
                // line, so the rest of the original line also stays inside the quote.
                if (selEnd < lineEndOffset) {
                    // Leading whitespace of the selection is trimmed so the text starts right
                    // after the marker.
                    string code = Environment.NewLine + mk + sel.TrimStart() + Environment.NewLine + mk;
                    editor.SelectedText = code;
                    // _CR_LENGTH steps over the leading newline, so the caret lands right after the
                    // quote marker on the new quoted line.
                    editor.Select(selBeg + mk.Length + _CR_LENGTH, 0);
                }
                else {
                    string code = Environment.NewLine + mk + sel.TrimStart() ;
                    editor.SelectedText = code;
                    // Same placement as above: the leading newline is _CR_LENGTH chars, followed by
                    // the marker.
                    editor.Select(selBeg + mk.Length + _CR_LENGTH, 0);
                }
            }
        }

        #region " Copy/Paste"

        public static void PasteRaw(this TextEditor editor)
        {
            ClipboardData clipboard = new ClipboardData();
            if (_PasteFilePaths(editor, clipboard)) {
                return;
            }
            // Only when the clipboard holds no file paths does the editor's normal paste run.
            editor.Paste();
        }

        public static void SmartPaste(this TextEditor editor, string basePath)
        {
            ClipboardData clipboard = new ClipboardData {
                BasePath = basePath
            };
            // Clipboard links and images are turned into Markdown relative to basePath; if there
            // are none, the normal paste runs.
            if (editor.InsertLink(clipboard)) {
                return;
            }
            editor.Paste();
        }

        private static bool _PasteFilePaths(this TextEditor editor,
               ClipboardData clipboard)
        {
            var paths = clipboard.FilePaths;
            if (paths != null) {
                string text;
                // A single path is pasted inline. Several paths go one per line, wrapped in
                // newlines so they form their own lines.
                if (paths.Count() == 1) {
                    text = paths.First();
                }
                else {
                    text = _CR + string.Join(_CR, paths) + _CR;
                }
                _PasteText(editor, text);
                return true;
            }
            return false;
        }

        private static void _PasteText(TextEditor editor, string text)
        {
            editor.SelectedText = text;
            // After pasting, the pasted paths are selected without the newlines around them.
            _AdjustSelection(editor, text);
        }

        private static void _AdjustSelection(TextEditor editor, string text)
        {
            int offset = editor.SelectionStart;
            int len = text.Length;
            // Example: "\r\nA\r\nB\r\n" is 8 characters. The selection starts 2 later and is 4
            // shorter, covering "A\r\nB".
            if (text.StartsWith(_CR)) {
                offset += _CR_LENGTH;
                len -= _CR_LENGTH;
            }
            if (text.EndsWith(_CR)) {
                len -= _CR_LENGTH;
            }
            editor.Select(offset, len);
        }

        #endregion " Copy/Paste"

        #region " Goto Commands "

        public static void GotoOffset(this TextEditor editor, int offset)
        {
            var doc = editor.Document;
            // The offset's line is used only to scroll it into view before the caret moves there.
            var dl = doc.GetLineByOffset(offset);
            if (dl == null) {
                return;
            }

            editor.ScrollToLine(dl.LineNumber);
            editor.CaretOffset = offset;
            editor.BeginFocus();
        }

        public static void GotoLine(this TextEditor editor, int line)
        {
            // Line numbers are clamped: 1 or less goes to the start, LineCount or more goes to the
            // end.
            if (line <= 1) {
                editor.GotoStart();
                return;
            }

            int lines = editor.Document.LineCount;
            if (line >= lines) {
                editor.GotoEnd();
                return;
            }

            _Goto(editor, line);
        }

        public static void GotoStart(this TextEditor editor)
        {
            _Goto(editor, 1);
        }

        public static void GotoEnd(this TextEditor editor)
        {
            _Goto(editor, editor.Document.LineCount);
        }

        private static void _Goto(TextEditor editor, int line)
        {
            editor.ScrollToLine(line);
            // Column 0 places the caret at the start of the line.
            editor.CaretOffset = editor.Document.GetOffset(line, 0);
            editor.TextArea.Caret.BringCaretToView();
            editor.BeginFocus();
        }

        public static void GotoPrevHeading(this TextEditor editor)
        {
            _GotoHeading(editor, next: false);
        }

        public static void GotoNextHeading(this TextEditor editor)
        {
            _GotoHeading(editor, next: true);
        }

        /// <summary>
        /// Matches a line starting with one to six '#' characters followed by something that is not
        /// '#'. A lone "#" line or a run of seven hashes is therefore skipped, while "#tag" counts.
        /// Multiline makes ^ match after every newline, and RightToLeft makes the search run
        /// backwards from the start offset.
        /// </summary>
        private static readonly Regex _PrevHeadingRegex
                                                 = new Regex("^#{1,6}[^#].*",
                                                       RegexOptions.Multiline
                                                       | RegexOptions.Compiled
                                                       | RegexOptions.RightToLeft);
        /// <summary>
        /// Same pattern searched forwards, used for the next heading.
        /// </summary>
        private static readonly Regex _NextHeadingRegex
                                                 = new Regex("^#{1,6}[^#].*",
                                                       RegexOptions.Multiline
                                                       | RegexOptions.Compiled);

        public static void _GotoHeading(TextEditor editor, bool next)
        {
            // The forward search starts after the selection's end, so a heading that is already
            // selected is skipped. The backward search starts at the selection's start, so matches
            // must end before it and the selected heading is also passed over.
            int offset = editor.SelectionStart + (next ? editor.SelectionLength : 0);
            var match = (next ? _NextHeadingRegex : _PrevHeadingRegex).Match(
                   editor.Text, offset);
            if (match.Success) {
                // The found heading line is selected and scrolled into view; with no match nothing
                // changes.
                editor.Select(match.Index, match.Length);
                var location = editor.Document.GetLocation(match.Index);
                editor.ScrollTo(location.Line, location.Column);
                editor.TextArea.Caret.BringCaretToView();
                editor.BeginFocus();
            }
        }

        public static void InsertSnippet(this TextEditor editor)
        {
            MessageBox.Show("InsertSnippet");
        }

        #endregion " Goto Commands "

        #region " Spelling "

        /// <summary>
        /// Public flag. When true, _GetOffset uses the caret instead of the mouse position for the
        /// context menu, and then clears it.
        /// </summary>
        public static bool AppsKeyDown;

        /// <summary>
        /// Adds spelling entries to a context menu. It returns false, leaving the menu untouched,
        /// when there is no provider, no text position, no error at that position, or the position
        /// is at the start or end of a line. Otherwise it adds bold suggestions, a separator when
        /// there are any, and then Ignore All and Add to Dictionary.
        /// </summary>
        public static bool AddSpellingSuggestions(this TextEditor editor,
               ContextMenu contextMenu,
               ISpellCheckProvider spellChecker,
               dynamic cmds)
        {
            if (spellChecker == null) {
                return false;
            }

            int offset = _GetOffset(editor);
            if (offset < 0) {
                return false;
            }

            TextSegment misspell = _GetMisspelled(spellChecker, offset);
            if (misspell == null) {
                return false;
            }

            DocumentLine line = editor.Document.GetLineByOffset(offset);
            // Offsets at a line boundary are rejected even when an error segment touches them.
            if ((offset == line.Offset) || (offset == line.EndOffset)) {
                return false;
            }

            // Add suggestion menu items.
            string word = _AddSuggestionMenuItems(editor, contextMenu, spellChecker,
                   cmds.CorrectSpellingErrorCommand, misspell);

            // Add ignore menu item.
            _AddIgnoreMenuItem(contextMenu, cmds, word);
            return true;
        }

        private static int _GetOffset(TextEditor editor)
        {
            int offset;
            // A menu opened from the keyboard (Apps key, or Shift+F10) uses the selection start; a
            // mouse-opened menu uses the point under the mouse.
            if (AppsKeyDown || _IsAlternateAppsKeyShortcut) {
                AppsKeyDown = false;
                offset = editor.SelectionStart;
            }
            else {
                var position = editor.GetPositionFromPoint(Mouse.GetPosition(editor));
                // A null position means the mouse is not over text, so -1 tells the caller to add
                // nothing.
                if (position == null) {
                    return -1;
                }
                offset = editor.Document.GetOffset(position.Value.Line,
                       position.Value.Column);
            }
            return offset;
        }

        private static bool _IsAlternateAppsKeyShortcut
        {
            get {
                return Keyboard.IsKeyDown(Key.F10) &&
                       (Keyboard.IsKeyDown(Key.LeftShift) ||
                        Keyboard.IsKeyDown(Key.RightShift));
            }
        }

        private static TextSegment _GetMisspelled(ISpellCheckProvider spellChecker,
               int offset)
        {
            // Query the spellchecker for all errors in the document and seek by
            // position.
            return spellChecker.ErrorSegments.FirstOrDefault(
                   segment => (segment.StartOffset <= offset)
                              && !(segment.EndOffset < offset));
        }

        private static string _AddSuggestionMenuItems(TextEditor editor,
               ContextMenu contextMenu,
               ISpellCheckProvider spellChecker,
               ICommand correctCommand,
               TextSegment misspelledSegment)
        {
            // Unlike the popup path, the text is not trimmed here; it goes both to the provider
            // and to the ignore items.
            string textToSpellcheck = editor.Document.GetText(misspelledSegment);
            IEnumerable<string> suggestions = spellChecker.Suggestions(textToSpellcheck);
            foreach (string suggestion in suggestions) {
                contextMenu.Items.Add(_AddSuggestionMenuItem(suggestion, misspelledSegment, correctCommand));
            }

            // Add a separator.
            if (suggestions.Count() > 0) {
                contextMenu.Items.Add(new Separator());
            }
            return textToSpellcheck;
        }

        private static MenuItem _AddSuggestionMenuItem(string header,
               TextSegment segment,
               ICommand correctCommand)
        {
            return new MenuItem {
                Header = header,
                FontWeight = FontWeights.Bold,
                Command = correctCommand,
                CommandParameter = new TextReplacement(header, segment)
            };
        }

        private static void _AddIgnoreMenuItem(ContextMenu contextMenu, dynamic cmds,
               string misspelledText)
        {
            // Add an "Ignore All" menu item.
            ItemCollection items = contextMenu.Items;
            items.Add(new MenuItem {
                Header = Nls.Spell_IgnoreAll,
                Command = cmds.IgnoreAllCommand,
                CommandParameter = misspelledText
            });

            // Add an "Add To Dictionary" menu item.
            items.Add(new MenuItem {
                Header = Nls.Spell_AddToDictionary,
                Command = cmds.AddToDictionaryCommand,
                CommandParameter = misspelledText
            });
        }

        /// <summary>
        /// Updates the text editor document based on the selected suggestion and the error's TextSegment.
        /// </summary>
        /// <param name="editor">The editor to update.</param>
        /// <param name="spellChecker">The editor's spell-checking provider.</param>
        /// <param name="suggestion">The selected suggestion used to update the document.</param>
        public static void CorrectSpellingError(this TextEditor editor,
               ISpellCheckProvider spellChecker,
               TextReplacement suggestion)
        {
            // ReplaceText replaces the segment and puts the caret right after the new text.
            editor.ReplaceText(suggestion);
        }

        public static void IgnoreSpellingError(this TextEditor editor,
               ISpellCheckProvider spellChecker, string word)
        {
            // The word is handed to the provider unchanged.
            spellChecker.Ignore(word);
        }

        public static void AddToDictionary(this TextEditor editor,
               ISpellCheckProvider spellChecker, string word)
        {
            spellChecker.AddToDictionary(word);
        }

        #endregion " Spelling "

        #region " Table "

        public static void InsertTable(this TextEditor editor, IViewService vs)
        {
            // Consolidate runs only after OK, before the markdown is built from the dialog's data;
            // focus returns to the editor either way.
            var dlgdata = new TableData();

            var dlg = new TableView {
                DataContext = dlgdata
            };

            if (vs.ShowDialog(dlg)) {
                dlgdata.Consolidate();
                _InsertTable(editor, dlgdata);
            }
            editor.BeginFocus();
        }

        private static void _InsertTable(TextEditor editor, TableData data)
        {
            var markdown = _CreateMarkdown(data);
            if (markdown != null) {
                _InsertTable(editor, markdown);
            }
        }

        private static string _CreateMarkdown(TableData data)
        {
            // With no columns there is no table and nothing is inserted.
            if (data.Cols < 1) {
                return null;
            }

            int rows = data.Rows;
            string hdr1 = "|";
            string hdr2 = "|";
            string line = "|";
            string dashes = new string('-', 6);
            // Example: columns A (Left) and B (no alignment) with one row give "|A|B|",
            // "|:------|------|" and "|||". Each header row gets one cell per column, and colons
            // mark left, centre or right alignment.
            foreach (var col in data.Columns) {
                hdr1 += (col.Header ?? string.Empty) + "|";
                switch (col.Alignment) {
                    case Alignment.Left:
                        hdr2 += ":" + dashes + "|";
                        break;

                    case Alignment.Middle:
                        hdr2 += ":" + dashes + ":|";
                        break;

                    case Alignment.Right:
                        hdr2 += dashes + ":|";
                        break;

                    default:
                        hdr2 += dashes + "|";
                        break;
                }

                // Body rows hold empty cells: one extra '|' per column after the leading one.
                line += "|";
            }

            var lines = new List<string>();
            lines.Add(hdr1);
            lines.Add(hdr2);

            for (int i = 0; i < rows; i++) {
                lines.Add(line);
            }

            // The leading newline starts the table on its own line, and the trailing blank line
            // ends it.
            return _CR + String.Join(_CR, lines) + _CR + _CR;
        }

        private static void _InsertTable(TextEditor editor, string markdown)
        {
            int offset = FindInsertPosition(editor);
            editor.Select(offset, 0);
            editor.Document.Insert(offset, markdown);
            // Offset + 2 + 1 steps over the leading newline and the first '|', so in the example
            // above the caret lands before "A" in the first header cell.
            editor.CaretOffset = offset + _CR_LENGTH + 1;
        }

        #endregion " Table "

        #region " Zoom "

        /// <summary>
        /// Zoom percentages indexed by ZoomRatio values; index 2 is 100%, and ZoomRatio.MAX is the
        /// last index.
        /// </summary>
        private static readonly int[] sZoomRatio = new[] {
            50,
            75,
            100,
            125,
            150,
            175,
            200,
            250,
            300,
            400
        };

        public static int ZoomPercentage(this TextEditor editor, ZoomRatio ratio)
        {
            int index = (int)ratio;
            if ((index >= 0) && (index < sZoomRatio.Length)) {
                return sZoomRatio[index];
            }
            // Any ratio outside the table reports 100%.
            return 100;
        }

        public static ZoomRatio IncreaseFontSize(this TextEditor editor,
               double fontsize, ZoomRatio currRatio)
        {
            var next = _NextRatio(currRatio, increase: true);
            // The new size is always computed from the base font size passed in, never from the
            // current size, so repeated zooming does not compound.
            return editor.ChangeFontSize(fontsize, next);
        }

        public static ZoomRatio DecreaseFontSize(this TextEditor editor,
               double fontsize, ZoomRatio currRatio)
        {
            var next = _NextRatio(currRatio, increase: false);
            return editor.ChangeFontSize(fontsize, next);
        }

        public static ZoomRatio ChangeFontSize(this TextEditor editor,
               double fontsize, ZoomRatio ratio)
        {
            // Example: base 12 with ratio index 4 (150%) gives 12 × 150 / 100 = 18. The ratio must
            // be within the table; _NextRatio keeps it there.
            int zoompct = sZoomRatio[(int)ratio];
            editor.FontSize = (fontsize * zoompct) / 100.0;
            return ratio;
        }

        public static void RestoreFontSize(this TextEditor editor, double fontsize)
        {
            editor.FontSize = fontsize;
        }

        /// <summary>
        /// Steps one entry up or down and clamps at both ends: decreasing from Z50 stays at Z50,
        /// and increasing from Z400 (index 9 + 1 = 10) stays at Z400.
        /// </summary>
        private static ZoomRatio _NextRatio(ZoomRatio ratio, bool increase)
        {
            int rindex = (int)ratio;
            rindex += (increase ? 1 : -1);
            if (rindex < 0) {
                return ZoomRatio.Z50;
            }
            // ZoomRatio.MAX (9) is the last index in sZoomRatio, so any change to the table has to
            // update the enum.
            if (rindex > (int)ZoomRatio.MAX) {
                return ZoomRatio.Z400;
            }

            return (ZoomRatio)rindex;
        }

        #endregion " Zoom "

        #region " Toggle"

        /// <summary>
        /// Every toggle fills a ToggleData. Test says whether the selection or caret is inside that
        /// kind of span, Query returns the span itself, and Quote (plus an optional Quote2) is the
        /// delimiter text passed to the string helpers.
        /// </summary>
        public static void ToggleStrongEmphasis(this TextEditor editor)
        {
            ToggleData tdata = new ToggleData {
                Selection = editor.SelectedText,
                Test = context => (context.StrongEmphasis != null),
                Query = context => context.StrongEmphasis,
                Quote = MarkdownDelimiter.StrongEmphasis,
                Quote2 = MarkdownDelimiter.StrongEmphasis2
            };
            editor._Toggle(tdata);
        }

        public static void ToggleEmphasis(this TextEditor editor)
        {
            ToggleData tdata = new ToggleData {
                Selection = editor.SelectedText,
                Test = context => (context.Emphasis != null),
                Query = context => context.Emphasis,
                Quote = MarkdownDelimiter.Emphasis,
                Quote2 = MarkdownDelimiter.Emphasis2
            };
            editor._Toggle(tdata);
        }

        public static void ToggleInsertion(this TextEditor editor)
        {
            ToggleData tdata = new ToggleData {
                Selection = editor.SelectedText,
                Test = context => (context.Insertion != null),
                Query = context => context.Insertion,
                Quote = MarkdownDelimiter.Insertion
            };
            editor._Toggle(tdata);
        }

        public static void ToggleStrikethrough(this TextEditor editor)
        {
            ToggleData tdata = new ToggleData {
                Selection = editor.SelectedText,
                Test = context => (context.Strikethrough != null),
                Query = context => context.Strikethrough,
                Quote = MarkdownDelimiter.Strikethrough,
                Quote2 = ""
            };
            editor._Toggle(tdata);
        }

        public static void ToggleCodeSpan(this TextEditor editor)
        {
            ToggleData tdata = new ToggleData {
                Selection = editor.SelectedText,
                Test = context => (context.CodeSpan != null),
                Query = context => context.CodeSpan,
                Quote = MarkdownDelimiter.CodeSpan,
            };
            editor._Toggle(tdata);
        }

        public static void ToggleMarkedText(this TextEditor editor)
        {
            ToggleData tdata = new ToggleData {
                Selection = editor.SelectedText,
                Test = context => (context.MarkedText != null),
                Query = context => context.MarkedText,
                Quote = MarkdownDelimiter.MarkedText,
            };
            editor._Toggle(tdata);
        }

        private static void _Toggle(this TextEditor editor, ToggleData data)
        {
            // With selected text the selection is rewritten; with only a caret, either an empty
            // delimiter pair is inserted or the span around the caret is unwrapped.
            if (data.HasSelection) {
                _ToggleWithSelection(editor, data);
            }
            else {
                _ToggleWithInsertionPoint(editor, data);
            }
        }

        private static void _ToggleWithSelection(this TextEditor editor,
               ToggleData data)
        {
            var context = editor.QuerySelectionContext();
            // Which string helper rewrites the selection depends on whether it already lies inside
            // that kind of span.
            if (data.Test(context)) {
                editor.SelectedText = data.Selection.SurroundWith(data.Quote);
            }
            else {
                editor.SelectedText = data.Selection.SurroundWithIf(data.Quote,
                       data.Quote2);
            }
        }

        private static void _ToggleWithInsertionPoint(this TextEditor editor,
               ToggleData data)
        {
            var context = editor.QuerySelectionContext();
            var item = data.Query(context);
            if (item == null) {
                // No span at the caret: a delimiter pair is inserted and the caret is stepped back
                // by QuoteLength, leaving it between the two delimiters, ready to type.
                editor.Document.Insert(editor.TextArea.Caret.Offset,
                       data.Quote + data.Quote);
                editor.TextArea.Caret.Offset -= data.QuoteLength;
            }
            else {
                // Inside a span, the whole span is selected and replaced by its text with the
                // delimiters removed.
                editor.Select(item.StartOffset, item.Length);
                editor.SelectedText = editor.SelectedText.UnsurroundWith(data.Quote,
                       data.Quote2);
            }
        }

        #endregion " Toggle"

        #endregion " Inserting "

        #region " Api "

        #region " Query "

        /// <summary>
        /// Get the document line where the caret is.
        /// </summary>
        public static DocumentLine CurrentLine(this TextEditor editor)
        {
            return editor.Document.GetLineByOffset(editor.CaretOffset);
        }

        public static MarkdigHighlightingColorizer GetMarkdigColorizer(this TextEditor editor)
        {
            // The colorizer is expected to be the last line transformer; if something else is
            // last, the cast gives null and the query methods return empty results.
            return editor.TextArea.TextView.LineTransformers.Last()
                   as MarkdigHighlightingColorizer;
        }

        public static RangeContext QuerySelectionContext(this TextEditor editor)
        {
            var colorizer = editor.GetMarkdigColorizer();
            // Without a colorizer an empty RangeContext is returned, so callers see no quote, list
            // or heading and take their plain paths.
            if (colorizer == null) {
                return new RangeContext();
            }

            var currLine = editor.CurrentLine();
            int begOffset = editor.SelectionStart;
            int endOffset = editor.SelectionStart + editor.SelectionLength;
            // The caret's line and the selection bounds are passed, so the context describes the
            // selected range.
            return colorizer.QueryRangeContext(currLine, begOffset, endOffset);
        }

        public static RangeContent QuerySelectionContent(this TextEditor editor)
        {
            var colorizer = editor.GetMarkdigColorizer();
            if (colorizer == null) {
                // Same fallback as QuerySelectionContext: an empty RangeContent when no colorizer
                // is present.
                return new RangeContent();
            }

            var currLine = editor.CurrentLine();
            int begOffset = editor.SelectionStart;
            int endOffset = editor.SelectionStart + editor.SelectionLength;
            return colorizer.QueryRangeContent(currLine, begOffset, endOffset);
        }

        public static RangeContext QuerySelectionContext(this TextEditor editor,
               DocumentLine line)
        {
            var colorizer = editor.GetMarkdigColorizer();
            if ((colorizer == null) || (line == null)) {
                return new RangeContext();
            }

            // A zero-width range at the start of the given line, for asking about a line without
            // touching the selection.
            int begOffset = line.Offset;
            int endOffset = line.Offset;
            return colorizer.QueryRangeContext(line, begOffset, endOffset);
        }

        #endregion " Query "

        #region " Type "

        public static void Type(this TextEditor editor, string s)
        {
            // The span is the current selection, or zero-length at the caret, so the text replaces
            // the selection or is inserted there.
            TextSegment span = new TextSegment {
                StartOffset = editor.SelectionStart,
                Length = editor.SelectionLength
            };
            editor.ReplaceText(span, s);
        }

        public static void ReplaceText(this TextEditor editor,
               TextReplacement replacement)
        {
            editor.ReplaceText(replacement.Location, replacement.Value);
        }

        public static void ReplaceText(this TextEditor editor, TextSegment seg,
               string val)
        {
            editor.Document.Replace(seg, val);
            // Example: replacing offsets 4–8 with "word" (4 characters) clears the selection and
            // puts the caret at 4 + 4 = 8.
            int insEnd = seg.StartOffset + val.Length;
            editor.Select(insEnd, 0);
            editor.CaretOffset = insEnd;
        }

        #endregion " Type "

        #region " Word "

        public static TextSegment GetWordSegmentAt(this TextEditor editor)
        {
            // The selection start is used when text is selected, otherwise the caret.
            int offset = (editor.SelectionLength > 0)
                   ? editor.SelectionStart : editor.CaretOffset;
            return editor.GetWordSegmentAt(offset);
        }

        /// <summary>
        /// Get the word at given offset in a text editor.
        /// </summary>
        /// <param name="editor"> A text editor. </param>
        /// <param name="offset"> The offset where the word is retrieved. </param>
        /// <returns> The segment of a word. </returns>
        public static TextSegment GetWordSegmentAt(this TextEditor editor, int offset)
        {
            TextSegment seg = new TextSegment();
            TextDocument doc = editor.Document;
            // At the end of the text the offset steps back one, so the last word can still be
            // found; in an empty document it becomes -1 and an empty segment is returned.
            if (offset >= doc.TextLength) {
                offset--;
            }
            if (offset < 0) {
                return seg;
            }

            // Word borders come from AvalonEdit's WordBorder caret mode. Example: in "hello world"
            // at offset 2, backward gives 0 and forward gives 5, so the segment is "hello"; -1
            // from either side means no border was found.
            int wordBeg = TextUtilities.GetNextCaretPosition(doc, offset,
                   LogicalDirection.Backward,
                   CaretPositioningMode.WordBorder);
            int wordEnd = TextUtilities.GetNextCaretPosition(doc, offset,
                   LogicalDirection.Forward,
                   CaretPositioningMode.WordBorder);
            if ((wordEnd == -1) || (wordBeg == -1)) {
                return seg;
            }

            // Whitespace under the offset means there is no word there, so the segment stays
            // empty.
            if (string.IsNullOrWhiteSpace(doc.GetText(offset, 1))) {
                return seg;
            }

            seg.StartOffset = wordBeg;
            seg.EndOffset = wordEnd;
            return seg;
        }

        public static string GetWordAt(this TextEditor editor, int offset)
        {
            var segment = editor.GetWordSegmentAt(offset);
            if (segment.Length == 0) {
                return string.Empty;
            }
            return editor.Document.GetText(segment);
        }

        public static void SelectWordAt(this TextEditor editor, int offset)
        {
            // Nothing is selected when the offset is outside the text or not on a word character.
            if ((offset < 0) || (offset >= editor.Document.TextLength)
                   || !IsWordPart(editor.Document.GetCharAt(offset))) {
                return;
            }
            int begin = offset;
            int end = offset;
            TextDocument doc = editor.Document;
            // Grows both ways over IsWordPart characters. Example: in "a *foo_1* b" at offset 4
            // the range is 2–8, so Select(2, 7) selects "*foo_1*".
            while (begin > 0 && IsWordPart(doc.GetCharAt(begin - 1))) {
                begin--;
            }
            while (end < doc.TextLength - 1 && IsWordPart(doc.GetCharAt(end + 1))) {
                end++;
            }
            editor.Select(begin, end - begin + 1);
        }

        /// <summary>
        /// Check whether the given character can be part of a word. An
        /// asterisk(*) is a
        /// part of a word because it is used in placeholder text or editable text.
        /// </summary>
        private static bool IsWordPart(char ch)
        {
            // '*' counts as part of a word here, unlike GetWordSegmentAt, which uses AvalonEdit's
            // own word borders.
            return (char.IsLetterOrDigit(ch) || (ch == '_') || ch == '*');
        }

        #endregion " Word "

        #region " Misc "

        public static int FindInsertPosition(TextEditor editor)
        {
            DocumentLine line = editor.Document.GetLineByOffset(editor.CaretOffset);
            int offset = line.Offset;
            // A caret in the first half of the line (or exactly in the middle) gives the line
            // start, and one in the second half gives the start of the next line. Example: in
            // "abcdef" at offset 0, caret 4 > 3 gives 6 + 2 = 8. On the last line DelimiterLength
            // is 0, so this is the end of the text.
            if (editor.CaretOffset > line.Offset + (line.Length / 2)) {
                offset = line.EndOffset + line.DelimiterLength;
            }
            return offset;
        }

        private static void _Redraw(TextEditor editor)
        {
            // Redraw at ApplicationIdle priority, so the view is redrawn after the other pending
            // work is done.
            editor.TextArea.TextView.Redraw(
                DispatcherPriority.ApplicationIdle);
        }

        #endregion " Misc "

        #endregion " Api "
    }
}
