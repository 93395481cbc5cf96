/*
 * Marks misspelled words in an AvalonEdit editor through an ISpellingService and a background
 * renderer that draws whatever segment collection it holds. Initialize attaches the renderer and a
 * handler for visual-line changes, and OnSettingChanged must set Setting before any check runs,
 * because every line check reads it. While enabled, each change of the visible lines clears the
 * marks and rechecks only the visible document lines. While disabled, the renderer holds a
 * document-bound collection that FindAllErrors fills in one pass over the whole document. Each
 * line goes through _SpellCheckLine, _SpellCheckText and _SpellCheckWord, which report error
 * segments through a collect callback chosen by the caller.
 */
namespace DalveRo.MD {
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Text;
   using System.Text.RegularExpressions;
   using DalveRo.Kit.Extensions;
   using ICSharpCode.AvalonEdit;
   using ICSharpCode.AvalonEdit.Document;
   using ICSharpCode.AvalonEdit.Rendering;

   public class SpellCheckProvider : ISpellCheckProvider {
      private const StringComparison IgnoreCase = StringComparison.InvariantCultureIgnoreCase;
      private ISpellingService fService;
      private SpellCheckBackgroundRenderer fBackgroundRender;
      /// <summary>
      /// Plain collection shown while enabled; it is cleared and refilled on every visual-line
      /// change, so its offsets never need to follow edits.
      /// </summary>
      private TextSegmentCollection<TextSegment> fErrorSegments;
      /// <summary>
      /// Built on the editor's document in Initialize, so AvalonEdit moves its segments as text is
      /// edited and a full-document result stays aligned while checking is disabled.
      /// </summary>
      private TextSegmentCollection<TextSegment> fTrackingErrorSegments;
      private TextEditor fEditor;
      private bool fIsEnabled;

      public SpellCheckProvider(ISpellingService spellingService) {
         fService = spellingService;
         fBackgroundRender = new SpellCheckBackgroundRenderer();
      }

      public void Initialize(TextEditor editor) {
         fEditor = editor;
         fErrorSegments = new TextSegmentCollection<TextSegment>();
         fTrackingErrorSegments = new TextSegmentCollection<TextSegment>(editor.Document);
         fEditor.TextArea.TextView.BackgroundRenderers.Add(fBackgroundRender);
         fEditor.TextArea.TextView.VisualLinesChanged += TextViewVisualLinesChanged;
      }

      /// <summary>
      /// Detaches from the editor only if Initialize ran, then drops every reference; after this
      /// the ?. calls below fall back to empty results.
      /// </summary>
      public void Dispose() {
         if (fEditor != null) {
            fEditor.TextArea.TextView.BackgroundRenderers.Remove(fBackgroundRender);
            fEditor.TextArea.TextView.VisualLinesChanged -= TextViewVisualLinesChanged;
            fErrorSegments.Clear();
            fTrackingErrorSegments.Clear();
         }
         fService = default(ISpellingService);
         fBackgroundRender = default(SpellCheckBackgroundRenderer);
         fErrorSegments = default(TextSegmentCollection<TextSegment>);
         fTrackingErrorSegments = default(TextSegmentCollection<TextSegment>);
         fEditor = default(TextEditor);
      }

      /// <summary>
      /// The IsEnabled setter only rebinds the renderer when the value changes. On a first call
      /// that leaves IsEnabled false, the renderer would still have no collection, so the check
      /// below binds the tracking collection.
      /// </summary>
      public void OnSettingChanged(SpellCheckSetting setting) {
         Setting = setting;
         fService.OnSettingChanged(setting);
         IsEnabled = Setting.IsEnabled;
         if (fBackgroundRender.ErrorSegments == default(TextSegmentCollection<TextSegment>)) {
            _UpdateBackgroundRender();
         }
      }

      public void OnThemeChanged(Theme theme) {
         fBackgroundRender.OnThemeChanged(theme);
      }

      public bool IsEnabled {
         get { return fIsEnabled; }
         set {
            if (fIsEnabled != value) {
               fIsEnabled = value;
               _UpdateBackgroundRender();
            }
         }
      }

      /// <summary>
      /// Reads whichever collection the renderer is showing at the moment.
      /// </summary>
      public bool HasError {
         get { return ErrorSegments.FirstOrDefault() != null; }
      }

      public void Clear() {
         fBackgroundRender?.ErrorSegments?.Clear();
      }

      public IEnumerable<TextSegment> ErrorSegments {
         get { return fBackgroundRender?.ErrorSegments ?? Enumerable.Empty<TextSegment>(); }
      }

