using System.Collections.Generic;

namespace DalveRo.MD {

    /// <summary>
    /// Represents the common interface for a spelling service.
    /// </summary>
    public interface ISpellingService
    {
        /// <summary>
        /// Called when setting changed.
        /// </summary>
        /// <param name="setting"></param>
        void OnSettingChanged(SpellCheckSetting setting);

        /// <summary>
        /// Reset the spelling given.
        /// </summary>
        void Reset();

        /// <summary>
        /// Gets a collection of supported languages.
        /// </summary>
        IEnumerable<string> Languages { get; }

        /// <summary>
        /// Gets or sets current language.
        /// </summary>
        string Language { get; set; }

        /// <summary>
        /// Checks the validity of the word.
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        bool Check(string word);

        /// <summary>
        /// Get a collection of correction suggestions for the given word. 
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        IEnumerable<string> Suggestions(string word);

        /// <summary>
        /// Gets wether the spelling provider has the thesaurus.
        /// </summary>
        bool HasThesaurus { get; }

        /// <summary>
        /// Gets a collection of synonyms for the given word.
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        IEnumerable<string> Synonyms(string word);

        /// <summary>
        /// Ignore the given word in current runtime.
        /// </summary>
        /// <param name="word"></param>
        void Ignore(string word);

        /// <summary>
        /// Add the given word to user dictionary.
        /// </summary>
        /// <param name="word"></param>
        void AddToDictionary(string word);
    }
}
