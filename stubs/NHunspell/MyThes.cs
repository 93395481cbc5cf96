// Stands in for NHunspell's MyThes thesaurus. It reads a MyThes data file (th_<lang>.dat, e.g.
// Debian's mythes-en-us): the first line names the file's encoding, then each entry is a line
// "word|count" followed by count lines "(pos)|synonym|synonym...". Lookup gives the word's
// meanings with their synonyms, or null when the file has no entry for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace NHunspell
{
    public class MyThes
    {
        private readonly Dictionary<string, string[]> fEntries = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        public MyThes(string datFile)
        {
            string encoding;
            using (var reader = new StreamReader(datFile, Encoding.ASCII))
                encoding = reader.ReadLine();

            using (var reader = new StreamReader(datFile, _Encoding(encoding)))
            {
                reader.ReadLine();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var bar = line.LastIndexOf('|');
                    if (bar <= 0 || !int.TryParse(line.Substring(bar + 1), out var count)) continue;

                    var meanings = new string[count];
                    for (var i = 0; i < count; i++) meanings[i] = reader.ReadLine() ?? string.Empty;

                    var word = line.Substring(0, bar);
                    if (!fEntries.ContainsKey(word)) fEntries.Add(word, meanings);
                }
            }
        }

        public ThesResult Lookup(string word)
        {
            if (word == null || !fEntries.TryGetValue(word, out var meanings)) return null;

            var result = new ThesResult();
            foreach (var line in meanings)
            {
                // The first field is the part of speech, e.g. "(noun)".
                var meaning = new ThesMeaning();
                meaning.Synonyms.AddRange(line.Split('|').Skip(1).Where(s => s.Length > 0));
                result.Meanings.Add(meaning);
            }
            return result;
        }

        /// <summary>MyThes files name their encoding as "UTF-8" or "ISO8859-1" and the like.</summary>
        private static Encoding _Encoding(string name)
        {
            try
            {
                return Encoding.GetEncoding((name ?? string.Empty).Trim().Replace("ISO8859", "ISO-8859"));
            }
            catch (ArgumentException)
            {
                return Encoding.UTF8;
            }
        }
    }

    public class ThesResult
    {
        public List<ThesMeaning> Meanings { get; } = new List<ThesMeaning>();
    }

    public class ThesMeaning
    {
        public List<string> Synonyms { get; } = new List<string>();
    }
}