      public IEnumerable<string> Suggestions(string word) {
         return fService?.Suggestions(word) ?? Enumerable.Empty<string>();
      }

      public bool HasThesaurus {
         get { return fService?.HasThesaurus ?? false; }
      }
      public IEnumerable<string> Synonyms(string word) {
         return fService?.Synonyms(word) ?? Enumerable.Empty<string>();
      }

      public void Ignore(string word) {
         fService?.Ignore(word);
      }

      public void AddToDictionary(string word) {
         fService?.AddToDictionary(word);
      }

      public IEnumerable<string> Languages {
         get { return fService?.Languages ?? new string[0]; }
      }

      public SpellCheckSetting Setting { get; private set; }

      /// <summary>
      /// Searches from the selection start when text is selected, otherwise from the caret, and
      /// wraps to the document start when nothing is found after that point. For example, with the
      /// caret at 500 and the only error at 40, the first search returns null and the second
      /// returns the segment at 40.
      /// </summary>
      public TextSegment FindOneError() {
         if (fEditor == null) {
            return null;
         }
         TextSegment result = null;
         if (fEditor != null) {
            if (fEditor.SelectionLength > 0) {
               result = FindErrorAfter(fEditor.SelectionStart);
            } else {
               result = FindErrorAfter(fEditor.CaretOffset);
            }
            if (result == null) {
               result = FindErrorAfter(0);
            }
         }
         return result;
      }

      /// <summary>
      /// Checks lines into a scratch collection that the renderer never shows. The callback keeps
      /// only segments ending after offset, so earlier errors on the same line are dropped: with
      /// offset 10 and errors at 2–5 and 12–15, only 12–15 is kept.
      /// </summary>
      public TextSegment FindErrorAfter(int offset) {
         if (fEditor == null) {
            return default(TextSegment);
         }
         var errorSegments = new TextSegmentCollection<TextSegment>();
         Action<TextSegment> collect = (textSegment) => {
            if (textSegment.EndOffset > offset) {
               errorSegments.Add(textSegment);
            }
         };
         _SpellCheckAfter(offset, errorSegments, collect);
         return errorSegments.FirstOrDefault();
      }

      /// <summary>
      /// Runs only while disabled, when the renderer shows the tracking collection. It clears that
      /// collection and checks every line, and the per-line limits still apply.
      /// </summary>
      public void FindAllErrors() {
         if (IsEnabled) {
            return;
         }
         Action<TextSegment> collect = (textSegment) => {
            fBackgroundRender.ErrorSegments.Add(textSegment);
         };
         _SpellCheckAll(collect);
      }

      /// <summary>
      /// Does a full pass only while disabled and only if no marks exist yet. Because the tracking
      /// collection follows edits, one pass stays valid, while a document with no errors is checked
      /// again on every call.
      /// </summary>
      public void EnsureCheckOnce() {
         if (!IsEnabled) {
            if (ErrorSegments?.FirstOrDefault() == null) {
               FindAllErrors();
            }
         }
      }

      /// <summary>
      /// Rebuilds the marks each time the set of visible lines changes, but only while enabled.
      /// </summary>
      private void TextViewVisualLinesChanged(object sender, EventArgs e) {
         if (IsEnabled) {
            _SpellCheckVisualLines();
         }
      }

      private void _SpellCheckVisualLines() {
         _ClearErrors();
         Action<TextSegment> collect = (textSegment) => {
            fBackgroundRender.ErrorSegments.Add(textSegment);
         };
         // One visual line can cover several document lines when text is folded. The loop walks
         // NextLine from the first line and stops at the last one, or at the end of the document.
         foreach (VisualLine visualLine in fEditor.TextArea.TextView.VisualLines) {
            var main = visualLine.FirstDocumentLine;
            var end = visualLine.LastDocumentLine;
            for (; main != null; main = main.NextLine) {
               _SpellCheckLine(main, collect);
               if(main == end) {
                  break;
               }
            }
         }
      }

      /// <summary>
      /// A line qualifies when its end, Offset plus Length, is at or after offset, so the line that
      /// contains offset is included. errorSegments must be the collection the callback fills, or
      /// the early stop never triggers.
      /// </summary>
      private void _SpellCheckAfter(int offset, TextSegmentCollection<TextSegment> errorSegments, Action<TextSegment> collect) {
         foreach (var line in fEditor.Document.Lines) {
            if (line.Offset + line.Length >= offset) {
               _SpellCheckLine(line, collect);
               if (errorSegments.Count > 0) {
                  break;
               }
            }
         }
      }

