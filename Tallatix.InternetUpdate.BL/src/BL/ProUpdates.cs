/*
 * Coordinates updates between Pro clients through an LDC file on the Pro server, whose Header
 * section holds a Downloadstatus entry of the form "timestamp;machine name". SetUpdateStatus
 * stamps that entry for this machine. IsOtherClientUpdating reads the entry back and reports true
 * only when another machine wrote it within the last 24 hours, deleting entries that are too
 * short, incomplete or outside that window.
 */
using System;
using Hmg.InstallationService.Client;
using Hmg.InstallationService.Common;
using Hmg.Core.Diagnostics.Logging;
using System.IO;
using LxInfoService.General;
using Tallatix.InternetUpdate.BL.Configuration;

namespace Tallatix.InternetUpdate.BL
{
    public class ProUpdates
    {
    	private const string _valueName = "Downloadstatus";
		private const string _sektionName = "Header";
		/// <summary>
		/// Timestamps have exactly 12 characters, which the length check in IsOtherClientUpdating
		/// relies on.
		/// </summary>
		private const string _dateFormat = "yyyyMMddHHmm";
		
    	private static Logger logger; 
    	
        static ProUpdates() {
            logger = LogManager.GetCurrentClassLogger();
        }
    	
		//werden nur für Pro-Kunden benötigt
		public static bool IsOtherClientUpdating (string ldcfilename)
		{
			try
			{
				if (! File.Exists(ldcfilename))
				{
					logger.Info("Pro-Server LDC {0} existiert nicht.", new object[] {ldcfilename});
					return false;
				}
				
				FileInfo fi = new FileInfo(ldcfilename);
				// The buffer is as long as the whole file, which caps the length of the value
				// GetPrivateProfileString can copy.
				char[] buffer = new char[fi.Length];
				uint returnValue = IniFile.GetPrivateProfileString(
					_sektionName,
					_valueName,
					string.Empty,
					buffer,
					(int) fi.Length,
					ldcfilename);
				
				//zu kleiner Returnwert oder fehlende Parameter. Wenn der Key nicht gefunden wird, 
				//		muss es auf jeden Fall auf Get False sein.
				
				if (returnValue < 12)
				{
					// A value shorter than 12 characters cannot hold the timestamp, so a missing
					// or truncated entry is deleted and no other client is reported.
					ResetStatus(ldcfilename);
					return false;
				}
					
				string localFileContents = new string(buffer,0,(int) returnValue);
			
				string[] splittedString = localFileContents.Split(';');
				
				//zu wenige Einzelparamater
				if (splittedString.Length < 2) 
				{
					ResetStatus(ldcfilename);
					return false;
				}
				
				string stringDate = splittedString[0];
				//vor mehr als 24h gestartet -> löschen
				DateTime pseudoTime = DateTime.ParseExact(stringDate, _dateFormat, System.Globalization.CultureInfo.InvariantCulture);
				// Only timestamps from the last 24 hours count. An entry written 25 hours ago, or
				// one dated in the future, is deleted and ignored. A date that fails to parse
				// throws, lands in the general catch and returns false without deleting anything.
				if (System.DateTime.Now > (pseudoTime.AddHours(24)) || System.DateTime.Now < pseudoTime) 
				{
					ResetStatus(ldcfilename);
					return false;
				}
				
				// A recent entry from this machine's own name returns false and leaves the file
				// unchanged.
				string computerIdentifier = GetComputerIdentifier();
				// auf dem gleichen Computer wurde der Prozess gestartet			
				if (computerIdentifier == splittedString[1])
					return false;
						
				return true;
			}
			catch (FileNotFoundException ex)
			{
				logger.Warn("Es konnte die LDC-Datei auf dem Pro-Server nicht gefunden werden. Wahrscheinlich handelt es sich um eine Einzelplatzinstallation.");
                logger.Warn(ex.Message);
                logger.Warn(ex.StackTrace);
				return false;
			}
			catch (Exception ex)
			{
				logger.Warn("Fehler beim Auslesen der LDC-Datei auf dem Pro-Server");
                logger.Warn(ex.Message);
                logger.Warn(ex.StackTrace);
				return false;			
			}
		}
		
		/// <summary>
		/// Passing null as the value makes WritePrivateProfileString remove the key.
		/// </summary>
		private static void ResetStatus(string ldcfilename) 
		{
			//Eintrag löschen
			IniFile.WritePrivateProfileString(_sektionName, _valueName, null, ldcfilename); 
			logger.Info("Löschen des Downloadstatus in Datei: "+ ldcfilename);
			
		}
		
		
		public static bool SetUpdateStatus(string localurlldc)
		{
			try
			{
				// A missing file is only logged, and the write is still attempted.
				if (! File.Exists(localurlldc))
				{
					logger.Info("SetUpdateStatus: Die Datei {0} existiert nicht.", new object[] {localurlldc});
				}

				string computerIdentifier = GetComputerIdentifier();
				
				// The value is the timestamp, a semicolon, then the machine name, which is the
				// shape that IsOtherClientUpdating splits on ';'.
				string joined = DateTime.Now.ToString(_dateFormat, System.Globalization.CultureInfo.InvariantCulture) + ";" 
					+ computerIdentifier;			
					
					IniFile.WritePrivateProfileString(_sektionName, _valueName, joined, localurlldc);
				
				return true;
			}
			catch (Exception ex)
			{
				logger.Warn("Fehler beim Schreiben des Downloadstatus in Pro Server LDC. Datei: " +localurlldc);
                logger.Warn(ex.Message);
                logger.Warn(ex.StackTrace);
				return false;
			}
		}
		
		private static string GetComputerIdentifier()
		{
			return System.Environment.MachineName;
		}
    }	
}
