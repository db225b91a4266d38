// Stand-in for the host's company administration (Tallatix.BusinessComponents.Administration): the companies of the
// session settings file (see SessionInstance.cs) and enum description texts.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Tallatix.BusinessComponents.Core.Objects;

namespace Tallatix.BusinessComponents.Administration.Objects
{
    public enum CompanyInfoFilter
    {
        None
    }

    public interface ICompanyInfo
    {
        string Name { get; }

        string Guid { get; }
    }

    public interface ICompanyManager
    {
        SessionInstance Instance { get; }

        ICompanyInfo GetActiveCompanyInfo();

        ReadOnlyCollection<ICompanyInfo> LoadCompanyInfoList(CompanyInfoFilter filter);

        bool IsApplicationEnabled(string applicationShortName);
    }

    internal class CompanyInfo : ICompanyInfo
    {
        public string Name { get; set; }

        public string Guid { get; set; }

        public string[] Applications { get; set; }
    }

    internal class CompanyManager : ICompanyManager
    {
        internal CompanyManager(SessionInstance instance)
        {
            Instance = instance;
            Companies = new List<CompanyInfo>();
        }

        public SessionInstance Instance { get; private set; }

        internal List<CompanyInfo> Companies { get; private set; }

        internal CompanyInfo ActiveCompany { get; set; }

        public ICompanyInfo GetActiveCompanyInfo()
        {
            return ActiveCompany;
        }

        public ReadOnlyCollection<ICompanyInfo> LoadCompanyInfoList(CompanyInfoFilter filter)
        {
            return new ReadOnlyCollection<ICompanyInfo>(Companies.ConvertAll(company => (ICompanyInfo)company));
        }

        public bool IsApplicationEnabled(string applicationShortName)
        {
            return ActiveCompany != null &&
                   Array.Exists(ActiveCompany.Applications, app => string.Equals(app, applicationShortName, StringComparison.OrdinalIgnoreCase));
        }
    }
}

namespace Tallatix.BusinessComponents.Administration
{
    public static class EnumInfoBuilder<T>
    {
        /// <summary>
        /// The value's Description text, or its name when it has none.
        /// </summary>
        public static string GetDescription(T value)
        {
            var name = value.ToString();
            var field = typeof(T).GetField(name);
            var attributes = field == null ? new DescriptionAttribute[0] : (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : name;
        }
    }
}
