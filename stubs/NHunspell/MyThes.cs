// Stands in for NHunspell's MyThes thesaurus. No served package reads MyThes .dat files, so this
// plain stand-in finds nothing: Lookup returns null, which the caller treats as "no entry".
using System.Collections.Generic;

namespace NHunspell
{
    public class MyThes
    {
        public MyThes(string datFile)
        {
        }

        public ThesResult Lookup(string word) => null;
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