      /// <summary>
      /// Clears the collection the renderer currently shows before checking, so marks from earlier
      /// passes are dropped.
      /// </summary>
      private void _SpellCheckAll(Action<TextSegment> collect) {
         _ClearErrors();
         foreach (var line in fEditor.Document.Lines) {
            _SpellCheckLine(line, collect);
         }
      }

      private void _SpellCheckLine(DocumentLine line, Action<TextSegment> collect) {
         if (line == null) {
            return;
         }
         // With IgnoreCodeBlocks set, a line that the selection context places inside a fenced
         // code block is skipped entirely.
         if (Setting.IgnoreCodeBlocks) {
            var context = EditorExtensions.QuerySelectionContext(fEditor, line);
            var codeBlock = context?.FencedCodeBlock;
            if (codeBlock != null) {
               return;
            }
         }
         var text = fEditor.Document.GetText(line);
         if (!text.HasValue()) {
            return;
         }
         // A line matching CodeBlockTest is also skipped, unless its first non-white character is
         // '-', '*' or a digit; such lines are still checked.
         if (Setting.IgnoreCodeBlocks && SpellingTest.CodeBlockTest.IsMatch(text)) {
            var first = text.FirstOrDefault(c => !char.IsWhiteSpace(c));
            if (first != '-' && first != '*' && !char.IsDigit(first)) {
               return;
            }
         }
         _SpellCheckText(text, line.Offset, collect);
      }

      /// <summary>
      /// URIs, Markdown links and, when the settings ask, markup tags and inline code are
      /// overwritten with spaces rather than removed. Match indexes in cleaned therefore stay equal
      /// to positions in the line, and lineOffset plus the index lands on the document text.
      /// Returns the number of errors reported.
      /// </summary>
      private int _SpellCheckText(string original, int lineOffset, Action<TextSegment> collect) {
         var cleaned = SpellingTest.QuotesTest.Replace(original, "'");
         // The same builder is passed to every _Clean call, so blanked spans add up, and each pass
         // matches against the previous pass's output.
         var working = new StringBuilder(cleaned);
         cleaned = _Clean(cleaned, SpellingTest.UriTest, working);
         cleaned = _Clean(cleaned, SpellingTest.MarkdownUriTest, working);
         if (Setting.IgnoreMarkupTags) {
            cleaned = _Clean(cleaned, SpellingTest.MarkupTagTest, working);
         }
         if (Setting.IgnoreCodeBlocks) {
            cleaned = _Clean(cleaned, SpellingTest.InlineCodeTest, working);
         }
         var testWords = SpellingTest.SimpleWordTest.Matches(cleaned).Cast<Match>().Where(m => !string.IsNullOrWhiteSpace(m.Value)).ToArray();
         int errorCount = 0;
         foreach (var test in testWords) {
            // Stops once ErrorPerLineLimit misspellings are reported: with a limit of 3 and five
            // wrong words, only the first three are marked.
            if (errorCount >= Setting.ErrorPerLineLimit) {
               break;
            }
            var word = test.Value;
            var pos = test.Index; 
            // Words longer than WordLengthLimit are neither checked nor counted. Only a false
            // result counts; a null result means the word was skipped.
            if ((test.Value.Length <= Setting.WordLengthLimit)
               && (_SpellCheckWord(word, pos, lineOffset, collect) == false)) {
               errorCount++;
            }
         }
         return errorCount;
      }

      /// <summary>
      /// Returns null for a skipped word: a single character, an all-caps word when IgnoreAllCaps
      /// is set, or a word with a digit when IgnoreWordsWithDigits is set. Otherwise it returns the
      /// service's verdict and reports a segment covering the trimmed word when that verdict is
      /// false.
      /// </summary>
      private bool? _SpellCheckWord(string word, int pos, int lineOffset, Action<TextSegment> collect) {
         if (word.Length == 1) {
            return null;
         }
         if (Setting.IgnoreAllCaps) {
            // Every character must be upper case, so a word such as "AB'" is still checked.
            if (word.All(c => char.IsUpper(c))) {
               return null;
            }
         }
         if (Setting.IgnoreWordsWithDigits && Regex.Match(word, @"\d").Success) {
            return null;
         }
         // Example: the word 'hello' with its quotes, at pos 3 on a line starting at offset 100,
         // trims to hello; IndexOf gives 1, so the segment starts at 104 with length 5.
         var target = word.Trim('\'', '_', '-');
         var start = lineOffset + pos + word.IndexOf(target);
         var result = fService.Check(target);
         if (result == false) {
            collect(new TextSegment { StartOffset = start, Length = target.Length });
         }
         return result;
      }

