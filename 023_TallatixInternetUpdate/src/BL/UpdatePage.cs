/*
 * Names three update pages: download, install and report.
 */
namespace Tallatix.InternetUpdate.BL
{
	public enum UpdatePage
	{
		Download,
		Install,
		Report
	}
}
