using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using DalveRo.Kit.Search;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.Kit.Wpf.Search
{
    /// <summary>
    /// The model behind SearchPanel: turns the find text and its options into a RegexPattern for
    /// an ISearchHandler, and passes find and replace on to it.
    /// </summary>
    public class SearchViewModel : BindableBase
    {
        public SearchViewModel(ISearchHandler handler)
        {
            fHandler = handler;
            FindNextCommand = new DelegateCommand(() => fHandler.FindNext());
            FindPreviousCommand = new DelegateCommand(() => fHandler.FindPrevious());
            ReplaceCommand = new DelegateCommand(() => fHandler.Replace(ReplaceText ?? string.Empty, PreserveCase));
            ReplaceAllCommand = new DelegateCommand(() => fHandler.ReplaceAll(ReplaceText ?? string.Empty, PreserveCase));
        }

        public string FindText
        {
            get { return fFindText; }
            set { if (SetProperty(ref fFindText, value)) _UpdatePattern(); }
        }

        public string ReplaceText
        {
            get { return fReplaceText; }
            set { SetProperty(ref fReplaceText, value); }
        }

        public bool MatchCase
        {
            get { return fMatchCase; }
            set { if (SetProperty(ref fMatchCase, value)) _UpdatePattern(); }
        }

        public bool MatchWholeWord
        {
            get { return fMatchWholeWord; }
            set { if (SetProperty(ref fMatchWholeWord, value)) _UpdatePattern(); }
        }

        public bool UseWildcard
        {
            get { return fMode == SearchMode.Wildcard; }
            set { _SetMode(value ? SearchMode.Wildcard : SearchMode.Normal); }
        }

        public bool UseRegex
        {
            get { return fMode == SearchMode.RegEx; }
            set { _SetMode(value ? SearchMode.RegEx : SearchMode.Normal); }
        }

        public bool PreserveCase
        {
            get { return fPreserveCase; }
            set { SetProperty(ref fPreserveCase, value); }
        }

        public bool IsReplaceVisible
        {
            get { return fIsReplaceVisible; }
            set { SetProperty(ref fIsReplaceVisible, value); }
        }

        public string ResultsMessage => fHandler.ResultsMessage;

        public ICommand FindNextCommand { get; }

        public ICommand FindPreviousCommand { get; }

        public ICommand ReplaceCommand { get; }

        public ICommand ReplaceAllCommand { get; }

        private void _SetMode(SearchMode mode)
        {
            if (SetProperty(ref fMode, mode, nameof(UseWildcard)))
            {
                OnPropertyChanged(nameof(UseRegex));
                _UpdatePattern();
            }
        }

        /// <summary>
        /// Plain text is escaped, wildcards turn * and ? into .* and ., a regular expression is
        /// taken as typed; an invalid one gives no pattern.
        /// </summary>
        private void _UpdatePattern()
        {
            RegexPattern pattern = null;
            if (!string.IsNullOrEmpty(fFindText))
            {
                var text = fMode == SearchMode.RegEx
                    ? fFindText
                    : Regex.Escape(fFindText);
                if (fMode == SearchMode.Wildcard)
                {
                    text = text.Replace(@"\*", ".*").Replace(@"\?", ".");
                }
                if (fMatchWholeWord)
                {
                    text = @"\b" + text + @"\b";
                }
                try
                {
                    var options = fMatchCase ? RegexOptions.None : RegexOptions.IgnoreCase;
                    pattern = new RegexPattern(new Regex(text, options | RegexOptions.Multiline));
                }
                catch (ArgumentException)
                {
                    pattern = null;
                }
            }
            fHandler.OnPatternChanged(pattern);
            OnPropertyChanged(nameof(ResultsMessage));
        }

        private readonly ISearchHandler fHandler;
        private string fFindText;
        private string fReplaceText;
        private bool fMatchCase;
        private bool fMatchWholeWord;
        private SearchMode fMode;
        private bool fPreserveCase;
        private bool fIsReplaceVisible;
    }
}
