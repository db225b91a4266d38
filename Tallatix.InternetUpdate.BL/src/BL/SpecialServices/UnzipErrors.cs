/*
 * Turns a CDUnZipNET unzip result code into a short English message for display or logging.
 */
using System;

namespace Tallatix.InternetUpdate.BL.SpecialServices
{
	/// <summary>
	/// Without an access modifier the class is internal, so it can be used only inside this
	/// assembly.
	/// </summary>
	class UnzipErrors
	{
		/// <summary>
		/// Looks up the code in one switch. Each listed code has fixed text, and both memory codes
		/// give "Out of memory".
		/// </summary>
		public static string GetErrorMessage(CDUnZipNET.UNZIPRESPONSE errorCode)
		{
			switch (errorCode)
			{
				// NO_ERROR also has text, so a message that is not empty does not by itself mean
				// failure.
				case CDUnZipNET.UNZIPRESPONSE.NO_ERROR:
					return "Successful operation";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_BAD_FORMAT:
					return "Unexpected end of ZIP file";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_BAD_ZIP_FILE_FORMAT:
					return "ZIP file structure invalid";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_INSUFFICIENT_MEMORY:
					return "Out of memory";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_NOT_ENOUGH_MEMORY:
					return "Out of memory";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_FILE_NOT_FOUND:
					return "File not found";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_NO_FILES_TO_EXTRACT:
					return "No files to test, extract, etc.";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_CANT_OVERWRITE_SOURCE_DRIVE:
					// Raised when the destination is on the same drive as the ZIP file being
					// extracted.
					return "This error occurs when you specify a Destination that is the same as the drive on which the ZIP file is located.";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_INDEX_OUT_OF_BOUNDS:
					return "Index out of bounds";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_ERROR_CREATING_OUT_FILE:
					return "Error creating output file";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_ERROR_OPENING_ZIPFILE:
					return "Error opening archive";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_CRC:
					return "Bad CRC";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_USER_ABORTED:
					return "Application canceled operation";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_SKIP:
					return "File skipped, encrypted";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_COMPRESSION_SKIP:
					return "File skipped, unknown compression method";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_CANT_DECRYPT:
					return "Bad or missing decrypt code";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_OPERATION_BUSY:
					return "Busy, can't enter now";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_OPERATION_VOLUME_ID:
					return "Can't extract a Volume ID item";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_BAD_PARAMS:
					return "Bad command structure";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_OPERATION_STOPPED:
					return "Operation canceled";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_OPERATION_SKIP:
					return "Operation skipped";
				case CDUnZipNET.UNZIPRESPONSE.ERROR_OUT_OF_DISK_SPACE:
					return "Disk full";
			}
			// Any code not listed gives an empty string rather than an exception.
			return "";
		}
	}

}
