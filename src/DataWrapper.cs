namespace GalvoDor
{
    /// <summary>
    /// Wraps a value in one property, so that it is posted as a JSON object.
    /// </summary>
    public class DataWrapper<T>
    {
        public T Data { get; set; }

        public DataWrapper(T data)
        {
            Data = data;
        }
    }
}
