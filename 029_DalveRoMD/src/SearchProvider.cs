/*
 * Finds and replaces text in one AvalonEdit editor, using the regex that the search panel's view
 * model builds from its pattern. OnPatternChanged stores that regex, and each search or replace
 * call does nothing until both the regex and the editor are set. FindNext searches from the end of
 * the selection and wraps to the start. FindPrevious takes the last non-empty match before the
 * selection and wraps to the last one. Dispose clears both fields, so later calls return at once.
 */
using System.Linq;
using System.Text.RegularExpressions;
using ICSharpCode.AvalonEdit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Search;
using DalveRo.Kit.Wpf.Search;

namespace DalveRo.MD
{
    /// <summary>
    /// Find and replace in the editor's document for the search panel: the panel's view model
    /// hands the pattern and the commands to this handler. Searches wrap around the document.
    /// </summary>
    internal sealed class SearchProvider : ISearchHandler
    {
        private TextEditor fEditor;
        private Regex fRegex;

        public SearchProvider(TextEditor editor)
        {
            fEditor = editor;
            ViewModel = new SearchViewModel(this);
        }

        public SearchViewModel ViewModel { get; }

        /// <summary>Shows or hides the replace row; a one-line selection becomes the find text.</summary>
        public void SetupView(TextEditor editor, bool replace)
        {
            // Searches after this use the editor given here, which can differ from the one passed
            // to the constructor.
            fEditor = editor;
            ViewModel.IsReplaceVisible = replace;
            var selected = editor.SelectedText;
            if (selected.HasValue() && !selected.Contains("\n"))
                ViewModel.FindText = selected;
        }

        public bool OnPatternChanged(RegexPattern pattern)
        {
            fRegex = pattern?.Regex;
            // A null pattern, or one without a regex, clears the stored regex, and the false
            // result tells the panel that nothing can be searched.
            return fRegex != null;
        }

        public string ResultsMessage =>
            fRegex == null || fEditor == null ? string.Empty
                : string.Format(Nls.Search_ResultsMessage ?? "{0}", fRegex.Matches(fEditor.Text).Count);

        public void FindNext()
        {
            if (fRegex == null || fEditor == null) return;
            var text = fEditor.Text;
            // Starting at the selection end keeps the current match from being found again; a
            // selection at 10 of length 3 searches from 13.
            var match = fRegex.Match(text, fEditor.SelectionStart + fEditor.SelectionLength);
            if (!match.Success) match = fRegex.Match(text);
            _Select(match);
        }

        public void FindPrevious()
        {
            if (fRegex == null || fEditor == null) return;
            // Empty matches are dropped so a pattern that can match nothing never selects an empty
            // span.
            var matches = fRegex.Matches(fEditor.Text).Cast<Match>().Where(m => m.Length > 0).ToArray();
            var match = matches.LastOrDefault(m => m.Index < fEditor.SelectionStart) ?? matches.LastOrDefault();
            _Select(match);
        }

        /// <summary>Replaces the selection when it is a match, then finds the next one.</summary>
        public void Replace(string replacement, bool preserveCase)
        {
            if (fRegex == null || fEditor == null) return;
            var match = fRegex.Match(fEditor.Text, fEditor.SelectionStart);
            // Only a selection that is exactly one non-empty match is replaced, so a bare caret or
            // partial selection just moves on. Result expands group references such as $1 in the
            // replacement.
            if (match.Success && match.Index == fEditor.SelectionStart && match.Length == fEditor.SelectionLength && match.Length > 0)
                fEditor.Document.Replace(match.Index, match.Length, _Case(match.Result(replacement), match.Value, preserveCase));
            FindNext();
        }

        /// <summary>Replaces every match as one undo step.</summary>
        public void ReplaceAll(string replacement, bool preserveCase)
        {
            if (fRegex == null || fEditor == null) return;
            // Replacing from the last match backward leaves the offsets of earlier matches valid.
            var matches = fRegex.Matches(fEditor.Text).Cast<Match>().Where(m => m.Length > 0).Reverse().ToArray();
            using (new BatchScope(fEditor))
            {
                foreach (var match in matches)
                    fEditor.Document.Replace(match.Index, match.Length, _Case(match.Result(replacement), match.Value, preserveCase));
            }
        }

        public void Dispose()
        {
            fEditor = null;
            fRegex = null;
        }

        private void _Select(Match match)
        {
            if (match == null || !match.Success) return;
            fEditor.Select(match.Index, match.Length);
            var location = fEditor.Document.GetLocation(match.Index);
            fEditor.ScrollTo(location.Line, location.Column);
        }

        /// <summary>With preserveCase, an all-capital match gives a capital replacement and a capitalised one a capitalised replacement.</summary>
        private static string _Case(string replacement, string matched, bool preserveCase)
        {
            // Replacements are left as they are when the match has no letters.
            if (!preserveCase || replacement.Length == 0 || !matched.Any(char.IsLetter)) return replacement;
            // Matched "FOO" with replacement "bar" gives "BAR"; matched "Foo" gives "Bar".
            if (matched.Where(char.IsLetter).All(char.IsUpper)) return replacement.ToUpper();
            if (char.IsUpper(matched[0])) return char.ToUpper(replacement[0]) + replacement.Substring(1);
            return replacement;
        }
    }
}
