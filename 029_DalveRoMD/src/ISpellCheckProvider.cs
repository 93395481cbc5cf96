using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using System.Collections.Generic;

namespace DalveRo.MD {

    /// <summary>
    /// Defines a common interface for spell check providers.
    /// </summary>
    public interface ISpellCheckProvider
    {
        /// <summary>
        /// Initialize the spell check provider with the given editor.
        /// </summary>
        /// <param name="editor"></param>
        void Initialize(TextEditor editor);

        /// <summary>
        /// Dispose the spell check provider.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Called when setting changed.
        /// </summary>
        /// <param name="setting"></param>
        void OnSettingChanged(SpellCheckSetting setting);

        /// <summary>
        /// Called when editor theme changed.
        /// </summary>
        /// <param name="theme"></param>
        void OnThemeChanged(Theme theme);

        /// <summary>
        /// Gets or sets whether the spell check is enabled.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Gets whether the document has any error in it.
        /// </summary>
        bool HasError { get; }

        /// <summary>
        /// Clears all the errors detected and all foundses, and enqueues a new round of spell check.
        /// </summary>
        void Clear();

        /// <summary>
        /// Gets the collection of the error segments.
        /// </summary>
        IEnumerable<TextSegment> ErrorSegments { get; }

        /// <summary>
        /// Gets a collection of correction suggestions for the given word.
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        IEnumerable<string> Suggestions(string word);

        /// <summary>
        /// Gets wether the provider has the thesaurus.
        /// </summary>
        bool HasThesaurus { get; }
        
        /// <summary>
        /// Gets a collection of synonyms for the given word.
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        IEnumerable<string> Synonyms(string word);

        /// <summary>
        /// Ignore the given word that is misspelled, in runtime.
        /// </summary>
        /// <param name="word"></param>
        void Ignore(string word);

        /// <summary>
        /// Add the given word to user dictionary.
        /// </summary>
        /// <param name="word"></param>
        void AddToDictionary(string word);

        /// <summary>
        /// Findss one error in the document.
        /// </summary>
        /// <returns></returns>
        TextSegment FindOneError();

        /// <summary>
        /// Finds one error after the specified offset in the document.
        /// </summary>
        /// <returns></returns>
        TextSegment FindErrorAfter(int offset = 0);

        /// <summary>
        /// Finds all the errors in the document.
        /// </summary>
        void FindAllErrors();

        /// <summary>
        /// Ensures that the doucment check is completed at least once.
        /// </summary>
        void EnsureCheckOnce();

        /// <summary>
        /// Gets the collection of supported languages.
        /// </summary>
        IEnumerable<string> Languages { get; }

        /// <summary>
        /// Gets the current setting.
        /// </summary>
        SpellCheckSetting Setting { get; }
    }
}
