/*
 * Wraps one request made through the configured web access object. Create builds the request and
 * ExecuteRequest runs it, throwing on any status other than OK. Only after that can headers and
 * the response stream be read and the stream saved to a file by way of a temporary file. Close and
 * Dispose release stream, result and request, ignoring errors.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.Components.LxWebAccess;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;

namespace Tallatix.InternetUpdate.BL
{
	public class LisaWebRequest : IDisposable
	{
		readonly string _url;
		ILxWebRequest _request;
		ILxWebResult _result;
		Stream _stream;

		private static readonly Logger logger = LogManager.GetLogger("LisaWebRequest");

		public static LisaWebRequest Create(string url, IContextMode manualMode)
		{
			return new LisaWebRequest(url, manualMode);
		}

		LisaWebRequest(string url, IContextMode manualMode)
		{
			_url = url;

			var webAccess = ConfigManager.Instance.WebAccess;
			if (webAccess == null)
			{
				logger.Error("Kein Web-Acess Object vorhanden");
				// Leaves _request null; AddHeader then does nothing.
				return;
			}
			_request = webAccess.GetRequest(manualMode, url);
		}

		/// <summary>
		/// Must run before GetHeader and WriteToFile, which otherwise return an empty string or
		/// write nothing.
		/// </summary>
		public void ExecuteRequest()
		{
			_result = _request.Execute();

			var code = _result.ResultCode;
			if (code != System.Net.HttpStatusCode.OK)
			{
				string message = TranslateHttpStatusCode(code, _url);
				logger.Info("Fehler beim LxWebRequest " + message);
				// The stream is not taken on failure, so a later WriteToFile writes nothing.
				throw new LxWebException(code, message);
			}

			_stream = _result.DataStream;
		}

		public static string GetTempFileName(string fullName)
		{
			if (fullName == null)
			{
				throw new ArgumentNullException("fullName", "GetTempFileName parameter must not be null");
			}
			// Example: "update.zip" becomes "update.zip.tmp".
			return fullName + ".tmp";
		}

		public static string TranslateHttpStatusCode(System.Net.HttpStatusCode code, string url)
		{
			string message;
			switch (code)
			{
				case System.Net.HttpStatusCode.NotFound:
					message = String.Format("Es wurde keine Datei unter der URL '{0}' gefunden.", url);
					break;
				case System.Net.HttpStatusCode.ProxyAuthenticationRequired:
					message = "Es wurde eine Anfrage gestellt, die vom Proxy autorisiert werden muss, bevor er sie weiterleiten kann.";
					break;
				case System.Net.HttpStatusCode.RequestTimeout:
					message = "Bei der Anfrage ist ein Timeout aufgetreten.";
					break;
				case System.Net.HttpStatusCode.ServiceUnavailable:
					message = "Der Service ist nicht verfügbar (Service Unavailable).";
					break;
				default:
					message = code.ToString();
					// Splits the enum name at capitals: BadGateway gives " Bad Gateway", trimmed
					// to "Bad Gateway"; a code without a name prints as digits and is left
					// unchanged.
					var mit = Regex.Replace(message, "(?<gr>[A-Z][a-z]*)", " ${gr}");
					message = mit.Trim();
					break;
			}
			return message;
		}

		public string GetHeader(string key)
		{
			if (_result != null)
			{
				string resultflg = _result.Headers[key];
				return resultflg;
			}
			return "";
		}

		public void AddHeader(string key, string value)
		{
			if (_request != null)
			{
				_request.Headers[key] = value;
			}
		}

		public void WriteToFile(string fileName)
		{
			string tempFileName = GetTempFileName(fileName);
			// Without a stream, because no request ran or it failed, no file is created.
			if (_stream != null)
				WriteToFile(_stream, tempFileName, fileName);
		}

		public static void MoveDownloadedFile(string tempFileName, string fullName)
		{
			// File.Move fails when the target exists, so the old file is deleted first.
			if (File.Exists(fullName))
			{
				File.Delete(fullName);
			}
			File.Move(tempFileName, fullName);
		}

		static void WriteToFile(Stream stream, string tempFileName, string fileName)
		{
			try
			{
				// FileMode.Create truncates a temporary file left from an earlier attempt.
				using (FileStream fs = new FileStream(tempFileName, FileMode.Create))
				{
					byte[] buffer = new byte[4096];
					int bytesRead;
					while ((bytesRead = stream.Read(buffer, 0, 4096)) > 0)
						fs.Write(buffer, 0, bytesRead);
				}
				// The target is replaced only after the whole stream has been copied, so a broken
				// download never appears under the final name.
				MoveDownloadedFile(tempFileName, fileName);
			}
			catch (Exception)
			{
				// Cleanup errors are swallowed unless critical, and the original exception is
				// rethrown.
				try
				{
					if (File.Exists(tempFileName))
						File.Delete(tempFileName);
				}
				catch (Exception ex)
				{
					if (Error.IsCriticalException(ex))
						throw;
				}
				throw;
			}
		}

		/// <summary>
		/// Swallows any exception thrown by Dispose.
		/// </summary>
		public void ReleaseObject(IDisposable obj)
		{
			try
			{
				if (obj != null)
				{
					obj.Dispose();
				}
			}
			catch (Exception) {}
		}

		/// <summary>
		/// Releases in reverse order of creation and nulls each field, so a second Close finds
		/// nothing left to dispose.
		/// </summary>
		public void Close()
		{
			ReleaseObject(_stream);
			_stream = null;
			ReleaseObject(_result);
			_result = null;
			ReleaseObject(_request);
			_request = null;
		}

		public void Dispose()
		{
			Close();
		}
	}
}
