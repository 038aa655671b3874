namespace Framework.Common
{
    /// <summary>
    /// The server's answer around its result.
    /// </summary>
    public class ServiceResult<T>
    {
        public T Result { get; set; }
    }
}
