/*
 * Wraps a Hunspell speller and an optional MyThes thesaurus, both loaded from files named after
 * the chosen language. OnSettingChanged must run first: it stores the setting that supplies the
 * dictionary, thesaurus and user-dictionary paths, and its assignment to Language reloads both.
 * Words given to AddToDictionary go into the loaded speller and into a user dictionary file, whose
 * lines are added to each speller created later. Failures are logged and shown through Notify
 * instead of being thrown.
 */
namespace DalveRo.MD {
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.IO;
   using DalveRo.Kit.Extensions;
   using NHunspell;

   public class SpellingService : ISpellingService {
      private SpellCheckSetting fSetting;
      private Hunspell fSpeller;
      private MyThes fThesaurus;
      private string fLanguage;

      public void OnSettingChanged(SpellCheckSetting setting) {
         fSetting = setting;
         Language = fSetting.Language;
      }

      public void Reset() {
         fSpeller?.Dispose();
         fSpeller = default(Hunspell);
         fThesaurus = default(MyThes);
      }

      /// <summary>
      /// Lists language names from the .dic files in DictionaryDir, so en_US.dic gives en_US.
      /// Loading that language also needs a matching .aff file.
      /// </summary>
      public IEnumerable<string> Languages {
         get {
            return Directory.GetFiles(fSetting.DictionaryDir, "*.dic")
               .Select(Path.GetFileNameWithoutExtension).ToArray();
         }
      }

      public string Language {
         get { return fLanguage; }
         set { _SetLanguage(value); }
      }

      /// <summary>
      /// Counts the word as correct when no speller is loaded or the word fails HasValue, so
      /// nothing is marked in those cases.
      /// </summary>
      public bool Check(string word) {
         return fSpeller == null || !word.HasValue() || fSpeller.Spell(word);
      }

      /// <summary>
      /// Returns null when no speller is loaded; Synonyms and SpellCheckProvider turn that into an
      /// empty sequence.
      /// </summary>
      public IEnumerable<string> Suggestions(string word) {
         return fSpeller?.Suggest(word);
      }

      public bool HasThesaurus {
         get { return fThesaurus != default(MyThes); }
      }

      /// <summary>
      /// Flattens the synonyms of every meaning, and falls back to spelling suggestions when the
      /// thesaurus has no entry for the word.
      /// </summary>
      public IEnumerable<string> Synonyms(string word) {
         if (fThesaurus != default(MyThes)) {
            var meanings = fThesaurus.Lookup(word);
            if (meanings == default(ThesResult)) {
               return Suggestions(word) ?? Enumerable.Empty<string>();
            }
            return meanings.Meanings.SelectMany(meaning => meaning.Synonyms).ToArray();
         }
         return Enumerable.Empty<string>();
      }

      /// <summary>
      /// Adds the word only to the speller in memory, so it is lost when the next speller is
      /// created; AddToDictionary also writes it to the file.
      /// </summary>
      public void Ignore(string word) {
         if (fSpeller != null && word.HasValue()) {
            fSpeller.Add(word);
         }
      }

      public void AddToDictionary(string word) {
         Ignore(word);
         _UpdateUserDictionary(word);
      }

      /// <summary>
      /// Reset runs first, so the old speller is disposed before the new load. fLanguage changes
      /// only when both loads finish without an exception. Missing dictionary files return null
      /// rather than throw, so the language still changes but Check then accepts every word.
      /// </summary>
      private void _SetLanguage(string language) {
         try {
            Reset();
            fSpeller = _CreateSpeller(language);
            fThesaurus = _CreateThesaurus(language);
            fLanguage = language;
         } catch (Exception ex) {
            Notify.Log(ex);
            Notify.Alert($"{ex.Message} in {language ?? "null"} file");
         }
      }

      private Hunspell _CreateSpeller(string language) {
         Hunspell result = default(Hunspell);
         var dir = fSetting.DictionaryDir;
         var affFile = Path.Combine(dir, language + ".aff");
         var dicFile = Path.Combine(dir, language + ".dic");
         if (File.Exists(affFile) && File.Exists(dicFile)) {
            result = new Hunspell();
            result.Load(affFile, dicFile);
            _LoadCustomDictionary(result);
         } else {
            Notify.Alert($"{language} {Nls.SpellError_DictNotFound}");
         }
         return result;
      }

      /// <summary>
      /// For en_US this reads th_en_US.dat from ThesaurusDir. When the file is missing,
      /// HasThesaurus stays false.
      /// </summary>
      private MyThes _CreateThesaurus(string language) {
         var thesFile = Path.Combine(fSetting.ThesaurusDir, "th_" + language + ".dat");
         if (!File.Exists(thesFile)) {
            return default(MyThes);
         }
         return new MyThes(thesFile);
      }

      private void _EnsureUserDictionary() {
         fSetting.UserDictionary.EnsureFile();
      }

      private void _UpdateUserDictionary(string word) {
         if (!word.HasValue()) {
            return;
         }
         try {
            _EnsureUserDictionary();
            // Appends one word per line, which is the format _LoadCustomDictionary reads back.
            File.AppendAllLines(fSetting.UserDictionary, new[] { word });
         } catch (Exception ex) {
            Notify.Log(ex);
            Notify.Alert($"{ex.Message} {Nls.SpellError_UpdateDict}");
         }
      }

      /// <summary>
      /// Each non-empty line is added as one word. If reading fails partway, the error is reported
      /// and the speller keeps whatever words were already added.
      /// </summary>
      private void _LoadCustomDictionary(Hunspell speller) {
         try {
            if (!File.Exists(fSetting.UserDictionary)) {
               return;
            }
            var lines = File.ReadAllLines(fSetting.UserDictionary);
            foreach (var line in lines) {
               if (line.HasValue()) {
                  speller.Add(line);
               }
            }
         } catch (Exception ex) {
            Notify.Log(ex);
            Notify.Alert($"{ex.Message} {Nls.SpellError_LoadDict}");
         }
      }
   }
}
