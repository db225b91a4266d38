// Stand-in for the maker's installation-service client (Hmg.InstallationService.Client) together with the
// local "Tallatix Update Service" it talks to: this client does the service's work in-process.
// - Downloads: HTTP GET on a thread, with progress, completion, failure and cancel events.
// - Updates: AddUpdate registers an unzipped package by its update.ini ([Update] ProductCode, Version,
//   Name, Section, ProductId, Setup, InstallParameter, MessageBeforeLongRunningUpdate).
//   InstallUpdate runs the package's Setup command (a .sh file through /bin/sh); exit code 0 records the
//   new installed version, 3010 the same with a restart request, anything else fails.
// - Store: StoreDirectory\store.xml keeps installed versions, the update guarantee data and the
//   registered updates; a product without a guarantee end date counts as having no guarantee.
// - StoreDirectory\installing.lock marks a running installation (read by other processes too).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using Hmg.InstallationService.Common;

namespace Hmg.InstallationService.Client
{
    public interface IInstallationServiceClient
    {
        event EventHandler<DownloadProgressEventArgs> DownloadProgress;
        event EventHandler<DownloadCompleteEventArgs> DownloadComplete;
        event EventHandler<DownloadCompleteEventArgs> DownloadFailed;
        event EventHandler<DownloadAuthenticationRequiredEventArgs> DownloadAuthenticationRequired;
        event EventHandler<NotificationConnectionLostEventArgs> NotificationConnectionLost;
        event EventHandler<InstallationProgressEventArgs> InstallationProgress;
        event EventHandler<InstallationCompleteEventArgs> InstallationComplete;
        event EventHandler<InstallationCompleteEventArgs> InstallationFailed;

        void SubscribeNotifications();
        void UnsubscribeNotifications();
        Guid DownloadFileAsync(Uri url, string file);
        void RestartDownloadFileAsync(Guid id);
        void CancelDownload(Guid id);
        void CancelAllDownloads();
        void AddUpdate(string unzipFolder, bool emergency);
        void AddPotentialUpdate(Guid msiProductCode, string name);
        IEnumerable<IUpdate> GetAvailableUpdates();
        IEnumerable<IUpdate> GetAvailableUpdatesToInstall();
        bool UpdateGuaranteeModel(Guid msiProductCode);
        DateTime? GetEndOfUpdateGuarantee(Guid msiProductCode);
        Version GetInstalledVersion(Guid msiProductCode);
        IList<string> GetFeedbackFileList();
        void InstallUpdate(Guid updateId);
        void InstallUpdates(IEnumerable<Guid> updateIds);
        bool IsInstallationRunning();
    }

    public class InstallationServiceClient : IInstallationServiceClient
    {
        private static readonly object StoreLock = new object();
        private readonly Dictionary<Guid, Download> _downloads = new Dictionary<Guid, Download>();

