/*
 * Appends lines to a shared log file in the temp folder, opening it on first write and flushing
 * each line; after Close, the next write reopens it.
 */
using System.IO;

namespace Tallatix.Garmevo.Qw2TaxmanUI
{
	/// <summary>
	/// Summary description for LogFile.
	/// </summary>
	public abstract class LogFile
	{
		private static System.IO.TextWriter m_oLogFile;

		public static void WriteLine(string strText)
		{
			if (m_oLogFile == null)
			{
                string lPath = System.IO.Path.GetTempPath() + "Tallatix.log";
				// Passing true opens the file in append mode, so lines from earlier runs are kept.
				m_oLogFile = new System.IO.StreamWriter(lPath, true);
			}

			m_oLogFile.WriteLine(strText);
			m_oLogFile.Flush();
		}

		public static void Close()
		{
			if (m_oLogFile != null)
			{
				m_oLogFile.Close();
				m_oLogFile = null;
			}
		}
	}
}
