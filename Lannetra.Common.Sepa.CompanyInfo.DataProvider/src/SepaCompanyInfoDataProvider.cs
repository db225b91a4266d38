/*
 * Keeps per-company SEPA check data in one XML file under a given directory and serves it by
 * company id. The constructor resolves the file path, makes sure the directory exists, and loads
 * the whole file into a list and an id-keyed dictionary that hold the same objects. GetById reads
 * from that dictionary, and it can add a blank entry in memory. Save updates or adds an entry and
 * then rewrites the entire file. FillList copies LastChecked, SepaRecords and TotalRecords from
 * stored entries onto the caller's objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Lannetra.Common.Sepa.CompanyInfo.Interfaces;
using Lannetra.Common.Sepa.DataExchangeContainer;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;

namespace Lannetra.Common.Sepa.CompanyInfo.DataProvider
{
    public class SepaCompanyInfoDataProvider : ISepaCompanyInfoDataProvider
    {
        public const string DataFileName = "SepaCompanyInfo.xml";

        private FileInfo _file;

        /// <summary>
        /// This list is what gets serialized. Every add must also go into _companyInfoDictFromFile
        /// so lookups and the saved file stay in step.
        /// </summary>
        private List<SepaCompanyInfo> _companyInfoListFromFile;
        private Dictionary<string, SepaCompanyInfo> _companyInfoDictFromFile;

        /// <summary>
        /// Initializes a new instance of the <see cref="SepaCompanyInfoDataProvider"/> class. 
        /// </summary>
        /// <param name="path">database path</param>
        public SepaCompanyInfoDataProvider(string path)
        {
            // For example, a path of "C:\db" gives "C:\db\SepaCompanyInfo.xml".
            this._file = new FileInfo(Path.Combine(path, DataFileName));

            // Creating the directory here lets SaveToFile create the file later without failing on
            // a missing folder.
            if (!this._file.Directory.Exists)
            {
                this._file.Directory.Create();
            }

            // The data is read only once, so changes made to the file by other instances after
            // construction are not seen.
            this.LoadFromFile();
        }

        public string FileName
        {
            get
            {
                return DataFileName;
            }
        }

        /// <summary>
        /// Fills the sepa company information list.
        /// </summary>
        /// <param name="companyInfoListToFill">The sepa company information list to fill.</param>
        public void FillList(ReadOnlyCollection<ISepaCompanyInfo> companyInfoListToFill)
        {
            if (companyInfoListToFill == null)
            {
                throw new ArgumentNullException("companyInfoListToFill");
            }

            foreach (var currentCompanyInfo in companyInfoListToFill)
            {
                // Passing false means filling never adds entries. Ids that are not stored leave
                // the caller's object unchanged.
                var companyInfoFromFile = this.GetById(currentCompanyInfo.Id, false);

                if (companyInfoFromFile != null)
                {
                    currentCompanyInfo.LastChecked = companyInfoFromFile.LastChecked;
                    currentCompanyInfo.SepaRecords = companyInfoFromFile.SepaRecords;
                    currentCompanyInfo.TotalRecords = companyInfoFromFile.TotalRecords;
                }
            }
        }

        /// <summary>
        /// Save the specified sepa company information.
        /// </summary>
        /// <param name="companyInfoToSave">The sepa company information.</param>
        public void Save(ISepaCompanyInfo companyInfoToSave)
        {
            if (companyInfoToSave == null)
            {
                throw new ArgumentNullException("companyInfoToSave");
            }

            var companyInfoFromFile = this.GetById(companyInfoToSave.Id, false);

            if (companyInfoFromFile == null)
            {
                // An unknown id gets a new SepaCompanyInfo built from the argument. It goes into
                // both the list and the dictionary.
                var newCompanyInfoFileContainer = new SepaCompanyInfo(companyInfoToSave);
                this._companyInfoListFromFile.Add(newCompanyInfoFileContainer);
                this._companyInfoDictFromFile.Add(newCompanyInfoFileContainer.Id, newCompanyInfoFileContainer);
            }
            else
            {
                companyInfoFromFile.LastChecked = companyInfoToSave.LastChecked;
                companyInfoFromFile.SepaRecords = companyInfoToSave.SepaRecords;
                companyInfoFromFile.TotalRecords = companyInfoToSave.TotalRecords;
            }

            // Every save rewrites the whole list. This also persists any blank entries that
            // GetById created earlier with createNewIfNotExists.
            this.SaveToFile();
        }

        /// <summary>
        /// Gets the SEPA company info by company id.
        /// </summary>
        /// <param name="id">The company identifier.</param>
        /// <param name="createNewIfNotExists">if set to <c>true</c> create new if not exists.</param>
        /// <returns>SEPA company info for specified company</returns>
        public ISepaCompanyInfo GetById(string id, bool createNewIfNotExists)
        {
            // A null id makes the dictionary lookup throw ArgumentNullException.
            if (this._companyInfoDictFromFile.ContainsKey(id))
            {
                return this._companyInfoDictFromFile[id];
            }
            else
            {
                if (createNewIfNotExists)
                {
                    // The new entry exists only in memory until a later Save writes the file.
                    var newCompanyInfo = new SepaCompanyInfo(id);
                    this._companyInfoListFromFile.Add(newCompanyInfo);
                    this._companyInfoDictFromFile.Add(newCompanyInfo.Id, newCompanyInfo);

                    return newCompanyInfo;
                }

                return null;
            }
        }

        /// <summary>
        /// Loads the sepa company information file.
        /// </summary>
        private void LoadFromFile()
        {
            // The dictionary is rebuilt from scratch. A missing or empty file yields empty
            // collections rather than an error.
            this._companyInfoDictFromFile = new Dictionary<string, SepaCompanyInfo>();
            if (!this._file.Exists)
            {
                this._companyInfoListFromFile = new List<SepaCompanyInfo>();
                return;
            }

            var fileSerializer = new XmlSerializer(typeof(List<SepaCompanyInfo>));
            using (var fileStream = this._file.Open(FileMode.OpenOrCreate, FileAccess.Read))
            {
                if (fileStream.Length == 0)
                {
                    this._companyInfoListFromFile = new List<SepaCompanyInfo>();
                }
                else
                {
                    // DTD processing is prohibited and no resolver is set, so the XML reader
                    // processes no DTDs or external entities.
                    var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (var xmlReader = XmlReader.Create(fileStream, readerSettings))
                    {
                        this._companyInfoListFromFile = (List<SepaCompanyInfo>)fileSerializer.Deserialize(xmlReader);
                    }

                    foreach (var export in this._companyInfoListFromFile)
                    {
                        // Ids must be unique in the file, because Dictionary.Add throws
                        // ArgumentException on a duplicate key and aborts construction.
                        this._companyInfoDictFromFile.Add(export.Id, export);
                    }
                }
            }
        }

        /// <summary>
        /// Save the sepa company information to file.
        /// </summary>
        private void SaveToFile()
        {
            var fileSerializer = new XmlSerializer(typeof(List<SepaCompanyInfo>));
            // FileMode.Create truncates an existing file, so the file ends up holding exactly the
            // serialized list.
            using (var fileStream = this._file.Open(FileMode.Create, FileAccess.ReadWrite))
            {
                fileSerializer.Serialize(fileStream, this._companyInfoListFromFile);
            }
        }
    }
}
