/*
 * Exception that pairs its message with an HTTP status code; the code is fixed in the constructor
 * and exposed read-only through the HttpStatusCode property.
 */
using System;
using System.Net;

namespace Tallatix.InternetUpdate.BL
{
    public class LxWebException : Exception
    {
        #region private attribute
        private HttpStatusCode _code;
        #endregion

        #region constructors
        public LxWebException(HttpStatusCode code, string message) : base(message)
        {
            this._code = code;
        }
        #endregion

        #region public properties
        public HttpStatusCode HttpStatusCode
        {
            get
            {
                return _code;
            }
        }
        #endregion
    }
}
