/*
 * Tests SpellingService on a made-up en_TEST dictionary written into a temporary folder. _Service
 * points the dictionary, thesaurus and user-dictionary paths at that folder, so a second service
 * on the same folder shows what the first one saved. One test covers checks, suggestions and user
 * words; the other copies a system thesaurus file in to cover synonyms.
 */
using System.IO;
using System.Linq;
using DalveRo.MD;
using Xunit;

namespace MD.Tests
{
    public class SpellingTests
    {
        private static SpellingService _Service(TempDir tmp)
        {
            var service = new SpellingService();
            // The user dictionary sits in a user subfolder that does not exist yet.
            service.OnSettingChanged(new SpellCheckSetting
            {
                Language = "en_TEST",
                DictionaryDir = tmp.Path,
                ThesaurusDir = tmp.Path,
                UserDictionary = Path.Combine(tmp.Path, "user", "words.txt")
            });
            return service;
        }

        [Fact]
        public void Spelling_FindsAndSuggests_AndKeepsUserWordsAcrossLoads()
        {
            using (var tmp = new TempDir())
            {
                // The .aff file sets the encoding and the letters tried when building suggestions;
                // the .dic file starts with its word count, here 3.
                tmp.Write("en_TEST.aff", "SET UTF-8\nTRY esianrtolcdugmphbyfvkwz\n");
                tmp.Write("en_TEST.dic", "3\nhello\nworld\nquick\n");
                var service = _Service(tmp);

                Assert.Equal(new[] { "en_TEST" }, service.Languages);
                Assert.True(service.Check("hello"));
                Assert.False(service.Check("helo"));
                Assert.Contains("hello", service.Suggestions("helo"));
                Assert.False(service.HasThesaurus);

                service.AddToDictionary("zorp");
                Assert.True(service.Check("zorp"));
                // A fresh service on the same folder also accepts zorp, so AddToDictionary stored
                // it in the user dictionary file.
                Assert.True(_Service(tmp).Check("zorp"));
                service.Ignore("blarg");
                // Ignore does not persist: a fresh service still rejects blarg.
                Assert.False(_Service(tmp).Check("blarg"));
            }
        }

        [Fact]
        public void Thesaurus_GivesTheWordsSynonyms_AndSuggestionsForAWordItLacks()
        {
            using (var tmp = new TempDir())
            {
                tmp.Write("en_TEST.aff", "SET UTF-8\nTRY esianrtolcdugmphbyfvkwz\n");
                tmp.Write("en_TEST.dic", "1\nhello\n");
                // Needs the system MyThes data file at this path. The copy is named th_en_TEST.dat
                // to match the test language.
                File.Copy("/usr/share/mythes/th_en_US_v2.dat", Path.Combine(tmp.Path, "th_en_TEST.dat"));
                var service = _Service(tmp);

                Assert.True(service.HasThesaurus);
                Assert.Contains("howdy", service.Synonyms("Hello"));
                // For a word the thesaurus lacks, Synonyms returns spelling suggestions instead.
                Assert.Equal(new[] { "hello" }, service.Synonyms("helo"));
            }
        }
    }
}
