using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Hmg.Core.Diagnostics.Logging;
using Hmg.InstallationService.Common;
using Tallatix.InternetUpdate.BL.Properties;
using LxUpload;
using Microsoft.Win32;
using Xml=System.Xml;
using Logger=Hmg.Core.Diagnostics.Logging.Logger;
using UploadType=LxUpload.__MIDL___MIDL_itf_LxUpload_0001_0064_0001;

namespace Tallatix.InternetUpdate.BL.Feedback
{
    /// <summary>
    /// Feedback manager.
    /// This class sends feedbacks about successful/failed operations in LiSA to 
    /// to the feedback server.
    /// 
    /// After instantiation of a FeedbackManager you can configure which data
    /// are included by the properties like <see cref="IncludeSystemInfo"/>.
    /// Default is that the most kind of data is sent, i.e. the product, and all
    /// system (not security relevant!).
    /// 
    /// Feedback is created by the <see cref="CreateFeedback"/> methods. Possible kind
    /// of feedbacks/objects that use this manager:
    /// 
    /// 1) LiSA::UpdateInstallation::OnInstallationComplete 
    /// 2) LiSA::UpdateInstallation::exception-handling
    /// 3) LiSA::AliasOperation|CatalogOperation(Add|Edit|Delete)
    ///  
    /// To send the feedback the Feedback has to be actively sent by calling 
    /// <see cref="SendFeedback"/> after all feedbacks are created.
    /// 
    /// The name/uri(?) of the feedback server is added by the resulting install set
    /// (see GLOBALINTERNETUPDATE_LIB_VERSION.msi::Component[ComponentId="CM_C004"]::File[KeyPath="yes"]::web.config::appSetting).
    /// This value is read out by LxUpload.
    /// 
    /// Developer notes:
    /// =================
    /// * Attribute Specified of the xsd data bind object is not set correctly.
    ///   I.e. if you instantiate a class like FeedbackInfoFeedbackHeader
    ///   and set some value, you must set *Specified property for the attributes which is associated 
    ///   with the data layer object (if this Attribute != default attribute value). 
    ///   For other attributes no *Specified property exists, Means it is always serialized.
    /// </summary>
    public class FeedbackManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly CultureInfo Ci = System.Globalization.CultureInfo.InvariantCulture;

        public bool IsFeedBackAllowedToSend
        {
            get
            {
                // The registry is read at most once per instance after a successful open or a
                // failure; the result is then cached. If the key does not exist, nothing is cached
                // and the next call reads again.
                if (_isFeedBackAllowedToSendFlagRead)
                {
                    return _isFeedBackAllowedToSend;
                }

                try
                {
                    using (var tallatixUpdateManagerRegKey = Registry.LocalMachine.OpenSubKey(RegKeyTallatixUpdateManager, false))
                    {
                        if (tallatixUpdateManagerRegKey != null)
                        {
                            var value = tallatixUpdateManagerRegKey.GetValue(RegKeyFeedbackAllowedString);
                            // A missing value means false. A value that Convert.ToBoolean cannot
                            // parse (for example "yes") throws, and the catch below also turns
                            // that into false.
                            _isFeedBackAllowedToSend = value != null && Convert.ToBoolean(value);
                            Logger.Info("IsFeedBackAllowedToSend = {3}. (Registry key HKLM\\{0}\\{1} = {2})",
                                RegKeyTallatixUpdateManager, RegKeyFeedbackAllowedString, value, _isFeedBackAllowedToSend);
                            _isFeedBackAllowedToSendFlagRead = true;
                        }
                    }
                }
                catch (Exception)
                {
                    Logger.Info("registry key HKLM\\{0}\\{1} could not be read. Set proprty 'IsFeedBackAllowedToSend' to false.", 
                                RegKeyTallatixUpdateManager, RegKeyFeedbackAllowedString);
                    _isFeedBackAllowedToSend = false;
                    _isFeedBackAllowedToSendFlagRead = true;
                }

                return _isFeedBackAllowedToSend;

            }
        }



