namespace GalvoDor
{
    /// <summary>
    /// Wraps a value in one property, so that it is posted as a JSON object.
    /// </summary>
    public class d<T>
    {
        public T Data { get; set; }

        public d(T data)
        {
            Data = data;
        }
    }
}
