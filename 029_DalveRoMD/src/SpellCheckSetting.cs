/*
 * Holds spell-check options with defaults and copies the language and five switches to and from a
 * dynamic settings object under snake_case member names. Save writes them; Refresh reads them back
 * and reports whether any value differed.
 */
using System;

namespace DalveRo.MD
{
    public class SpellCheckSetting
    {
        /// <summary>
        /// Spell checking starts enabled for en-US and skips all-caps words, code blocks, markup
        /// and words with digits; the directory and dictionary paths start null.
        /// </summary>
        public SpellCheckSetting()
        {
            IsEnabled = true;
            Language = "en-US";
            IgnoreAllCaps = true;
            IgnoreCodeBlocks = true;
            IgnoreMarkupTags = true;
            IgnoreWordsWithDigits = true;
            ErrorPerLineLimit = 20;
            WordLengthLimit = 45;
        }

        public string Language { get; set; }
        public bool IsEnabled { get; set; }
        public bool IgnoreAllCaps { get; set; }
        public bool IgnoreCodeBlocks { get; set; }
        public bool IgnoreMarkupTags { get; set; }
        public bool IgnoreWordsWithDigits { get; set; }
        public string DictionaryDir { get; set; }
        public string UserDictionary { get; set; }
        public string ThesaurusDir { get; set; }
        public int ErrorPerLineLimit { get; set; }
        public int WordLengthLimit { get; set; }

        public void Save(dynamic data)
        {
            data.spell_language = Language;
            data.spell_enabled = IsEnabled;
            data.spell_ignore_all_caps = IgnoreAllCaps;
            data.spell_ignore_code_blocks = IgnoreCodeBlocks;
            data.spell_ignore_markup_tags = IgnoreMarkupTags;
            data.spell_ignore_words_digits = IgnoreWordsWithDigits;
        }

        public bool Refresh(dynamic data)
        {
            try
            {
                // The comparison runs before the assignments below, so the result weighs the held
                // values against the incoming ones. The dynamic members bind at run time, so a
                // binding failure lands in the catch.
                var changed = Language != data.spell_language
                    || IsEnabled != data.spell_enabled
                    || IgnoreAllCaps != data.spell_ignore_all_caps
                    || IgnoreCodeBlocks != data.spell_ignore_code_blocks
                    || IgnoreMarkupTags != data.spell_ignore_markup_tags
                    || IgnoreWordsWithDigits != data.spell_ignore_words_digits;
                Language = data.spell_language;
                IsEnabled = data.spell_enabled;
                IgnoreAllCaps = data.spell_ignore_all_caps;
                IgnoreCodeBlocks = data.spell_ignore_code_blocks;
                IgnoreMarkupTags = data.spell_ignore_markup_tags;
                IgnoreWordsWithDigits = data.spell_ignore_words_digits;
                return changed;
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported as a change. Assignments made before the
                // failure stay in place.
                Notify.Log(ex);
                return true;
            }
        }
    }
}