        /// <summary>
        /// Returns a read-only wrapper over the live list. It reflects later additions, including
        /// the report file added by SendFeedback.
        /// </summary>
        public ReadOnlyCollection<string> FilesToUpload => new ReadOnlyCollection<string>(_filesToUpload);


        private readonly List<string> _filesToUpload = new List<string>();

        /// <summary>
        /// Ctor. FeedbackData node of Feedback is initialized with default values for all
        /// nodes beneath FeedbackData.
        /// </summary>
        public FeedbackManager() : this(true, true, false, false, true)
        {
            // Actually no code is executed because the above ctor sets all flags
            // to default values.
        }

        /// <summary>
        /// Ctor. FeedbackData node of FeedbackDataDoc is initialized with default values for all
        /// nodes beneath FeedbackData and the specified params.
        /// </summary>
        public FeedbackManager(bool includeSystemInfo,
                               bool includeProductInfo,
                               bool includeModulesLoadedBySystemInfo,
                               bool includeModulesLoadedByProcessInfo,
                               bool includeLisaData)
        {
            // When sending is not allowed, _feedbackDataDoc stays null and the Include flags keep
            // their defaults. CreateFeedback then ends in its own catch, and SendFeedback returns
            // before it touches the document.
            if (IsFeedBackAllowedToSend)
            {
                _feedbackDataDoc = CreateCommonFeedbackInfo();
                IncludeSystemInfo = includeSystemInfo;
                IncludeProductInfo = includeProductInfo;
                IncludeModulesLoadedBySystemInfo = includeModulesLoadedBySystemInfo;
                IncludeModulesLoadedByProcessInfo = includeModulesLoadedByProcessInfo;
                IncludeLisaData = includeLisaData;
                ReadContextHelpDebugRegKey();
            }
        }


        const string RegKeyTallatixUpdateManager = @"Software\Tallatix\Gemeinsame Dateien\Update Manager";
        const string RegKeyFeedbackAllowedString = "SendFeedback";

        const string RegKeyTallatixContextHelp = @"Software\Tallatix\ContextHelp";
        const string RegKeyContextHelpDebug = "Debug";

        bool _contextHelpDebug;
        bool _isFeedBackAllowedToSendFlagRead;
        bool _isFeedBackAllowedToSend;
        bool _xsdToValidateLisaFeedbackIsTempFile;
        string _xsdToValidateLisaFeedback;
        private string _macAddress;

        const string FeedbackDataNodeString = @"FeedbackInfo/FeedbackData";
        readonly Xml.XmlDocument _feedbackDataDoc;

        /// <summary>
        /// The suppression covers loading the schema that validates the feedback document.
        /// </summary>
        [SuppressMessage("Microsoft.Security.Xml", "CA3057:DoNotUseLoadXmlWithInterleavedDtd", Justification = "test-validation of feedback doc - not applicable because values in file specified by Product code")]
        public string XsdPathToValidateLisaFeedback
        {
            get
            {
                // Both null and empty count as "no schema". After a temp schema has been deleted
                // the path is empty, so the next read writes a new temp file.
                if (String.IsNullOrEmpty(_xsdToValidateLisaFeedback))
                {
                    // create temp xsd from resource for validation
                    _xsdToValidateLisaFeedback = Path.GetTempFileName();
                    using (var fs = new StreamWriter(_xsdToValidateLisaFeedback))
                    {
                        fs.Write(Resources.LisaFeedbackV1_0);
                        _xsdToValidateLisaFeedbackIsTempFile = true;
                        Logger.Info("LisaFeedbackV1_0 written to temp file {0}. This MUST NOT happen in Release, just in Debug!", _xsdToValidateLisaFeedback);
                    }
                }
                return _xsdToValidateLisaFeedback;
            }
            // A path assigned from outside is never deleted by this class.
            set
            {
                _xsdToValidateLisaFeedback = value;
                _xsdToValidateLisaFeedbackIsTempFile = false;
            }
        }


        public bool IncludeSystemInfo { get; set; }
        public bool IncludeProductInfo { get; set; }
        public bool IncludeModulesLoadedBySystemInfo { get; set; }
        public bool IncludeModulesLoadedByProcessInfo { get; set; }
        public bool IncludeLisaData { get; set; }
        public Xml.XmlDocument FeedbackData => _feedbackDataDoc;

