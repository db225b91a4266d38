using System;

namespace Tallatix.InternetUpdate.BL
{
	/// <summary>
	///		Enum for options when somethings want to be cancelled.
	/// </summary>
	/// <remarks>
	///		<para><b>none</b></para>
	///		<para><b>cancel</b></para>
	///		<para><b>exit</b></para>
	/// </remarks>
	public enum CancelMode
	{
		/// <summary>
		/// Zero is the default value of any unassigned CancelMode field.
		/// </summary>
		none = 0,
		Cancel = 1,
		Exit = 2
	}
}
