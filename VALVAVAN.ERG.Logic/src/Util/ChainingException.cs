using System;

namespace VALVAVAN.ERG.Logic.Util
{
    /// <summary>
    /// Base for the logic's own exceptions; the failure that caused one is passed on as its inner
    /// exception, so the whole chain reaches the log.
    /// </summary>
    [Serializable]
    public class ChainingException : Exception
    {
        public ChainingException() { }
        public ChainingException(string message) : base(message) { }
        public ChainingException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
