namespace Tallatix.InternetUpdate.BL
{
    /// <summary>
    /// The enumeration represents the possible results of a signature check.
    /// </summary>
    public enum eSignatureCheckResult : int
    {
        /// <summary>
        /// The signature hash was not checked.
        /// </summary>
        NotChecked,

        /// <summary>
        /// OK
        /// </summary>
        Valid,

        /// <summary>
        /// The signature check has failed.
        /// </summary>
        SignatureFail,

        /// <summary>
        /// The digest value hash comparison has failed.
        /// </summary>
        HashFail
    }
}
