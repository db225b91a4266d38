/*
 * Ranks how needed an update item is.
 */
namespace Tallatix.InternetUpdate.BL
{
    public enum DOWNLOAD_ITEM_IMPORTANCE_LEVEL
    {
        /// <summary>
        /// Being zero, MUST is the default value of any unset field of this type.
        /// </summary>
        IMPORTANCE_LEVEL_MUST = 0,
        IMPORTANCE_LEVEL_IMPORTANT = 1,
        IMPORTANCE_LEVEL_OPTIONAL_YES = 2,
        IMPORTANCE_LEVEL_OPTIONAL_NO = 4,
    }
}
