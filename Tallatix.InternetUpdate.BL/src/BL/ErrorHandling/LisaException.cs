/*
 * Application exception that carries a message together with its causing exception.
 */
using System;

namespace Tallatix.InternetUpdate.BL.ErrorHandling
{
    public  class LisaException : System.ApplicationException
    {
        public LisaException(string error, System.Exception ex):base(error, ex) {}
    }
}
