namespace DalreRel.Tools.ProFile.Connector
{
    /// <summary>
    /// The one lock every call of the batch and interactive clients takes: the clients are not thread-safe.
    /// </summary>
    internal static class DmsClientLockObject
    {
        public static readonly object Current = new object();
    }
}