      /// <summary>
      /// Overwrites each match with spaces in work without changing its length, and limit keeps
      /// writes inside the builder. A match at index 4 of length 6 blanks positions 4 to 9. Returns
      /// the whole builder text.
      /// </summary>
      private string _Clean(string original, Regex regex, StringBuilder work) {
         var limit = work.Length;
         var matches = regex.Matches(original);
         foreach (var match in matches.Cast<Match>()) {
            var pos = match.Index;
            var length = match.Value.Length;
            while ((length-- > 0) && (pos < limit)) {
               work[pos++] = ' ';
            }
         }
         return work.ToString();
      }

      private void _SpellCheckVisualLinesOld() {
         _ClearErrors();
         Action<TextSegment> collect = (textSegment) => {
            fBackgroundRender.ErrorSegments.Add(textSegment);
         };
         foreach (VisualLine visualLine in fEditor.TextArea.TextView.VisualLines) {
            int start = visualLine.FirstDocumentLine.Offset;
            int len = visualLine.LastDocumentLine.EndOffset - start;
            var text = fEditor.Document.GetText(start, len);
            int doclineOffset = visualLine.FirstDocumentLine.Offset;
            _SpellCheckTextOld(text, doclineOffset, collect);
         }
      }

      private void _SpellCheckLineOld(DocumentLine line, Action<TextSegment> collect) {
         if (line == null) {
            return;
         }
         var originalText = fEditor.Document.GetText(line);
         if (!originalText.HasValue()) {
            return;
         }
         _SpellCheckTextOld(originalText, line.Offset, collect);
      }

      private void _SpellCheckTextOld(string originalText, int doclineOffset, Action<TextSegment> collect) {
         originalText = SpellingTest.QuotesTest.Replace(originalText, "'");
         var text = originalText;
         text = SpellingTest.UriTest.Replace(text, "");
         text = SpellingTest.MarkdownUriTest.Replace(text, "");
         if (_SkipCheck()) {
            return;
         }
         if (Setting.IgnoreCodeBlocks && SpellingTest.CodeBlockTest.IsMatch(originalText)) {
            var first = originalText.FirstOrDefault(c => !char.IsWhiteSpace(c));
            if (first != '-' && first != '*' && !char.IsDigit(first)) {
               text = "";
            }
         }
         if (Setting.IgnoreMarkupTags) {
            text = SpellingTest.MarkupTagTest.Replace(text, "");
         }
         if (Setting.IgnoreCodeBlocks) {
            text = SpellingTest.InlineCodeTest.Replace(text, "");
         }
         var words = SpellingTest.WordDelimiterTest.Split(text).Where(s => !string.IsNullOrEmpty(s));
         if (Setting.IgnoreAllCaps) {
            words = words.Where(w => w != w.ToUpper()).ToArray();
         }
         if (Setting.IgnoreWordsWithDigits) {
            words = words.Where(w => !Regex.Match(w, @"\d").Success).ToArray();
         }
         int toleranceCount = 0;
         int previousOffset = 0;
         foreach (var wordAndSeparators in words) {
            if (toleranceCount >= Setting.ErrorPerLineLimit) {
               break;
            }
            var word = wordAndSeparators.Trim('\'', '_', '-');
            int index = originalText.IndexOf(word, previousOffset, IgnoreCase);
            int offset = doclineOffset + index;
            if (!fService.Check(word)) {
               bool doSpell = true;
               if (Setting.IgnoreAllCaps) {
                  var origin = originalText.Substring(index, wordAndSeparators.Length);
                  doSpell = origin != origin.ToUpper();
               }
               if (doSpell) {
                  TextSegment error = new TextSegment { StartOffset = offset, Length = wordAndSeparators.Length };
                  collect.Invoke(error);
                  toleranceCount++;
               }
            }
            previousOffset = originalText.IndexOf(wordAndSeparators, previousOffset, IgnoreCase) + wordAndSeparators.Length;
         }
      }

      private bool _SkipCheck() {
         return false;
      }

      private bool _IsValid {
         get { return fEditor != null && fEditor.TextArea.TextView.VisualLinesValid; }
      }

      /// <summary>
      /// Clears the collection shown so far before switching, so marks from the previous mode
      /// disappear. It then shows fErrorSegments when enabled and the tracking collection when
      /// disabled.
      /// </summary>
      private void _UpdateBackgroundRender() {
         if (fBackgroundRender != null) {
            _ClearErrors();
            fBackgroundRender.ErrorSegments = IsEnabled ? fErrorSegments : fTrackingErrorSegments;
         }
      }

      private void _ClearErrors() {
         fBackgroundRender?.ErrorSegments?.Clear();
      }
   }
}
