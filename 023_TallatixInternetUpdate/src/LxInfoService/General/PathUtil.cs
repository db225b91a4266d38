namespace LxInfoService.General
{
	/// <summary>
	/// Provides Methods for Filepath operations.
	/// </summary>
	public class PathUtil
	{
		/// <summary>
		///   Returns the Filename part of a File.
		/// </summary>
		public static string GetFileName(string fullPath)
		{
			// beachte / und \
			// ' wichtig: ursprünglich wurde nur nach den \ gesucht,
			// die bei "Patch deinstallieren" im LastVersionsFile aber normalerweise nicht vorkommen.
			// Dieses wird nun abgefangen
			int iUmlaut = fullPath.LastIndexOfAny(new [] { '/', '\\' });
			// Both '/' and '\' count as separators: "a/b\c.txt" gives "c.txt", a trailing
			// separator gives "", and a name without a separator is returned unchanged.
			if (iUmlaut != -1)
			{
				return fullPath.Substring(iUmlaut + 1);
			}
			return fullPath;
		}
	}
}
