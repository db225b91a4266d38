/*
 * Holds a category id string placed on a class and validates it only when read. Catid returns the
 * string as given when it parses as a Guid, otherwise null.
 */
using System;

namespace Lannetra.Common.ExternDasiModuleIntegration
{
    [AttributeUsage(AttributeTargets.Class,
        Inherited = false, AllowMultiple = false)]
    sealed public class CatidAttribute : Attribute
    {
        private string _catid;

        #region constructor
        public CatidAttribute(string catid)
        {
            _catid = catid;
        }
        #endregion constructor

        #region properties
        public string Catid
        {
            get
            {
                // Only FormatException is caught, so any other exception from the Guid constructor
                // propagates. The parsed Guid is discarded, so braced and unbraced forms come back
                // exactly as stored.
                try
                {
                    Guid guid = new Guid(_catid);
                }
                catch (FormatException)
                {
                    return null;
                }

                return _catid;
            }
        }

        #endregion properties
    }
} ;
