/*
 * Reacts to a changed pattern, steps through matches in either direction, and replaces one or all
 * of them with optional case preservation.
 */
namespace DalveRo.Kit.Search
{
    public interface ISearchHandler
    {
        void Dispose();

        bool OnPatternChanged( RegexPattern pattern );

        string ResultsMessage { get; }

        void FindNext();

        void FindPrevious();

        void Replace( string replacement, bool preserveCase );

        void ReplaceAll( string replacement, bool preserveCase );
    }
}
