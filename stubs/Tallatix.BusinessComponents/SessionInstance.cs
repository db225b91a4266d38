// Stand-in for the host's business session (Tallatix.BusinessComponents.Core.Objects.SessionInstance): the component
// kernel from the Fragments folder, the context, the paths and the company manager. Companies and paths come from a
// settings file: the file named by the environment variable TALLATIX_SESSION, else Session.xml in the application
// root (the folder above Fragments):
//   <session applicationName="..." activeCompany="GUID">
//     <company guid="GUID" name="..." path="folder below the settings file" applications="LFO,CAS" />
//   </session>
// COMPANYROOT is the active company's folder, APPLICATIONROOT the application root, HELPROOT its Help folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Hmg.Core.Components;
using Tallatix.BusinessComponents.Administration.Objects;

namespace Tallatix.BusinessComponents.Core.Objects
{
    public enum PathParameter
    {
        APPLICATIONROOT,
        COMPANYROOT,
        HELPROOT
    }

    public class SessionInformation
    {
        public SessionInformation()
        {
            Paths = new Dictionary<PathParameter, string>();
        }

        public string ApplicationName { get; set; }

        public Dictionary<PathParameter, string> Paths { get; private set; }
    }

    public sealed class SessionInstance
    {
        public const string SettingsVariable = "TALLATIX_SESSION";

        private static readonly SessionInstance _instance = new SessionInstance();
        private readonly CompanyManager _companyManager;

        private SessionInstance()
        {
            Information = new SessionInformation();
            _companyManager = new CompanyManager(this);
        }

        public static SessionInstance Instance
        {
            get { return _instance; }
        }

        public bool Initialized { get; private set; }

        public string ContextName { get; private set; }

        public string StandardApplicationShortName { get; set; }

        public IKernel Kernel { get; private set; }

        public SessionInformation Information { get; private set; }

        public void InitKernel(string fragmentsDirectory)
        {
            Kernel = new Kernel(fragmentsDirectory);
            var applicationRoot = Path.GetDirectoryName(Path.GetFullPath(fragmentsDirectory));
            Information.Paths[PathParameter.APPLICATIONROOT] = applicationRoot;
            Information.Paths[PathParameter.HELPROOT] = Path.Combine(applicationRoot, "Help");
            Information.Paths[PathParameter.COMPANYROOT] = applicationRoot;

            var settingsFile = Environment.GetEnvironmentVariable(SettingsVariable);
            if (string.IsNullOrEmpty(settingsFile))
            {
                settingsFile = Path.Combine(applicationRoot, "Session.xml");
            }

            if (File.Exists(settingsFile))
            {
                LoadSettings(settingsFile);
            }

            Initialized = true;
        }

        public void InitContext(string context)
        {
            ContextName = context;
        }

        public T GetManager<T>() where T : class
        {
            return _companyManager as T;
        }

        private void LoadSettings(string settingsFile)
        {
            var root = XDocument.Load(settingsFile).Root;
            var folder = Path.GetDirectoryName(Path.GetFullPath(settingsFile));
            Information.ApplicationName = (string)root.Attribute("applicationName");
            var activeGuid = (string)root.Attribute("activeCompany");
            _companyManager.Companies.Clear();
            foreach (var element in root.Elements("company"))
            {
                var company = new CompanyInfo
                {
                    Guid = (string)element.Attribute("guid"),
                    Name = (string)element.Attribute("name"),
                    Applications = ((string)element.Attribute("applications") ?? string.Empty).Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                };
                _companyManager.Companies.Add(company);
                if (company.Guid == activeGuid)
                {
                    _companyManager.ActiveCompany = company;
                    Information.Paths[PathParameter.COMPANYROOT] = Path.Combine(folder, (string)element.Attribute("path") ?? company.Guid);
                }
            }
        }
    }
}
