using System;

namespace Tallatix.InternetUpdate.BL
{
	/// <summary>
	///		Specifies the state a DownloadItem can have.
	/// </summary>
	/// <remarks>
	///		<para><b>STATE_AVAILABLE</b>
	///		Status was checked, update is available
	///		</para>
	///		<para><b>STATE_MARKED_FOR_DOWNLOAD</b>
	///		User clicked the install button and has download confirmed
	///		</para>
	///		<para><b>STATE_DOWNLOADING</b>
	///		Is downloading
	///		</para>
	///		<para><b>STATE_DOWNLOADED</b>
	///		The file is downloaded
	///		</para>
	///		<para><b>STATE_INSTALLING</b>
	///		The file is currently beeing installed
	///		</para>
	///		<para><b>STATE_INSTALLED</b>
	///		The file is installed
	///		</para>
	///		<para><b>STATE_INSTALL_ERROR</b>
	///		Installing the file failed.
	///		</para>
	///		<para><b>STATE_DOWNLOAD_ERROR</b>
	///		Downloading the file failed.
	///		</para>
	/// </remarks>
	[Flags]
	public enum DOWNLOAD_ITEM_STATE
	{
		/// <summary>
		/// None has no bits set, so HasFlag(None) is always true. Test a state with (state &amp;
		/// flag) != 0.
		/// </summary>
		None = 0x0,
		/// <summary>
		/// Each state is its own bit and values can be combined. For example, STATE_DOWNLOADED |
		/// STATE_DOWNLOAD_ERROR is 0x88.
		/// </summary>
		STATE_AVAILABLE = 0x1,
		STATE_MARKED_FOR_DOWNLOAD = 0x2,
		STATE_DOWNLOADING = 0x4,
		STATE_DOWNLOADED = 0x8,
		STATE_INSTALLING = 0x10,
		STATE_INSTALLED = 0x20,
		STATE_INSTALL_ERROR = 0x40,
		STATE_DOWNLOAD_ERROR = 0x80
	}
}
