namespace DalveRo.Wpf.Library.Service
{
    /// <summary>
    /// Hands out two values by turns, the first one first.
    /// </summary>
    public sealed class Toggler<T>
    {
        private readonly T fFirst;
        private readonly T fSecond;
        private bool fFirstNext = true;

        public Toggler(T first, T second)
        {
            fFirst = first;
            fSecond = second;
        }

        public T Toggle()
        {
            var value = fFirstNext ? fFirst : fSecond;
            fFirstNext = !fFirstNext;
            return value;
        }
    }
}
