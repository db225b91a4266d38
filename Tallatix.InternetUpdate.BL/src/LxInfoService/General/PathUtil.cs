namespace LxInfoService.General
{
    public class PathUtil
    {
        public PathUtil()
        {
        }

        /// <summary>
        /// Returns the strPath filename without any path and slashes. Both takes place. 
        /// </summary>
        public static string GetFileName(string fullPath)
        {
            // Both '/' and '\\' count as separators. A path ending in a separator yields an empty
            // string, and a null path throws.
            int index = fullPath.LastIndexOfAny(new[] {'/', '\\'});

            if (index != -1)
            {
                return fullPath.Substring(index + 1);
            }
            else
            {
                return fullPath;
            }
        }
    }
}
