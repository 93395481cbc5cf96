// Stands in for NHunspell's Hunspell speller. It hands the work on to WeCantSpell.Hunspell,
// which reads the same .aff/.dic dictionary files.
using System;
using System.Collections.Generic;
using System.Linq;
using WeCantSpell.Hunspell;

namespace NHunspell
{
    public class Hunspell : IDisposable
    {
        private WordList fWords;
        private bool fDisposed;

        public void Load(string affFile, string dictFile)
        {
            _CheckNotDisposed();
            fWords = WordList.CreateFromFiles(dictFile, affFile);
        }

        public bool Spell(string word) => _Words.Check(word);

        /// <summary>Adds a word for the life of this speller; the dictionary files are not changed.</summary>
        public bool Add(string word) => _Words.Add(word);

        public List<string> Suggest(string word) => _Words.Suggest(word).ToList();

        public void Dispose()
        {
            fWords = null;
            fDisposed = true;
        }

        private WordList _Words
        {
            get
            {
                _CheckNotDisposed();
                return fWords ?? throw new InvalidOperationException("Dictionary is not loaded");
            }
        }

        private void _CheckNotDisposed()
        {
            if (fDisposed) throw new ObjectDisposedException(nameof(Hunspell));
        }
    }
}
