/*
 * Keeps the program's preferences in an XML document loaded from a file under the common
 * application data folder, and turns them into typed properties that read and write nodes of that
 * in-memory document. OpenConfigFile has to run before the value accessors, because they work on
 * the document's root element, which exists only after a load; it first recovers a leftover ".new"
 * file and writes defaults when the file is missing or is not valid XML. Setters change only the
 * in-memory document; WriteXML stamps the current version and persists it through SecureSave2's
 * temp-file and rename sequence. Getters that find no node add it with their default, so the next
 * save writes those defaults out. The one instance, built in the static constructor, also holds
 * the lazily created download manager and the web and internet access objects made by
 * CreateWebAccess.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Hmg.Core.Diagnostics.Logging;

using Tallatix.Lisa.Interfaces;
using Tallatix.InternetUpdate.BL.ErrorHandling;

using Tallatix.InternetUpdate.BL.Marketing;
using Tallatix.InternetUpdate.BL.INet;

namespace Tallatix.InternetUpdate.BL.Configuration
{
	/// <summary>
	/// Stellt Methoden und Eigenschaften für Konfigurationsdatei bereit
	/// </summary>
	public sealed class ConfigManager : IConfigManager
	{
		/// <summary>
		/// 8 * 60 * 60 = 28800 seconds; it is both the WaitForExitSeconds fallback and the value
		/// written into the default document.
		/// </summary>
		private const int waitForExitSecondsDefault = 8 * 60 * 60; //< 8 hours.
		/// <summary>
		/// System-wide mutex name that IsTallatixSetupRunning probes to detect another process
		/// holding it.
		/// </summary>
		private readonly string SetupMutexName = Tallatix.InternetUpdate.BL.Properties.ResourcesEx.SetupMutexName;
		private const string NodeNameLastPopupDate = "LastNotificationDate";
		private const string LastSuccessFullNewsUpdateNodeName = "LastSuccessfulNewsUpdate";

		private bool _brandLess;
		private bool _initialized;
		private bool _productUpdateMode;

		private static readonly Logger logger;

		private readonly string _fullConfigFileName;

		private readonly XmlDocument _preferencesXml;

		private static readonly IConfigManager instance;

		/// <summary>
		/// useUserOverride is false, so dates are written and read with the fixed de-DE patterns
		/// rather than the user's regional overrides, which keeps stored dates round-tripping.
		/// </summary>
		private readonly CultureInfo _exactGermanCulture = new CultureInfo("de-DE", false);

		private WebAccess _webAccess;

		private bool _forceRelease;

		private Tallatix.InternetUpdate.BL.INet.IInternetAccess _internetAccess;

		private IDownloadManager _downloadManager;

		/// <summary>
		/// Open only while OpenConfigFile reads the file; CloseXml releases it and clears the
		/// field.
		/// </summary>
		private FileStream _xmlFileStream;

		public bool Initialized
		{
			get { return _initialized; }
		}

		public bool BrandLess
		{
			get { return _brandLess; }
			set { _brandLess = value; }
		}

		public bool ProductUpdateMode
		{
			get { return _productUpdateMode; }
			set { _productUpdateMode = value; }
		}

		public bool IsTestMode
		{
			get
			{
				// Only the exact string "1" enables test mode; any other value is false.
				var resValue = LxInfoService.General.RegUtil.GetRegString("HKLM\\Software\\Tallatix\\Update Manager\\TestMode");
				if (resValue == "1")
				{
					return true;
				}
				return false;

			}
		}

		public string LastVersion
		{
			get
			{
				return GetStringValue("LastVersion", "");
			}
			set
			{
				// Changes only the in-memory node; WriteXML overwrites it with CurrentVersion
				// before each save.
				SetStringValue("LastVersion", value);
			}
		}

		public bool ForceRelease
		{
			get { return _forceRelease; }
			set { _forceRelease = value; }
		}

		public WebAccess WebAccess
		{
			get { return _webAccess; }
		}

		public IInternetAccess InternetAccess
		{
			get { return _internetAccess; }
		}

		public void ShowWebConfig(Form parent)
		{
			// Does nothing until CreateWebAccess has set _webAccess.
			if(_webAccess == null) return;
			_webAccess.ShowWebConfig(parent);
		}

		public void ReleaseWebProxy()
		{
			// The proxy is released only when web access exists and ForceRelease has been set.
			if (_webAccess != null && ForceRelease)
			{
				_webAccess.ForceRelease();
			}
		}

		/// <summary>
		/// Runs once, on first use of the type; logger is assigned before the single instance is
		/// built.
		/// </summary>
		static ConfigManager()
		{
			logger = LogManager.GetLogger("ConfigManager");
			instance = new ConfigManager();
		}


		public IInstallationManager InstallationManager
		{
			get
			{
				// Stays null until the DownloadManager property has created the manager.
				if (_downloadManager != null)
				{
					return _downloadManager.InstallationManager;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the IDownloadmanager. 
		/// Never null, will be initialized the first time the property is called.
		/// </summary>
		public IDownloadManager DownloadManager
		{
			get
			{
				if (_downloadManager == null)
				{
					_downloadManager = CreateDownloadManager();
				}
				return _downloadManager;
			}
		}

		private static IDownloadManager CreateDownloadManager()
		{
			IDownloadManager dlMgr = new DownloadManager();
			return dlMgr;
		}

		public bool DiagnosticsMode
		{
			// Any nonzero stored value counts as enabled; a missing node is added holding 0.
			get { return (GetIntValue("DiagnosticsMode", 0) != 0); }
			set { SetIntValue("DiagnosticsMode", (value ? 1 : 0)); }
		}

		public string LISA
		{
			get
			{
				try
				{
					AppSettingsReader ar = new AppSettingsReader();
					string aelist = Tallatix.InternetUpdate.BL.Properties.ResourcesEx.ProgramTitle;
					return aelist;
				}
				catch (Exception)
				{
					// Fallback title if reading the resource throws.
					return "Info Service Assistent";
				}
			}
		}

		public bool IsTallatixSetupRunning
		{
			get
			{
				bool createdNew;
				// Opens or creates the named mutex without taking ownership; createdNew is false
				// when another process already has a mutex of that name. The handle is disposed at
				// once, so this check never keeps the mutex alive.
				using (new Mutex(false, SetupMutexName, out createdNew))
				{
					logger.Info("Got the mutex? {0}", createdNew.ToString());
					return !createdNew;
				}
			}
		}

		public int MutexTimeout
		{
			// A missing node is added holding 30000 and that value is returned.
			get { return GetIntValue("MutexTimeout", 30000); }
		}

		public static IConfigManager Instance
		{
			get { return instance; }
		}

		public int WaitForExitSeconds
		{
			get { return GetIntValue("WaitForExitSeconds", waitForExitSecondsDefault); }
		}

		private ConfigManager()
		{
			// Path is the machine-wide application data folder combined with the resource sub
			// path, so all users share one file.
			string directory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			string subPath = Properties.ResourcesEx.ConfigFileSubPath;
			_fullConfigFileName = Path.Combine(directory, subPath);

			_preferencesXml = new XmlDocument();
			// With no resolver, loading does not fetch external DTDs or entities.
			_preferencesXml.XmlResolver = null;
		}

		public bool IsAutoInstall
		{
			get { return (UpdateMode == UpdateMode.AutomaticInstall); }
		}

		public bool IsAutoDownload
		{
			// Downloading happens in both AutomaticInstall and DownloadOnly modes; only
			// AutomaticInstall also counts as auto install.
			get { return (UpdateMode == UpdateMode.AutomaticInstall || UpdateMode == UpdateMode.DownloadOnly); }
		}

		/// <summary>
		/// Returns the Updatemode e.g. AutomaticInstall if not found or default.
		/// </summary>
		public UpdateMode UpdateMode
		{
			get
			{
				try
				{
					// A missing node is created holding "AutomaticInstall". Enum.Parse is
					// case-sensitive, so a differently cased or unknown name throws
					// ArgumentException.
					string stringValue = GetStringValue("UpdateMode", UpdateMode.AutomaticInstall.ToString());
					return (UpdateMode) Enum.Parse(typeof (UpdateMode), stringValue);
				}
				catch (ArgumentException ae)
				{
					logger.Warn("Fehler beim Lesen von Konfigurationsdatei" + FullConfigFileName + ", Knoten: UpdateMode, " + ae.ParamName + ", " + ae.Message);
					// as a default choose DownloadOnly
					this.SetStringValue("UpdateMode", UpdateMode.DownloadOnly.ToString());
					return UpdateMode.AutomaticInstall;
				}
				catch (Exception)
				{
					SetStringValue("UpdateMode", UpdateMode.DownloadOnly.ToString());
					return UpdateMode.AutomaticInstall;
				}
			}
			set
			{
				string enumName = Enum.GetName(typeof(UpdateMode), value);
				this.SetStringValue("UpdateMode", enumName);
				try
				{
					// Unlike the other setters, this one persists at once; any exception from the
					// save is ignored.
					WriteXML();
				}
				catch (Exception)
				{}
			}
		}

		public DateTime LastSuccessfulNewsUpdateDate
		{
			get
			{
				// A missing or empty node yields DateTime.MinValue; unlike the string and int
				// getters, reading a date never adds the node.
				return GetDateTimeValueFromGerman(LastSuccessFullNewsUpdateNodeName, DateTime.MinValue);
			}
			set
			{
				SetDateTimeValue(LastSuccessFullNewsUpdateNodeName, value);
			}
		}

		public DateTime LastPopupDate
		{
			get
			{
				var value = GetDateTimeValueFromGerman(NodeNameLastPopupDate, DateTime.MinValue);
				// A stored date at or after the current time is treated as if none were stored.
				return (value < DateTime.Now) ? value : DateTime.MinValue;
			}
			set
			{
				SetDateTimeValue(NodeNameLastPopupDate, value);
			}
		}

		public string GetUpdateComponents()
		{
			return Properties.Resources.UpdateComponents;
		}

		public DateTime GetLastSuccessfulCheckDate()
		{
			return this.GetDateTimeValueFromGerman("LastSuccessfulCheck", DateTime.MinValue);
		}

		public void SetLastSuccessfulCheckDate(DateTime lastSuccessfulCheckDate)
		{
			this.SetDateTimeValue("LastSuccessfulCheck", lastSuccessfulCheckDate);
		}

		public bool LoggingEnabled
		{
			get
			{
				if (GetIntValue("LoggingEnabled", 0) == 1)
					return true;
				else
					return false;
			}
		}

		public bool GetUseRandomValues()
		{
			string value = "1";
			// Only "1" after trimming is true; because a missing node is created with "1", the
			// default is true. The slash makes this a Connection child element.
			value = GetStringValue("Connection/UseRandomValues", value);
			if (value.Trim().Equals("1"))
				return true;
			return false;
		}

		public int GetCheckAfterTime()
		{
			// 3 hours = 3 * 3600 * 1000 = 10,800,000 ms, stored under Connection/CheckAfter if
			// absent.
			var value = (int) TimeSpan.FromHours(3).TotalMilliseconds;
			value = GetIntValue("Connection/CheckAfter", value);
			return value;
		}

		public int GetConnectIntervall()
		{
			var value = 5 * 60 * 1000; // 5 Minuten = 300000 ms
			value = GetIntValue("Connection/ConnectIntervall", value);
			return value;
		}

		public void CloseXml()
		{
			try
			{
				// Clearing the field makes a repeated call do nothing.
				if (_xmlFileStream != null)
				{
					_xmlFileStream.Close();
					_xmlFileStream = null;
				}
			}
			catch (Exception)
			{
			}
		}

		public void WriteXML()
		{
			logger.Info("Schreibe Xml-Datei: ");
			Process currentProcess = Process.GetCurrentProcess();
			// The process id is logged because several processes may write the same file.
			logger.Info("(geschrieben mit Prozess:" + currentProcess.Id + ")");
			string currentVersion;
			try
			{
				currentVersion = this.CurrentVersion;
			}
			catch (Exception)
			{
				// Fallback version stored when the assembly's file version cannot be read.
				currentVersion = "2";
			}
			// Set before saving so the written file records the version that wrote it.
			LastVersion = currentVersion;
			// SecureSave2 logs its own failures and does not throw, so WriteXML returns normally
			// even when nothing was written.
			SecureSave2(this._preferencesXml, this.FullConfigFileName);
		}

		/// <summary>
		/// Aktuelle Bibliothekversion
		/// </summary>
		public string CurrentVersion
		{
			get
			{
				Assembly meAssembly = Assembly.GetExecutingAssembly();
				FileVersionInfo ovi = FileVersionInfo.GetVersionInfo(meAssembly.Location);
				return ovi.ProductVersion;
			}

		}

		private static void PrepareSecureLoad(string confFileName)
		{
			try
			{
				// A ".new" file means an earlier SecureSave2 stopped after writing it but before
				// renaming it to the config name, so it is the newest complete copy.
				var newFileName = confFileName + ".new";

				if (File.Exists(newFileName))
				{
					//Es ist wohl schiefgelang beim Schreiben,
					//daher wurde das alte File nicht entfernt und das neue File hat
					//den besorgten Presets
					logger.Error("Beim letzten Speichen ist ein Fehler aufgetreten, daher wird die Recovery (.new) Datei verwendet.");
					try
					{
						// The old file is deleted first because File.Move fails when the target
						// exists.
						if (File.Exists(confFileName))
							File.Delete(confFileName);
					}
					catch (Exception ex)
					{
						try
						{
							var message = String.Format("Fehler beim Löschen der Datei '{0}' Meldung: {1}", confFileName, ex.Message);
							logger.Error(message);
						}
						catch (Exception)
						{
							
						}	
					}

					try
					{
						// A failure here is only logged; OpenConfigFile then works with whichever
						// file remains, or creates defaults if none does.
						File.Move(newFileName, confFileName);
					}
					catch (Exception ex)
					{
						try
						{ 
							var message = String.Format("Fehler beim Verschieben '{0}' Meldung: {1}", newFileName, ex.Message);
							logger.Error(message);
						}
						catch (Exception)
						{
						}	
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error("Fehler bei PrepareSecureLoad", ex.Message);
			}
		}

		public static void SecureSave2(XmlDocument doc, string confFileName)
		{
			// Save order: write ".tmp", rename it to ".new", delete the config, rename ".new" to
			// the config. Between steps either the config or ".new" holds a complete copy, which
			// PrepareSecureLoad picks up on the next open.
			var tmpFileName = confFileName + ".tmp";
			var newFileName = confFileName + ".new";
			var position = "";
			try
			{
				position = "Save Temp File:";
				doc.Save(tmpFileName); //Save XML to Tempfile
				position = "Move Temp File:";
				// File.Move throws if ".new" already exists, which is logged with position "Move
				// Temp File:".
				File.Move(tmpFileName, newFileName); //Just move file to .new

				try
				{
					position = "Delete Temp File:";

					// If the delete fails, the move below also fails because the target exists,
					// leaving ".new" for PrepareSecureLoad to recover.
					if (File.Exists(confFileName))
						File.Delete(confFileName); //Delete old conf
				}
				catch (Exception ex)
				{
					logger.Error("SecureSave2:" + ex.Message);
					//Was kann man tun, wenn das nicht geht?
					//Es ist dann wenigstens das .new vorhanden
				}

				position = "Move new file:";
				File.Move(newFileName, confFileName); //now conf is from .new
				position = "Ende";
			}
			catch (Exception ex)
			{
				// Errors are logged but not rethrown, so callers, including OpenConfigFile's
				// create path, cannot see a failed save.
				var message = string.Format("Fehler beim Speichern der Konfigurationsdatei. ConfFileName='{0}', Position {1}, Meldung: {2}", confFileName, position, ex.Message);
				logger.Error(message);
			}
		}

		private void LoadDefaultValues()
		{
			// Only these three nodes are predefined; every other setting is added the first time a
			// getter reads it.
			string xmltext = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
			                       "<Konfiguration>" +
			                       "" +
			                       "<UpdateInterval>1800000</UpdateInterval>" +
			                       "" +
			                       "<LoggingEnabled>0</LoggingEnabled>" +
			                       "" +
								   "<WaitForExitSeconds>" + waitForExitSecondsDefault +"</WaitForExitSeconds>"	+
			                       "" +
			                       "</Konfiguration>";
			// LoadXml replaces whatever the document held, including content from an invalid file.
			_preferencesXml.LoadXml(xmltext);
		}

		/// <summary>
		/// Absolute path to the XML configuration file.
		/// </summary>
		public string FullConfigFileName
		{
			get
			{
				return _fullConfigFileName;
			}
		}

		public void OpenConfigFile()
		{
			// Returns early only while a stream is open; after a full run the stream is closed
			// again, so a second call reloads the file.
			if (_xmlFileStream != null)
				return;

			var configPath = Path.GetDirectoryName(FullConfigFileName);
			if (!Directory.Exists(configPath))
			{
				try
				{
					// CreateDirectory also creates any missing parent directories.
					Directory.CreateDirectory(configPath);
				}
				catch (Exception ex)
				{
					string exMessage = string.Format("Das Verzeichnis '{0}' konnte nicht angelegt werden.", configPath);
					throw new LisaException(exMessage, ex);
				}
			}

			// Recovery runs before the existence check, so a file restored from ".new" is loaded
			// instead of being replaced by defaults.
			PrepareSecureLoad(FullConfigFileName);
			if (!File.Exists(FullConfigFileName))
			{
				try
				{
					LoadDefaultValues();
					SecureSave2(_preferencesXml, FullConfigFileName);
				}
				catch (Exception ex)
				{
					string exMessage = string.Format("Die Konfigurationsdatei '{0}' konnte nicht erstellt werden.",
					                                 FullConfigFileName);
					throw new LisaException(exMessage, ex);
				}
			}
			else
			{
				try
				{
					try
					{
						// Clears attributes such as read-only; failure is ignored because the
						// read-only open below can still succeed.
						File.SetAttributes(FullConfigFileName, FileAttributes.Normal);
						// xmlFile attribute is normal
					}
					catch (Exception)
					{}
					
					// FileShare.Read allows other readers while the file is open but blocks
					// writers until CloseXml.
					_xmlFileStream = File.Open(FullConfigFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
					_preferencesXml.Load(_xmlFileStream);
				}
				catch (XmlException xe)
				{
					// xml invalid
					string fileEnd = "";
					try
					{
						// Rewinds to log up to the first 400 characters of the invalid file.
						_xmlFileStream.Seek(0, SeekOrigin.Begin);
						// Disposing the reader also closes _xmlFileStream; CloseXml below still
						// clears the field.
						using (var sw = new StreamReader(_xmlFileStream))
						{
							fileEnd = sw.ReadToEnd();
							fileEnd = fileEnd.Substring(0, Math.Min(fileEnd.Length, 400));
						}
					}
					catch (Exception)
					{ }

					string exMessage = string.Format(
						"Die Konfigurationsdatei ist ungültig: Inhalt: [[{0}...]], Meldung: {1}", fileEnd, xe.Message);
					logger.Error(exMessage);
					CloseXml();
					// The invalid file is overwritten with defaults; its former content survives
					// only in the logged excerpt.
					LoadDefaultValues();
					SecureSave2(_preferencesXml, FullConfigFileName);
				}
				catch (Exception ex)
				{
					// Other failures, such as access or I/O errors, abort with LisaException and
					// leave _initialized false.
					string exMessage = string.Format("Die Konfigurationsdatei '{0}' konnte nicht zum Schreiben geöffnet werden.",
					                                 FullConfigFileName);
					CloseXml();
					throw new LisaException(exMessage, ex);
				}
			}
			// The stream is released after loading; later saves go through SecureSave2, not this
			// stream.
			CloseXml();
			// Reached after a normal load and after defaults were recreated, but not after a
			// thrown LisaException.
			_initialized = true;
		}

		public void CreateWebAccess()
		{
			_webAccess = new WebAccess();
			var temp = _webAccess.CreateWebAccess();
			try
			{
				// Errors while releasing the object are ignored; errors from creating it
				// propagate.
				_webAccess.ReleaseObject(temp);
			}
			catch (Exception)
			{				
			}

			_internetAccess = new TallatixInternetAccess();
		}

		private string GetStringValue(string nodeName, string defaultValue)
		{
			// nodeName is an XPath relative to the root, so "Connection/UseRandomValues" selects
			// UseRandomValues under a Connection element.
			XmlNode node = _preferencesXml.DocumentElement.SelectSingleNode(nodeName);
			if (node == null)
			{
				// Plain names become a direct child of the root; paths with '/' go through
				// CreateXPathExpression, which builds each missing level.
				int subNodeIndex = nodeName.IndexOf('/', 0);
				if (subNodeIndex < 0)
				{
					node = _preferencesXml.DocumentElement.AppendChild(_preferencesXml.CreateElement(nodeName));
				}
				else
				{
					node = CreateXPathExpression(nodeName, nodeName, _preferencesXml.DocumentElement);
				}
				// The default is stored in the document, so the next WriteXML persists it.
				node.InnerText = defaultValue;
				return defaultValue;
			}
			try
			{
				return node.InnerText;
			}
				//keine sichtbare Fehlerausgabe, wenn die Datei beschädigt ist
			catch
			{
			}
			return defaultValue;
		}

		/// <summary>
		/// Handles only plain node names; each caller in this class passes one.
		/// </summary>
		private void SetStringValue(string nodeName, string nodeValue)
		{
			var node = _preferencesXml.DocumentElement.SelectSingleNode(nodeName);
			if (node == null)
			{
				node = _preferencesXml.DocumentElement.AppendChild(_preferencesXml.CreateElement(nodeName));
			}
			node.InnerText = nodeValue;
		}

		/// <summary>
		/// Recursive builder. For "Connection/CheckAfter" with neither node present: "Connection"
		/// is appended to the root, then the call recurses with "CheckAfter" and that node, which
		/// appends CheckAfter under it. The final call, with a null remainder, now finds the full
		/// path and returns that node, ending the recursion.
		/// </summary>
		private XmlNode CreateXPathExpression(string xpath, string notYetCreatedXPath, XmlNode currentNode)
		{
			XmlNode retValue = _preferencesXml.DocumentElement.SelectSingleNode(xpath);
			string missedXPath = null;
			if (retValue == null)
			{
				int i = notYetCreatedXPath.IndexOf('/', 0);
				if (i >= 0)
				{
					string currentNodeXPath = notYetCreatedXPath.Remove(i, notYetCreatedXPath.Length - i);
					retValue = _preferencesXml.DocumentElement.SelectSingleNode(currentNodeXPath);
					if (retValue == null)
					{
						retValue = currentNode.AppendChild(_preferencesXml.CreateElement(currentNodeXPath));
					}
					missedXPath = notYetCreatedXPath.Remove(0, i + 1);
				}
				else
				{
					retValue = currentNode.AppendChild(_preferencesXml.CreateElement(notYetCreatedXPath));
				}
				retValue = CreateXPathExpression(xpath, missedXPath, retValue);
			}
			return retValue;
		}

		private int GetIntValue(string nodeName, int defaultValue)
		{
			XmlNode node = _preferencesXml.DocumentElement.SelectSingleNode(nodeName);
			var subNodeIndex = nodeName.IndexOf('/', 0);
			if (node == null)
			{
				if (subNodeIndex < 0)
				{
					node = _preferencesXml.DocumentElement.AppendChild(_preferencesXml.CreateElement(nodeName));
				}
				else
				{
					node = CreateXPathExpression(nodeName, nodeName, _preferencesXml.DocumentElement);
				}
				node.InnerText = defaultValue.ToString(CultureInfo.InvariantCulture);
				return defaultValue;
			}
			try
			{
				// Parsed with the invariant culture; only FormatException falls back to the
				// default, so a value beyond the Int32 range throws OverflowException to the
				// caller.
				return Int32.Parse(node.InnerText, CultureInfo.InvariantCulture);
			}
				//keine sichtbare Fehlerausgabe, wenn die Datei beschädigt ist
			catch (FormatException)
			{
			}
			return defaultValue;
		}

		private void SetIntValue(string nodeName, int nodeValue)
		{
			XmlNode node = this._preferencesXml.DocumentElement.SelectSingleNode(nodeName);
			if (node == null)
			{
				node = _preferencesXml.DocumentElement.AppendChild(_preferencesXml.CreateElement(nodeName));
			}
			node.InnerText = Convert.ToString(nodeValue);
		}

		private DateTime GetDateTimeValueFromGerman(string nodeName, DateTime defaultValue)
		{
			var node = _preferencesXml.DocumentElement.SelectSingleNode(nodeName);
			if (node == null)
				return defaultValue;
			if (string.IsNullOrEmpty(node.InnerText))
				return defaultValue;
			try
			{
				// Parsed with de-DE (day.month.year order), matching the format SetDateTimeValue
				// writes.
				return DateTime.Parse(node.InnerText, _exactGermanCulture);
			}
				//keine sichtbare Fehlerausgabe, wenn die Datei beschädigt ist
			catch (FormatException)
			{
			}
			return defaultValue;
		}

		private void SetDateTimeValue(string nodeName, DateTime nodeValue)
		{
			XmlNode node = this._preferencesXml.DocumentElement.SelectSingleNode(nodeName);
			if (node == null)
			{
				var subNodeIndex = nodeName.IndexOf('/', 0);
				if (subNodeIndex < 0)
				{
					node = _preferencesXml.DocumentElement.AppendChild(_preferencesXml.CreateElement(nodeName));
				}
				else
				{
					node = CreateXPathExpression(nodeName, nodeName, _preferencesXml.DocumentElement);
				}
			}
			// Written in de-DE's general format, which keeps whole seconds only, so sub-second
			// precision is lost on the round trip.
			node.InnerText = nodeValue.ToString(_exactGermanCulture); 
		}
	}
}
