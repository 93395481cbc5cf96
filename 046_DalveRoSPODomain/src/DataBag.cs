using Newtonsoft.Json;

namespace DalveRo.SPO.Domain
{
    /// <summary>
    /// Base of the saved inputs and settings. Clone gives a deep copy to edit; Update copies the
    /// edited values back. Both go through the JSON form the bag is saved in, so members marked
    /// JsonIgnore (FilePath, for one) keep their own values.
    /// </summary>
    public abstract class DataBag<T> where T : DataBag<T>
    {
        public T Clone()
        {
            return Clone<T>();
        }

        public TResult Clone<TResult>()
        {
            return (TResult)(object)JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(this), fJsonSettings);
        }

        /// <summary>
        /// Lists are replaced, not appended to; a null source changes nothing.
        /// </summary>
        public void Update(T other)
        {
            if (other == null)
                return;
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(other), this, fJsonSettings);
        }

        private static readonly JsonSerializerSettings fJsonSettings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };
    }
}
