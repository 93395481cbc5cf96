namespace DalveRo.Library.Model
{
    /// <summary>
    /// A slot a recursive search writes its hit into.
    /// </summary>
    public sealed class ObjectWrapper<T> where T : class
    {
        public T Value { get; set; }

        public bool HasValue
        {
            get { return Value != null; }
        }
    }
}