        public void SendFeedback()
        {
            if (!IsFeedBackAllowedToSend)
            {
                Logger.Info(@"NO (!) feedback is sent because registry key HKLM\{0}\{1} doesn't allow it", RegKeyTallatixUpdateManager, RegKeyFeedbackAllowedString);

                return;
            }

            // Path.GetTempPath does not create the folder. The check only guards against an empty
            // result.
            var folderName = Path.GetTempPath();

            if (String.IsNullOrEmpty(folderName))
            {
                Logger.Fatal("No Feedback is sent because temporary directory '{0}' could not be created.", folderName);

                return;
            }

            var feedbackFile = Path.Combine(folderName, 
                                            string.Format(Ci, "Feedback_Lisa_{0:d.M.yyyy_HH.mm.ss.ff}{1}", DateTime.Now, ".xml"));
            try
            {
#pragma warning disable S3358
                var um = new UploadManagerClass();
                _feedbackDataDoc.Save(feedbackFile);
                var identifier = Convert.ToInt32(UploadType.UTAddData);
                // The report is added to the same list as the caller's attachments, so it is
                // uploaded together with them in one call. It stays in the list, so each further
                // SendFeedback on this instance also lists every earlier report file path.
                _filesToUpload.Add(feedbackFile);
                // LxUpload takes one semicolon-separated string, for example
                // "C:\a.log;C:\Temp\Feedback_Lisa_x.xml". Any path that contains a semicolon would
                // therefore be split into two entries.
                var uploadFilesList = String.Join(";", _filesToUpload);
                Logger.Info(@"upload, uploadFileList = {0}, identifier = {1}{2}'{3}' is the feedbackdata file. It is deleted after it was sent.", 
                            uploadFilesList, identifier, Environment.NewLine, feedbackFile);
                um.UploadFileList(uploadFilesList, identifier, 0);
                Logger.Info(CultureInfo.InvariantCulture, "Feedback sent successfully");
#pragma warning restore S3358
            }
            catch (COMException comEx)
            {
                Logger.Fatal("COM Exception inLxUpload: {0}, {1}", comEx.ErrorCode, comEx.Message);
            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception inLxUpload: {0}, {1}", ex.GetType(), ex.Message);
            }
            finally
            {
                // With the ContextHelp Debug registry value above 0, the report file stays in the
                // temp folder so it can be inspected. Otherwise it is removed whether or not the
                // upload succeeded.
                if (!_contextHelpDebug)
                {
                    File.Delete(feedbackFile);
                }
            }
        }

        /// <summary>
        /// Creates feedback from the <see cref="lisaFeedback"/>. The newly created xml is appended
        /// as a child node beneath FeedbackData.
        /// If the Lisacontext does not matter, you need to call this method before calling <see cref="SendFeedback"/> so
        /// the <see cref="LisaFeedback"/> is incorporated in the feedback.
        /// </summary>
        /// <param name="lisaFeedback">
        /// Content of the feedback.
        /// </param>
        public void CreateFeedback(LisaFeedback lisaFeedback)
        {
            try
            {
                lisaFeedback.LisaVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(4);
                // The error code is always derived again from the description, so any ErrorCode
                // set by the caller is overwritten.
                lisaFeedback.ErrorCode = GetErrorCode(lisaFeedback.ErrorDescription);

                var lisaFeedbackDoc = lisaFeedback.ToXmlDocument();
                var parentFeedbackDataNode = _feedbackDataDoc.SelectSingleNode(FeedbackDataNodeString);

                if (parentFeedbackDataNode == null)
                {
                    Logger.Fatal("Cannot add LisaFeedbackData because the node {0} does not exist in the feedback xml", FeedbackDataNodeString);

                    return;
                }

                // Replaces everything beneath FeedbackData with the new feedback, so of several
                // CreateFeedback calls on one instance only the last one's content is sent.
                parentFeedbackDataNode.InnerXml = lisaFeedbackDoc.InnerXml;
            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception in CreateFeedback(LisaFeedback): {0} {1} {2}{3}{2}{2}", ex.GetType(), ex.Message, Environment.NewLine, ex.StackTrace);
            }
        }

