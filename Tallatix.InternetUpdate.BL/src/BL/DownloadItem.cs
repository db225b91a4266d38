/*
 * Represents one downloadable package described by one section of an LDC ini file. The constructor
 * takes the list values as arguments and reads further settings from the same section through
 * GetStringValue: Version, EmergencyUpdate, WaitForExit, DownloadMethod, BuildDate,
 * MSIProductCode, TargetGroup, StartupMode and Source. The download folder defaults to a
 * "download" subfolder next to the LDC file, or it mirrors the URL path below common application
 * data. After construction, only State, Cancel, ErrorText, TryDelayMS, DateVer and
 * LongRunningInstallationConfirmed can change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows.Forms;
using Tallatix.InternetUpdate.BL.SpecialServices;

namespace Tallatix.InternetUpdate.BL
{
	public class DownloadItem : IDownloadItem
	{
		#region Fields

		/// <summary>
		/// Volatile, so a cancel request set on one thread is seen by another thread that reads
		/// Cancel.
		/// </summary>
		private volatile CancelMode _cancel = CancelMode.none;
        /// <summary>
        /// Both readonly fields are filled through out arguments in the constructor; BuildDate
        /// keeps MaxValue when the key is missing or malformed.
        /// </summary>
        private readonly DateTime _dateBuild = DateTime.MaxValue;
        private readonly Guid _msiProductCode;

	    #endregion

		#region Properties
		public CancelMode Cancel { get { return _cancel; } set { _cancel = value; } }
	    public string ErrorText { get; set; }
	    
		public IList<int> TryDelayMS { get; set; }
		public ServerSource ServerSource { get; private set; }
		public int DateVer { get; set; }
		/// <summary>
		/// Die Regfiledatei muss lokal von der URL downgeloadet und bereitgestellt werden.
		/// </summary>
		public string OnlineRegFile { get; private set; }
        public string Section { get; private set; }
        /// <summary>
        /// Reads the "close" key from the ini file on every access instead of caching it.
        /// </summary>
        public string CloseApp { get { return new LxInfoService.General.IniFile(LDCFilename).GetValue(Section, "close"); } }
		public string FullName { get { return System.IO.Path.Combine(DownloadPath, Filename); } }
		public string DownloadPath { get; private set; }
		public string Url { get; private set; }
		public string LDCFilename { get; private set; }
		public string Filename { get; private set; }
		public string Name { get; private set; }
		public string Description { get; private set; }
		public string Product { get; private set; }
		public string LocalUrl { get; private set; }
		public int Size { get; private set; }
		public DOWNLOAD_ITEM_STATE State { get; private set; }
		public string InfoFile { get; private set; }
		
		/// <summary>
		/// Eindeutige ID aus Product und Section zusammengesetzt.
		/// </summary>
		/// <remarks>
		/// Eine Eindeutigkeit von Section scheint nicht zu gehen.
		/// Dann gibt es auch Probleme beim Update einer Unit.
		/// </remarks>
		public static string GetUniqID(string section, string product)
		{
			// For example, section "Unit1" and product "P" give "Unit1(P)".
			return section + "(" + product + ")";
		}
		
		/// <summary>
		/// Eindeutige ID aus Product und Section zusammengesetzt.
		/// </summary>		
		public string UniqID
		{
			get { return GetUniqID(Section, Product); }
		}
		public string Version { get; private set; }

		/// <summary>
		/// The MSI ProductCode of the package.
		/// </summary>
		public Guid MSIProductCode {
			get { return _msiProductCode; }
		}

		/// <summary>
		/// Set in the ini file: EmergencyUpdate = true.
		/// </summary>
		public bool EmergencyUpdate { get; private set; }

		/// <summary>
		/// Tests only the STATE_BLOCKED bit, so other flags set alongside it do not matter.
		/// </summary>
		public bool BlockedUpdate { get { return (State & DOWNLOAD_ITEM_STATE.STATE_BLOCKED) != 0; } }

		public DownloadItemMethod DownloadMethod { get; private set; }

		public DateTime BuildDate { get { return _dateBuild; } }

		public string UnzipFolder { get; private set; }

		public bool LongRunningInstallationConfirmed { get; set; }

		/// <summary>
		/// The name of the process LxInternetUpdate should wait for.
		/// </summary>
		public string WaitForExit { get; private set; }
		public TargetGroupEnum TargetGroup { get; private set; }

		private TargetGroupEnum LoadTargetGroupFromFile() {
			// An item without a parsable MSIProductCode counts for all groups whatever its
			// TargetGroup key says; this relies on the constructor parsing the product code first.
			if (_msiProductCode == Guid.Empty) {
				return TargetGroupEnum.All;
			}
			var value = GetStringValue("TargetGroup");
			TargetGroupEnum tg;
			// The parse ignores case; an empty or unknown value falls back to All.
			if (Enum.TryParse(value, true, out tg)) {
				return tg;
			}
			return TargetGroupEnum.All;
		}
		#endregion

        #region Public methods
        public bool IsZip
        {
            get
            {
                var fileName = this.Filename;
                // Throws rather than returning false when Filename is empty or has no extension.
                if (String.IsNullOrEmpty(fileName)) {
                    throw new InvalidOperationException("FileName cannot be null");
                }
                var extension = System.IO.Path.GetExtension(fileName);
                if (String.IsNullOrEmpty(extension)) {
                    throw new InvalidOperationException("extension cannot be null");
                }
                var tmpExt = extension.ToLower();
                // Lowercased first, so "SETUP.ZIP" and "x.Lda" both count as archives.
                var retVal = tmpExt.EndsWith(".zip") || tmpExt.EndsWith(".lda");
                return retVal;
            }
        }
        #endregion
        
       /// <summary>
       /// BuildDate must be exactly eight digits: year, month, day.
       /// </summary>
       private string[] _formats = new string[] {
            "yyyyMMdd"
        };

        [SuppressMessage("Microsoft.Design", "CA1062:Validieren Sie Argumente öffentlicher(n) Methoden", MessageId = "url")]
		public DownloadItem(string section, string url, string fileName, string ldcFilename,
		                    string name, string product, string description, DOWNLOAD_ITEM_STATE state, 
		                    int size, string localurl, string infoFile,
		                    string onlineRegFile)
		{
		    if (string.IsNullOrEmpty(fileName)){
                var msg = String.Format("Filename in section cannot be empty: LDC File {0}, Section: {1}", ldcFilename, section);
                throw new InvalidOperationException(msg);
            }
		    // Section and LDCFilename must be set before the first GetStringValue call below,
		    // because that call reads from them.
		    this.Section = section;
            this.LDCFilename = ldcFilename;
		    
            var fi = new System.IO.FileInfo(ldcFilename);
            // For example, an LDC file in "C:\x" gives "C:\x\download"; the URL check below may
            // replace this.
            this.DownloadPath = fi.DirectoryName + @"\download";
			
			// EmergencyUpdate
			this.Version = GetStringValue("Version");
			// Only the exact lowercase text "true" turns this on; "True" or "1" do not.
			this.EmergencyUpdate = GetStringValue("EmergencyUpdate") == "true";
			this.WaitForExit = GetStringValue("WaitForExit"); // empty string when value was undefined

			// The fallback is the old download routine.
			var downloadMethodName = GetStringValue("DownloadMethod");
			// Any other value, including an empty one, selects the integrated method.
			switch (downloadMethodName) {
			case "InstallationService":
				DownloadMethod = DownloadItemMethod.MethodInstallationService;
				break;
			default:
				DownloadMethod = DownloadItemMethod.MethodLisaIntegrated;
				break;
			}
			// On failure TryParseExact leaves MinValue in the field, so MaxValue is put back
			// explicitly.
			if (!DateTime.TryParseExact(GetStringValue("BuildDate"), this._formats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _dateBuild)) {
			    _dateBuild = DateTime.MaxValue;
			}
			
			string uuid = GetStringValue("MSIProductCode");
			// If the value is unparsable, the field stays Guid.Empty, which
			// LoadTargetGroupFromFile treats as "All".
			Guid.TryParse(uuid, out _msiProductCode);
			this.TargetGroup = LoadTargetGroupFromFile();
            this.StartupMode = LoadStartupModeFromFile();
			
			try {
	            var searchPattern = "tallatix.de/pub/";
	            int idx = url.IndexOf(searchPattern);
	            if (idx != -1) {
	            	string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
	            	string basePath = System.IO.Path.Combine(path,"Tallatix");
	            	// Takes the part of the URL after the pattern, including the file name, which
	            	// is stripped further down.
	            	string relativeUrlPath = url.Substring(idx + searchPattern.Length);
	            	// replace forward with backward.
	            	relativeUrlPath = relativeUrlPath.Replace('/', '\\');
	            	this.DownloadPath = System.IO.Path.Combine(basePath, relativeUrlPath);
	            	// The URL path still ends with the file name, so the directory part is taken,
	            	// e.g. ".../pub/a/b/f.zip" gives "...\Tallatix\a\b".
	            	this.DownloadPath = System.IO.Path.GetDirectoryName(this.DownloadPath);
	            }
			}
			catch (Exception) {
				// use the DownloadPath generated above out of the ldc file
			}
			// Still reached when the URL branch threw, so an LDC path without a directory part
			// fails here.
			if (string.IsNullOrEmpty(this.DownloadPath)) {
			    throw new InvalidOperationException("The DownloadPath cannot be empty.");
			}
			
			this.Url = url;
			this.Filename = fileName;
			this.Name = name;
			this.Description = description;
			this.Product = product;
			this.State = state;
			this.Size = size;
			this.LocalUrl = localurl;
			this.InfoFile = infoFile;
			this.OnlineRegFile = onlineRegFile;
			
			// Retry delays come from the LDC file as a whole, not from this section.
			this.TryDelayMS = RetryPolicy.GetTryDelayMS(this.LDCFilename);
			
		    // Same lookup as GetStringValue, written out directly.
		    var sourceName = LxInfoService.General.IniFile.GetValue(LDCFilename, Section, "Source");
		    
		    this.ServerSource = DownloadManager.GetServerSource(sourceName);
		    var fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(Filename);
		    // Computed after DownloadPath is final; for example, "f.zip" unpacks into
		    // DownloadPath\f.
		    this.UnzipFolder = System.IO.Path.Combine(DownloadPath, fileNameWithoutExtension);
		}


        /// <summary>
        /// Replaces the whole flag value, so callers must combine flags themselves.
        /// </summary>
        public void SetState(DOWNLOAD_ITEM_STATE state)
		{
			this.State = state;
		}
		
		public override string ToString()
		{
		    return new StringBuilder().Append("DownloadItem: ").Append("Name =").Append(Name)
		        .Append(", MSIProductCode = ").Append(MSIProductCode).Append(", LDCFilename = ").Append(LDCFilename).
		        Append(", Section = ").Append(this.Section).Append(" ,EmergencyUpdate = ").Append(EmergencyUpdate).Append(" ,Product = ")
		        .Append(Product).Append(" ,Filename = ").Append(Filename).ToString();
		}

		/// <summary>
		/// Every ini-backed setting goes through this method, using the file and section given to
		/// the constructor.
		/// </summary>
		public string GetStringValue(string name)
		{
			return LxInfoService.General.IniFile.GetValue(LDCFilename, Section, name);
		}


        private StartupMode LoadStartupModeFromFile()
        {
            StartupMode modeEnum;
            var value = GetStringValue("StartupMode");
            // On a parse failure modeEnum is default(StartupMode), the member with value zero, and
            // that is returned.
            Enum.TryParse(value, true, out modeEnum);
            return modeEnum;
        }

        public StartupMode StartupMode { get; private set; }
	}
}