        /// <summary>Folder of the service's store and log; default: common app data\Tallatix\Update Service.</summary>
        public static string StoreDirectory { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Tallatix", "Update Service");

        public event EventHandler<DownloadProgressEventArgs> DownloadProgress;
        public event EventHandler<DownloadCompleteEventArgs> DownloadComplete;
        public event EventHandler<DownloadCompleteEventArgs> DownloadFailed;
        public event EventHandler<DownloadAuthenticationRequiredEventArgs> DownloadAuthenticationRequired;
        public event EventHandler<NotificationConnectionLostEventArgs> NotificationConnectionLost;
        public event EventHandler<InstallationProgressEventArgs> InstallationProgress;
        public event EventHandler<InstallationCompleteEventArgs> InstallationComplete;
        public event EventHandler<InstallationCompleteEventArgs> InstallationFailed;

        private static string StoreFile { get { return Path.Combine(StoreDirectory, "store.xml"); } }
        private static string LockFile { get { return Path.Combine(StoreDirectory, "installing.lock"); } }
        private static string LogFile { get { return Path.Combine(StoreDirectory, "service.log"); } }

        public void SubscribeNotifications()
        {
            Directory.CreateDirectory(StoreDirectory);
        }

        public void UnsubscribeNotifications()
        {
        }

        #region downloads

        private class Download
        {
            public Uri Url;
            public string File;
            public volatile bool Cancel;
        }

        public Guid DownloadFileAsync(Uri url, string file)
        {
            var id = Guid.NewGuid();
            lock (_downloads)
                _downloads[id] = new Download { Url = url, File = file };
            StartDownload(id);
            return id;
        }

        public void RestartDownloadFileAsync(Guid id)
        {
            lock (_downloads)
            {
                if (!_downloads.ContainsKey(id))
                    throw new InstallServiceClientException("Unbekannter Download " + id);
                _downloads[id].Cancel = false;
            }
            StartDownload(id);
        }

        public void CancelDownload(Guid id)
        {
            lock (_downloads)
            {
                Download d;
                if (_downloads.TryGetValue(id, out d))
                    d.Cancel = true;
            }
        }

        public void CancelAllDownloads()
        {
            lock (_downloads)
                foreach (var d in _downloads.Values)
                    d.Cancel = true;
        }

        private void StartDownload(Guid id)
        {
            Download d;
            lock (_downloads)
                d = _downloads[id];
            new Thread(() => RunDownload(id, d)) { IsBackground = true }.Start();
        }

        private void RunDownload(Guid id, Download d)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(d.Url);
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var input = response.GetResponseStream())
                using (var output = File.Create(d.File))
                {
                    long total = response.ContentLength, done = 0;
                    var buffer = new byte[64 * 1024];
                    int n;
                    while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (d.Cancel)
                            break;
                        output.Write(buffer, 0, n);
                        done += n;
                        DownloadProgress?.Invoke(this, new DownloadProgressEventArgs(id, done, total));
                    }
                }
                if (d.Cancel)
                {
                    File.Delete(d.File);
                    DownloadComplete?.Invoke(this, new DownloadCompleteEventArgs(id, ActionResult.cancel, null));
                    return;
                }
                Log("Download {0} -> {1} complete", d.Url, d.File);
                DownloadComplete?.Invoke(this, new DownloadCompleteEventArgs(id, ActionResult.success, null));
            }
            catch (WebException ex) when ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
            {
                DownloadAuthenticationRequired?.Invoke(this, new DownloadAuthenticationRequiredEventArgs(id, d.Url));
            }
            catch (Exception ex)
            {
                Log("Download {0} failed: {1}", d.Url, ex.Message);
                DownloadFailed?.Invoke(this, new DownloadCompleteEventArgs(id, ActionResult.failed, ex));
            }
        }

        #endregion

        #region updates and store

        private class Update : IUpdate
        {
            public Guid UpdateId { get; set; }
            public bool IsEmergency { get; set; }
            public bool RunAtServer { get; set; }
            public UpdateRight UpdateRight { get; set; }
            public UserInteraction UserInteraction { get; set; }
            public string File { get; set; }
            public string Name { get; set; }
            public string InstallParameter { get; set; }
            public string ProductId { get; set; }
            public string MessageBeforeLongRunningUpdate { get; set; }
            public SetupType SetupType { get; set; }
            public SetupCodeType SetupCodeType { get; set; }
            public string LdcSectionName { get; set; }
            public string MsiProductCodeString { get; set; }
            public string Folder { get; set; }
            public string Version { get; set; }

            public override string ToString()
            {
                return Name + " (" + UpdateId + ")";
            }
        }

        private static XDocument LoadStore()
        {
            return File.Exists(StoreFile) ? XDocument.Load(StoreFile) : new XDocument(new XElement("store"));
        }

        private static void SaveStore(XDocument store)
        {
            Directory.CreateDirectory(StoreDirectory);
            store.Save(StoreFile);
        }

        private static XElement Product(XDocument store, Guid code)
        {
            return store.Root.Elements("product").FirstOrDefault(p => Guid.Parse((string)p.Attribute("code")) == code);
        }

        private static Update ToUpdate(XElement e)
        {
            return new Update
            {
                UpdateId = Guid.Parse((string)e.Attribute("id")),
                IsEmergency = (bool?)e.Attribute("emergency") ?? false,
                Folder = (string)e.Attribute("folder"),
                File = (string)e.Attribute("setup"),
                Name = (string)e.Attribute("name"),
                InstallParameter = (string)e.Attribute("parameter") ?? "",
                ProductId = (string)e.Attribute("productId") ?? "",
                MessageBeforeLongRunningUpdate = (string)e.Attribute("message") ?? "",
                LdcSectionName = (string)e.Attribute("section"),
                MsiProductCodeString = (string)e.Attribute("productCode"),
                Version = (string)e.Attribute("version"),
                SetupType = ((string)e.Attribute("setup") ?? "").EndsWith(".msi", StringComparison.OrdinalIgnoreCase) ? SetupType.Msi : SetupType.Exe
            };
        }

        public void AddUpdate(string unzipFolder, bool emergency)
        {
            string ini = Path.Combine(unzipFolder, "update.ini");
            if (!File.Exists(ini))
                throw new InstallationServiceException("Das Paket enthält keine update.ini: " + unzipFolder);
            var values = ReadIni(ini);
            lock (StoreLock)
            {
                var store = LoadStore();
                store.Root.Elements("update").Where(u => (string)u.Attribute("folder") == unzipFolder).Remove();
                store.Root.Add(new XElement("update",
                    new XAttribute("id", Guid.NewGuid()),
                    new XAttribute("folder", unzipFolder),
                    new XAttribute("emergency", emergency),
                    new XAttribute("productCode", Get(values, "ProductCode")),
                    new XAttribute("version", Get(values, "Version")),
                    new XAttribute("name", Get(values, "Name")),
                    new XAttribute("section", Get(values, "Section")),
                    new XAttribute("productId", Get(values, "ProductId")),
                    new XAttribute("setup", Get(values, "Setup")),
                    new XAttribute("parameter", Get(values, "InstallParameter")),
                    new XAttribute("message", Get(values, "MessageBeforeLongRunningUpdate"))));
                SaveStore(store);
            }
            Log("AddUpdate {0}", unzipFolder);
        }

        public void AddPotentialUpdate(Guid msiProductCode, string name)
        {
            Log("AddPotentialUpdate {0} {1}", msiProductCode, name);
        }

        public IEnumerable<IUpdate> GetAvailableUpdates()
        {
            lock (StoreLock)
            {
                var store = LoadStore();
                return store.Root.Elements("update").Select(ToUpdate)
                    .Where(u => GetInstalledVersion(store, Guid.Parse(u.MsiProductCodeString)) < new Version(u.Version))
                    .Cast<IUpdate>().ToList();
            }
        }

        public IEnumerable<IUpdate> GetAvailableUpdatesToInstall()
        {
            return GetAvailableUpdates();
        }

        public bool UpdateGuaranteeModel(Guid msiProductCode)
        {
            lock (StoreLock)
            {
                var product = Product(LoadStore(), msiProductCode);
                return product != null && ((bool?)product.Attribute("guaranteeModel") ?? false);
            }
        }

        public DateTime? GetEndOfUpdateGuarantee(Guid msiProductCode)
        {
            lock (StoreLock)
            {
                var product = Product(LoadStore(), msiProductCode);
                var end = product == null ? null : (string)product.Attribute("guaranteeEnd");
                return string.IsNullOrEmpty(end) ? DateTime.MinValue : DateTime.ParseExact(end, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Records a product's update guarantee, as the licence data of the installation would.
        /// </summary>
        public static void SetUpdateGuarantee(Guid msiProductCode, bool guaranteeModel, DateTime? end)
        {
            lock (StoreLock)
            {
                var store = LoadStore();
                var product = Product(store, msiProductCode);
                if (product == null)
                    store.Root.Add(product = new XElement("product", new XAttribute("code", msiProductCode)));
                product.SetAttributeValue("guaranteeModel", guaranteeModel);
                product.SetAttributeValue("guaranteeEnd", end.HasValue ? end.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : null);
                SaveStore(store);
            }
        }

        public Version GetInstalledVersion(Guid msiProductCode)
        {
            lock (StoreLock)
                return GetInstalledVersion(LoadStore(), msiProductCode);
        }

        private static Version GetInstalledVersion(XDocument store, Guid msiProductCode)
        {
            var product = Product(store, msiProductCode);
            var version = product == null ? null : (string)product.Attribute("version");
            return string.IsNullOrEmpty(version) ? new Version() : new Version(version);
        }

        public IList<string> GetFeedbackFileList()
        {
            return File.Exists(LogFile) ? new List<string> { LogFile } : new List<string>();
        }

        #endregion

        #region installation

        public bool IsInstallationRunning()
        {
            if (!File.Exists(LockFile))
                return false;
            int pid;
            if (!int.TryParse(File.ReadAllText(LockFile).Trim(), out pid))
                return false;
            try
            {
                return !Process.GetProcessById(pid).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public void InstallUpdates(IEnumerable<Guid> updateIds)
        {
            var ids = updateIds.ToList();
            File.WriteAllText(LockFile, Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture));
            new Thread(() =>
            {
                try
                {
                    foreach (var id in ids)
                        Install(id);
                }
                finally
                {
                    File.Delete(LockFile);
                }
            }) { IsBackground = true }.Start();
        }

        public void InstallUpdate(Guid updateId)
        {
            InstallUpdates(new[] { updateId });
        }

        private void Install(Guid updateId)
        {
            Update update;
            lock (StoreLock)
            {
                var e = LoadStore().Root.Elements("update").FirstOrDefault(u => Guid.Parse((string)u.Attribute("id")) == updateId);
                update = e == null ? null : ToUpdate(e);
            }
            if (update == null)
            {
                InstallationFailed?.Invoke(this, new InstallationCompleteEventArgs(new Update { UpdateId = updateId }, ActionResult.Failed,
                    new InstallationServiceException("Unbekanntes Update " + updateId)));
                return;
            }

            try
            {
                InstallationProgress?.Invoke(this, new InstallationProgressEventArgs(update, 0, 2, "Setup " + update.File));
                int exitCode = RunSetup(update);
                Log("Install {0}: {1} exit code {2}", update.Name, update.File, exitCode);
                InstallationProgress?.Invoke(this, new InstallationProgressEventArgs(update, 2, 2, ""));
                if (exitCode != 0 && exitCode != 3010)
                {
                    InstallationFailed?.Invoke(this, new InstallationCompleteEventArgs(update, ActionResult.Failed,
                        new InstallationServiceException("Setup beendet mit Code " + exitCode)));
                    return;
                }
                lock (StoreLock)
                {
                    var store = LoadStore();
                    var code = Guid.Parse(update.MsiProductCodeString);
                    var product = Product(store, code);
                    if (product == null)
                        store.Root.Add(product = new XElement("product", new XAttribute("code", code)));
                    product.SetAttributeValue("version", update.Version);
                    store.Root.Elements("update").Where(u => (string)u.Attribute("id") == updateId.ToString()).Remove();
                    SaveStore(store);
                }
                InstallationComplete?.Invoke(this, new InstallationCompleteEventArgs(update,
                    exitCode == 3010 ? ActionResult.SuccessRestartRequired : ActionResult.Complete, null));
            }
            catch (Exception ex)
            {
                Log("Install {0} failed: {1}", update.Name, ex.Message);
                InstallationFailed?.Invoke(this, new InstallationCompleteEventArgs(update, ActionResult.Failed, ex));
            }
        }

        private static int RunSetup(Update update)
        {
            string setup = Path.Combine(update.Folder, update.File);
            if (Path.DirectorySeparatorChar == '/')
                setup = setup.Replace('\\', '/');
            bool script = setup.EndsWith(".sh", StringComparison.OrdinalIgnoreCase);
            var start = new ProcessStartInfo(script ? "/bin/sh" : setup, script ? "\"" + setup + "\" " + update.InstallParameter : update.InstallParameter)
            {
                WorkingDirectory = Path.GetDirectoryName(setup),
                UseShellExecute = false
            };
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        #endregion

        private static Dictionary<string, string> ReadIni(string file)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && !line.TrimStart().StartsWith("["))
                    values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return values;
        }

        private static string Get(Dictionary<string, string> values, string key)
        {
            string v;
            return values.TryGetValue(key, out v) ? v : "";
        }

        private static void Log(string format, params object[] args)
        {
            try
            {
                Directory.CreateDirectory(StoreDirectory);
                File.AppendAllText(LogFile, DateTime.Now.ToString("s", CultureInfo.InvariantCulture) + " " + string.Format(CultureInfo.InvariantCulture, format, args) + Environment.NewLine);
            }
            catch (IOException)
            {
            }
        }
    }
}
