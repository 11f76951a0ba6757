using System;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.Logic.DataAccess.Util {
    /// <summary>
    ///  A general exception indicating that a problem occured when communicating
    ///  with the data source.
    /// </summary>
    /// 
#pragma warning disable 1591
    [Serializable]
    public class DataAccessException : ChainingException {
        /// <summary>
        /// The three constructors follow the standard exception set, so a caller can pass the
        /// underlying failure on as innerException.
        /// </summary>
        public DataAccessException() {}
        public DataAccessException(string message) : base(message) {}
        public DataAccessException(string message, Exception innerException) 
            : base(message, innerException) {}        
    }
#pragma warning restore 1591
}