        /// <summary>
        /// Collects every "Fehlernummer" or "Errorcode" label in the text, in either case. Each
        /// label may be followed by an optional colon and the word after it.
        /// </summary>
        public static string GetErrorCode(string errorDescription)
        {
            try
            {
                var foundErrorCodes = new List<string>();

                if (String.IsNullOrEmpty(errorDescription))
                {
                    return string.Empty;
                }

                for (var fehlernummerCollection = Regex.Match(errorDescription, @"\b(Fehlernummer|Errorcode)[\s]?[:]?[\s]*\w*",
                        RegexOptions.IgnoreCase); fehlernummerCollection.Success;
                    fehlernummerCollection = fehlernummerCollection.NextMatch())
                {
                    var code = fehlernummerCollection.Groups[0].Value.Trim();
                    // Only a match with exactly one colon is reduced to the text after the colon.
                    // A match without a colon keeps its label, as in the example above.
                    var splitted = code.Split(':');

                    if (splitted.Length == 2)
                        foundErrorCodes.Add(splitted[1].Trim());
                    else
                    {
                        foundErrorCodes.Add(code.Trim());
                    }
                }

                return String.Join(";", foundErrorCodes);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Create feedback from instance of InstallationCompleteEventArgs
        /// </summary>
        /// <param name="arg"></param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void CreateFeedback(InstallationCompleteEventArgs arg)
        {
            Logger.Info("Create Feedback from instance of InstallationCompleteEventArgs");

            try
            {
                // Warnings and skipped installations produce no feedback at all. Any other result
                // not handled in the switch below also returns early without changing the
                // document.
                if (arg.Result == Hmg.InstallationService.Common.ActionResult.Warning ||
                    arg.Result == Hmg.InstallationService.Common.ActionResult.NotPerformed)
                {
                    return;
                }

                var lisaFeedback = new LisaFeedback
                {
                    Update = FeedbackUpdate.Convert(arg.Update),
                    Operation = Operation.Installation
                };

                switch (arg.Result)
                {
                    case Hmg.InstallationService.Common.ActionResult.Success:
                    case Hmg.InstallationService.Common.ActionResult.SuccessRestartRequested:
                        lisaFeedback.Result = ActionResult.Successful;
                        break;

                    case Hmg.InstallationService.Common.ActionResult.Error:
                        lisaFeedback.Result = ActionResult.Failed;
                        // The message of the outer exception, then on a new line the message of
                        // the first inner exception only. Deeper inner exceptions are not
                        // included.
                        lisaFeedback.ErrorDescription = arg.Error.Message;
                        if (arg.Error.InnerException != null)
                        {
                            lisaFeedback.ErrorDescription += Environment.NewLine + arg.Error.InnerException.Message;
                        }
                        lisaFeedback.ErrorType = arg.Error.GetType().Name;
                        // The stack trace of the error is stored in the Method field. It is null
                        // if the exception was never thrown.
                        lisaFeedback.Method = arg.Error.StackTrace;
                        break;

                    default:
                        return;
                }

                CreateFeedback(lisaFeedback);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in CreateFeedback from InstallationCompleteEventArgs: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are removed from callers compiled
        /// without DEBUG. That is why the temp XSD should only appear in Debug builds.
        /// </summary>
        [Conditional("DEBUG")]
        [SuppressMessage("Microsoft.Security.Xml", "CA3057:DoNotUseLoadXmlWithInterleavedDtd", Justification = "test-validation of feedback doc - not applicable because values in file specified by Product code")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void ValidateLisaFeedback(Xml.XmlDocument lisaFeedbackDoc)
        {
            // Reading this property may write the schema resource to a new temp file.
            var xsdPath = XsdPathToValidateLisaFeedback;
            Logger.Info("Start validating lisa feedback with {0}", xsdPath);

            if (string.IsNullOrEmpty(xsdPath))
            {
                Logger.Info(CultureInfo.InvariantCulture, @"do not validate Lisa Feedback because no xsd file was specified");

                return;
            }

            if (!File.Exists(xsdPath))
            {
                return;
            }

            try
            {
                // The empty target namespace matches the schema's root elements, which are
                // declared with Namespace="".
                lisaFeedbackDoc.Schemas.Add("", xsdPath);
#pragma warning disable S3900
                lisaFeedbackDoc.Validate((o, e) =>
                    {
                        if (e.Severity == Xml.Schema.XmlSeverityType.Error)
                        {
                            var msg = string.Format(CultureInfo.InvariantCulture,
                                @"lisafeedback dit not validate with {0} in line {1}, position {2}, {4}Message{4}{3} {4}lisafeedback.xml:{4}{5}{4}",
                                xsdPath, e.Exception.LineNumber, e.Exception.LinePosition, e.Exception.Message, Environment.NewLine, lisaFeedbackDoc.OuterXml);
                            Logger.Fatal(msg);
                        }

                        if (e.Severity == Xml.Schema.XmlSeverityType.Warning)
                        {
                            var msg = String.Format(@"lisafeedback validated with warning using {0} in Message{1} {2}lisafeedback.xml:{4}{3}{4}", 
                                xsdPath, e.Exception.Message, Environment.NewLine, lisaFeedbackDoc.OuterXml, Environment.NewLine);
                            Logger.Info(msg);
                        }

                        // This message is logged once for each validation event the handler
                        // receives, including errors. It is not logged when the document raises no
                        // events.
                        Logger.Info(@"lisafeedback successfully validated.");
                    }
            );
#pragma warning restore S3900

                // A temp schema created by the getter is deleted after one validation. Clearing
                // the path makes the next read create a fresh copy.
                if (_xsdToValidateLisaFeedbackIsTempFile)
                {
                    File.Delete(xsdPath);
                    _xsdToValidateLisaFeedback = String.Empty;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Adds a file that is uploaded to the feedback server.
        /// Only the filename is uploaded, the full path is not available on the server.
        /// Normally this method should not be called because the only reason for this is
        /// when you know that the file relevant because of this and only this the feedback is sent.
        /// The fileis automatically included if the Feedback has data.
        /// </summary>
        /// <param name="files">Fully qualified filename. Only the filename is uploaded, 
        /// the full path is not available on the server.</param>
        public void AddFilesToUpload(IList<string> files)
        {
            // Entries inside the list are not checked. Null or empty paths are added as they are
            // and end up in the joined upload string.
            if (files == null || files.Count == 0)
            {
                return;
            }

            try
            {
                foreach (var file in files)
                {
                    _filesToUpload.Add(file);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("{0}: {1}", ex.GetType(), ex.Message);
            }
        }

        /// <summary>
        /// Adds a file that is uploaded to the feedback server.
        /// Only the filename is uploaded, the full path is not available on the server.
        /// Normally this method should not be called because the only reason for this is
        /// when you know that the file relevant because of this and only this the feedback is sent.
        /// The fileis automatically included if the Feedback has data.
        /// </summary>
        /// <param name="file">Fully qualified filename. Only the filename is uploaded, 
        /// the full path is not available on the server.</param>
        public void AddFilesToUpload(string file)
        {
            // Null or empty names are ignored. Duplicates are not filtered out.
            if (String.IsNullOrEmpty(file))
            {
                return;
            }

            try
            {
                _filesToUpload.Add(file);
            }
            catch (Exception ex)
            {
                Logger.Error("{0}: {1}", ex.GetType(), ex.Message);
            }
        }

        /// <summary>
        /// Builds the envelope document: a header with a new GUID and the local time, system info
        /// with the hashed MAC, the machine name and the OS version, and an empty FeedbackData
        /// element. CreateFeedback later fills that element.
        /// </summary>
        public Xml.XmlDocument CreateCommonFeedbackInfo()
        {
            Logger.Info("CreateCommonFeedbackInfo");
            Logger.Info("Attention! Currently no common info like system- or product info is included");

            var feedbackDoc = new Xml.XmlDocument();

            try
            {
                var fi = new FeedbackInfo
                {
                    CommonData = new FeedbackInfoCommonData {},
                    FeedbackHeader = new FeedbackInfoFeedbackHeader {},
                    FeedbackData = new FeedbackInfoFeedbackData {},
                    version = "1.0",
                };

                // Following the note in the class summary, Encrypted is only written when
                // EncryptedSpecified is true. That flag is not set here.
                fi.FeedbackHeader.Encrypted = false;
                fi.FeedbackHeader.FeedbackType = tFeedbackType.LisaFeedback;
                fi.FeedbackHeader.Timestamp = DateTime.Now;
                fi.FeedbackHeader.Guid = Guid.NewGuid().ToString("D");
                fi.FeedbackHeader.SenderInfo = new FeedbackInfoFeedbackHeaderSenderInfo
                {
                    ProductInfo = new ProductInfo {Product = "ProductInfo is unknown in LisaFeedback (Lisa does not run in an application context), but can be inferred from MSI[Product|Setup]Code"}
                };
                // If the MAC address cannot be read or hashed, the report is still built with an
                // empty MACAddress.
                var encryptedMac = string.Empty;
                try
                {
                    encryptedMac = MacAdressHandling.GetHashedMacAdress(MacAddress);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Unable to hash the mac Address: Stack:" + ex.StackTrace);
                }

                fi.CommonData.SystemInfo = new SystemInfo
                {
                    MACAddress = encryptedMac,
                    MachineName = Environment.MachineName
                };

                fi.CommonData.SystemInfo.OSVersion = Environment.OSVersion.Version.ToString();

                var navigator = feedbackDoc.CreateNavigator();

                // The writer must be disposed before the document is used, because the appended
                // nodes are only committed when the writer is closed.
                using (var writer = navigator.AppendChild())
                {
                    var s = new System.Xml.Serialization.XmlSerializer(typeof(FeedbackInfo));
                    s.Serialize(writer, fi);
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception in CreateCommonFeedbackInfo: {0}, {1}", ex.GetType(), ex.Message);

                // Rethrown, so a failure here makes the constructor throw instead of leaving a
                // half-built document.
                throw;
            }

            return feedbackDoc;
        }

        private void ReadContextHelpDebugRegKey()
        {
            try
            {
                using (var tallatixUpdateManagerRegKey = Registry.LocalMachine.OpenSubKey(RegKeyTallatixContextHelp))
                {
                    if (tallatixUpdateManagerRegKey != null)
                    {
                        var value = tallatixUpdateManagerRegKey.GetValue(RegKeyContextHelpDebug);
                        // Only a numeric value above 0 turns debug mode on. A non-numeric value
                        // throws and counts as off.
                        _contextHelpDebug = value != null && Convert.ToInt32(value) > 0;
                    }
                }
            }
            catch (Exception)
            {
                _contextHelpDebug = false;
            }
        }

        /// <summary>
        /// Returns the MACAddress of the first WMI network adapter that reports a non-empty one, in
        /// enumeration order. The result may belong to a virtual or disconnected adapter. If none
        /// reports one, the result is empty.
        /// </summary>
        public static string GetMacAdress()
        {
            var macAdress = string.Empty;
            using (var mngtClass = new ManagementClass("Win32_NetworkAdapter"))
            {
                var mngtCollection = mngtClass.GetInstances();
                foreach (var networkAdapter in mngtCollection)
                {
                    if (networkAdapter != null && networkAdapter["MacAddress"] != null)
                    {
                        macAdress = networkAdapter["MACAddress"].ToString();
                        if (!string.IsNullOrEmpty(macAdress))
                            break;
                    }
                }
            }

            return macAdress;
        }

        private string MacAddress
        {
            get
            {
                // A lookup that throws leaves the field null, so the next read tries again. A
                // successful lookup, even one returning an empty string, is cached.
                if (_macAddress == null)
                {
                    try
                    {
                        _macAddress = GetMacAdress();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Error determining the MAC Addess {0}, {1}", ex.Message, ex.GetType());
                    }
                }

                return _macAddress;
            }
        }
    }
}
