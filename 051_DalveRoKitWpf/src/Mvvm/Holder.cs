namespace DalveRo.Kit.Wpf.Mvvm
{
    /// <summary>
    /// Holds one value for binding, e.g. a caption passed where a page expects its texts.
    /// </summary>
    public class Holder<T>
    {
        public Holder(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }

    /// <summary>
    /// The same holder under the name one caller uses.
    /// </summary>
    public class Closure<T> : Holder<T>
    {
        public Closure(T value) : base(value)
        {
        }
    }
}
