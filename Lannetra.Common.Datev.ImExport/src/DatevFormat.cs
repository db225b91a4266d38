using System;
using System.Runtime.InteropServices;

namespace Lannetra.Common.Datev.ImExport
{
/// <summary>
/// This enum represent the datev file format.
/// It can be used to specify if a datev file is CSV(Ascii) or XML(Obe, Kne) formatted.
/// </summary>
	[ComVisible(true), Guid("D2E37191-456C-44CD-AC9B-ECE17003981A")]
	public enum DatevFormat
	{
		/// <summary>
		/// <see cref="DatevFormat.Obe"/> specifies that the file is XML formatted (Obe) and therefore requires more deserialization time.
		/// </summary>
		Obe = 0,
		/// <summary>
		/// <see cref="DatevFormat.Kne"/> specifies that the file is XML formatted (Kne) and therefore requires more deserialization time.
		/// </summary>
		Kne = 1,
		/// <summary>
		/// <see cref="DatevFormat.Ascii"/> specifies that the file is CSV formatted (Ascii) and therefore can be read very fast.
		/// </summary>
		Ascii = 2,
	}
}
