/*
 * Turns mandate, contact and company data into Word letters built from .dotx templates, and
 * exports a grid view to Excel. Each output file is named with a fixed prefix plus a millisecond
 * timestamp. Each letter field is a TemplateElement, which three parallel switches map to its
 * value, its column caption and its control name, while the TemplateElements array fixes the field
 * order. A single letter is filled in place through WordExport properties. A collection is packed
 * into a one-table DataSet and written as XML with its schema into a stream, which a separate
 * AppDomain reads through Shuttle; under Mono it is read in the current domain. When no output
 * folder is given, Documents\Tallatix\Sepa is used and created on demand.
 */
#define CODE_ANALYSIS

namespace Lannetra.Common.Sepa.DirectDebit.Model.ExportPrint
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Security;
  using System.Security.Policy;
  using DevExpress.XtraGrid.Views.Grid;
  using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
  using Lannetra.Components.OfficeExport;
  using Lannetra.Components.OfficeExport.Word;

  /// <summary>
  /// Determines the document template, which should be used for exporting content.
  /// </summary>
  public enum DocumentTemplate
  {
    /// <summary>
    /// The SEPA contact mandate basic internal info page 1 template.
    /// </summary>
    Basic1Internal,

    /// <summary>
    /// The SEPA contact mandate basic internal info page 2 template.
    /// </summary>
    Basic2Internal,

    /// <summary>
    /// The SEPA contact mandate B2B internal template.
    /// </summary>
    B2BInternal,

    /// <summary>
    /// The SEPA contact mandate basic external template.
    /// </summary>
    BasicExternal,

    /// <summary>
    /// The SEPA contact mandate B2B external template.
    /// </summary>
    B2BExternal,

    /// <summary>
    /// The SEPA contact mandate basic internal info page 3 template.
    /// </summary>
    Basic3Internal
  }

  /// <summary>
  /// Fields a letter can contain. Each member needs a case in GetTemplateElementValue,
  /// GetColumnCaption and GetTemplateElementName, because every one of those switches throws
  /// ArgumentOutOfRangeException for an unhandled member.
  /// </summary>
  internal enum TemplateElement
  {
    CustomerNumber,
    Company,
    Name,
    FirstName,
    City,
    Type,
    Zip,
    Bank,
    Bic,
    Iban,
    Street,
    MandateNumber,
    CreditorId,
    OwnCompanyName,
    OwnCompanyStreet,
    OwnCompanyZip,
    OwnCompanyCity,
    ConversionDate,
    Amount,
    Interval
  }

  /// <summary>
  /// Exporter class which is responsible for the actual transfer of data to Excel or Word.
  /// </summary>
  public static class Exporter
  {
    #region Template constants

    /// <summary>
    /// Template file names, which GetTemplateFullPath resolves against the form path;
    /// GetTemplateName maps each DocumentTemplate member to exactly one of them.
    /// </summary>
    private const string BasicExternalTemplateName = "SEPA-EinzugsermaechtigungBasis.dotx";
    private const string B2BExternalTemplateName = "SEPA-EinzugsermaechtigungB2B.dotx";
    private const string B2BInternalTemplateName = "SEPA-Abbuchungsverfahren.dotx";
    private const string Basic1InternalTemplateName = "SEPA-Infobrief1.dotx";
    private const string Basic2InternalTemplateName = "SEPA-Infobrief2.dotx";
    private const string Basic3InternalTemplateName = "SEPA-EinzugsermaechtigungBasis2.dotx";
    /// <summary>
    /// Output file prefixes, each followed by the timestamp from DateTimeRelatedFileNamePart; Word
    /// letters also get .docx, while the Excel name from ExcelFileDefaultName gets no extension.
    /// </summary>
    private const string ExcelExportedFileNamePrefix = "Status_gueltigkeit_";
    private const string B2BInternalExportedFileNamePrefix = "SEPA-Abbuchungsverfahren_";
    private const string Basic1InternalExportedFileNamePrefix = "SEPA-Infobrief1_";
    private const string Basic2InternalExportedFileNamePrefix = "SEPA-Infobrief2_";
    private const string Basic3InternalExportedFileNamePrefix = "SEPA-EinzugsermaechtigungBasis2_";
    private const string BasicExternalExportedFileNamePrefix = "SEPA-EinzugsermaechtigungBasis_";
    private const string B2BExternalExportedFileNamePrefix = "SEPA-EinzugsermaechtigungB2B_";

    private const string NotFoundTemplateElementErrorMessage = "Document template does not include expected element.";
    private const string OutputFolderErrorMessage = "Output folder must not include file name.";
    private const string FilePathErrorMessage = "File path must include file name.";

    /// <summary>
    /// Text written into the Type field: a B2B mandate gets the first value, and every other
    /// mandate type gets the second.
    /// </summary>
    private const string B2BMandateTypeDescription = "Abbuchungsauftrag";
    private const string BasicMandateTypeDescription = "Einzugsermächtigung";
    private const string DefaultOutputFolderPart1 = "Tallatix";
    private const string DefaultOutputFolderPart2 = "Sepa";

    /// <summary>
    /// Printed instead of a zero amount, or instead of an interval that is null, empty or only
    /// whitespace.
    /// </summary>
    private const string EmptyAmountDisplay = "__________";
    private const string EmptyIntervalDisplay = "_________________________";

    #endregion

    #region Data exchange constants

    /// <summary>
    /// Name of the only table in the DataSet that is handed to the summary table and placeholder
    /// list controls.
    /// </summary>
    private const string DataTableName = "Default";
    private const string DocExtension = ".docx";
    /// <summary>
    /// Culture for the amount, which gives a comma as the decimal separator and a dot between
    /// thousands.
    /// </summary>
    private const string GermanCulture = "de-DE";

    /// <summary>
    /// Each name serves as the WordExport property name for a single letter and as the DataTable
    /// column name for a collection.
    /// </summary>
    private const string CustomerNumberElementName = "CustomerNo";
    private const string CompanyElementName = "Company";
    private const string NameElementName = "Name";
    private const string FirstNameElementName = "FirstName";
    private const string CityElementName = "City";
    private const string ZipElementName = "Zip";
    private const string BankElementName = "Bank";
    private const string BicElementName = "BIC";
    private const string IbanElementName = "IBAN";
    private const string StreetElementName = "Street";
    private const string MandateNumberElementName = "MandatsNo";
    private const string CreditorIdElementName = "CreditorId";
    private const string OwnCompanyNameElementName = "OwnCompanyName";
    private const string OwnCompanyStreetElementName = "OwnCompanyStreet";
    private const string OwnCompanyZipElementName = "OwnCompanyZip";
    private const string OwnCompanyCityElementName = "OwnCompanyCity";
    private const string TypeElementName = "Type";
    private const string ConversionDateElementName = "ConversionDate";
    private const string AmountElementName = "Amount";
    private const string IntervalElementName = "Interval";
    /// <summary>
    /// Names of the two controls that a collection template must contain, and the control name set
    /// as the placeholder list's TemplateControlName.
    /// </summary>
    private const string SummaryTableElementName = "SummaryTable";
    private const string LetterListElementName = "LetterPlaceholder";
    private const string LetterElementName = "LetterTemplate";

    /// <summary>
    /// Captions are set only on the DataTable columns; the column names themselves come from the
    /// element names above.
    /// </summary>
    private const string CustomerNumberColumnCaption = "Kd.NR.";
    private const string CompanyColumnCaption = "Firma";
    private const string NameColumnCaption = "Name";
    private const string FirstNameColumnCaption = "Vorname";
    private const string CityColumnCaption = "Ort";
    private const string MandateTypeColumnCaption = "Einzugsart";
    private const string ZipColumnCaption = "Postleitzahl";
    private const string BankColumnCaption = "Kreditinstitut";
    private const string BicColumnCaption = "BIC";
    private const string IbanColumnCaption = "IBAN";
    private const string StreetColumnCaption = "Strasse";
    private const string MandateNumberColumnCaption = "MandatsNo";
    private const string CreditorIdColumnCaption = "CreditorId";
    private const string OwnCompanyNameColumnCaption = "OwnCompanyName";
    private const string OwnCompanyStreetColumnCaption = "OwnCompanyStreet";
    private const string OwnCompanyZipColumnCaption = "OwnCompanyZip";
    private const string OwnCompanyCityColumnCaption = "OwnCompanyCity";
    private const string ConversionDateColumnCaption = "ConversionDate";
    private const string AmountElementColumnCaption = "Amount";
    private const string IntervalColumnCaption = "Interval";

    /// <summary>
    /// Fixes the order of the columns and of each row's values, since AddRow fills a row by
    /// position. All twenty members are listed once each, and the last three (Interval, Amount,
    /// ConversionDate) differ from the enum order.
    /// </summary>
    private static readonly TemplateElement[] TemplateElements =
      {
        TemplateElement.CustomerNumber, TemplateElement.Company, TemplateElement.Name,
        TemplateElement.FirstName, TemplateElement.City, TemplateElement.Type,
        TemplateElement.Zip, TemplateElement.Bank, TemplateElement.Bic, TemplateElement.Iban,
        TemplateElement.Street, TemplateElement.MandateNumber, TemplateElement.CreditorId, TemplateElement.OwnCompanyName,
        TemplateElement.OwnCompanyStreet, TemplateElement.OwnCompanyZip, TemplateElement.OwnCompanyCity,
        TemplateElement.Interval, TemplateElement.Amount, TemplateElement.ConversionDate,
      };

    #endregion

    #region Properties

    /// <summary>
    /// Local time as two-digit year, month, day, hour, minute, second and milliseconds, 15 digits
    /// in all. Every read takes a fresh value, so two exports with the same prefix in the same
    /// millisecond produce the same file name.
    /// </summary>
    private static string DateTimeRelatedFileNamePart
    {
      get
      {
        return DateTime.Now.ToString("yyMMddHHmmssfff", CultureInfo.InvariantCulture);
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Builds the template path from ApplicationInfo.FormPath. When IsOptionLfo returns 1, the
    /// short name is BH, FK or LG in any case, and the form path contains one of that application's
    /// folder segments, the path is replaced by its parent, so the template is read one level up.
    /// At most one block applies, and it climbs one level only.
    /// </summary>
    private static string GetTemplateFullPath(string templateName, string appShortName)
    {
        // variable having FormPath
        var TemplatePath = ApplicationInfo.FormPath;

        if (ApplicationInfo.IsOptionLfo(appShortName) == 1)
        {
            if (appShortName.ToUpperInvariant().Equals("BH"))
            {
                // Contains is case-sensitive and matches anywhere in the path, so any path
                // containing \bh, such as one with \bhx, also counts.
                if (TemplatePath.Contains(@"\pcbh") ||
                    TemplatePath.Contains(@"\bh")
                    )

                {
                    DirectoryInfo parentOfTplDir = Directory.GetParent(TemplatePath);
                    TemplatePath = parentOfTplDir.FullName;
                }
            }

            if (appShortName.ToUpperInvariant().Equals("FK"))
            {
                if (TemplatePath.Contains(@"\pcfk") ||
                    TemplatePath.Contains(@"\fa")
                    )

                {
                    DirectoryInfo parentOfTplDir = Directory.GetParent(TemplatePath);
                    TemplatePath = parentOfTplDir.FullName;
                }
              }

            if (appShortName.ToUpperInvariant().Equals("LG"))
            {
                if (TemplatePath.Contains(@"\loge") ||
                    TemplatePath.Contains(@"\lg")
                    )

                {
                    DirectoryInfo parentOfTplDir = Directory.GetParent(TemplatePath);
                    TemplatePath = parentOfTplDir.FullName;
                }
              }
        }

        // With no adjustment, the template sits directly in the form path.
        return Path.Combine(TemplatePath, templateName);
    }

    /// <summary>
    ///  The name of the template, according to <see cref="DocumentTemplate "/>.
    /// </summary>
    /// <param name="documentTemplate">The document template.</param>
    /// <returns>The name of the template today written to <see cref="DocumentTemplate "/>.</returns>
    private static string GetTemplateName(DocumentTemplate documentTemplate)
    {
      switch (documentTemplate)
      {
        case DocumentTemplate.Basic1Internal:
          return Basic1InternalTemplateName;

        case DocumentTemplate.Basic2Internal:
          return Basic2InternalTemplateName;

        case DocumentTemplate.Basic3Internal:
          return Basic3InternalTemplateName;

        case DocumentTemplate.B2BInternal:
          return B2BInternalTemplateName;

        case DocumentTemplate.BasicExternal:
          return BasicExternalTemplateName;

        case DocumentTemplate.B2BExternal:
          return B2BExternalTemplateName;

        // Any value outside the six members, such as an integer cast to the enum, throws here.
        default:
          throw new ArgumentOutOfRangeException("documentTemplate");
      }
    }

    /// <summary>
    /// Gets the prefix, which should be used for naming the file, which should be export.
    /// </summary>
    /// <returns>The prefix, which should be used for naming the file, which should be export.</returns>
    private static string GetPrefixForExportedFileName(DocumentTemplate documentTemplate)
    {
      // Must stay in step with GetTemplateName: a template member without a prefix here makes the
      // export throw once the letter data has been built.
      switch (documentTemplate)
      {
        case DocumentTemplate.Basic1Internal:
          return Basic1InternalExportedFileNamePrefix;
          
        case DocumentTemplate.Basic2Internal:
          return Basic2InternalExportedFileNamePrefix;

        case DocumentTemplate.Basic3Internal:
          return Basic3InternalExportedFileNamePrefix;

        case DocumentTemplate.B2BInternal:
          return B2BInternalExportedFileNamePrefix;

        case DocumentTemplate.BasicExternal:
          return BasicExternalExportedFileNamePrefix;

        case DocumentTemplate.B2BExternal:
          return B2BExternalExportedFileNamePrefix;

        default:
          throw new ArgumentOutOfRangeException("documentTemplate");
      }
    }

    /// <summary>
    /// Builds one row by asking GetTemplateElementValue for each element in turn. Values are
    /// positional, so templateElements must match the table's columns in count and in order.
    /// </summary>
    private static void AddRow(
      DataTable dataTable,
      TemplateDataSource templateDataSource,
      IEnumerable<TemplateElement> templateElements)
    {
      var values = new List<object>();

      foreach (TemplateElement item in templateElements)
      {
        values.Add(GetTemplateElementValue(item, templateDataSource));
      }

      dataTable.Rows.Add(values.ToArray());
    }

    /// <summary>
    /// Reads one field. ContactItem and MandateItem are dereferenced with no null check, so the
    /// caller must set both; a null CompanyInfoData is allowed and gives empty strings for the four
    /// own-company fields.
    /// </summary>
    private static string GetTemplateElementValue(
      TemplateElement templateElement,
      TemplateDataSource templateDataSource)
    {
      switch (templateElement)
      {
        // Contact fields are passed on as they are, with no placeholder when they are empty.
        case TemplateElement.CustomerNumber:
          return templateDataSource.ContactItem.Number;

        case TemplateElement.Company:
          return templateDataSource.ContactItem.CompanyName;

        case TemplateElement.Name:
          return templateDataSource.ContactItem.LastName;

        case TemplateElement.FirstName:
          return templateDataSource.ContactItem.FirstName;

        case TemplateElement.City:
          return templateDataSource.ContactItem.City;

        case TemplateElement.Type:
          // Only a B2B mandate gets the B2B description (Abbuchungsauftrag); every other type
          // gets the basic description.
          return templateDataSource.MandateItem.Type == MandateSepaType.B2B
                   ? B2BMandateTypeDescription : BasicMandateTypeDescription;

        case TemplateElement.Zip:
          return templateDataSource.ContactItem.ZipCode;

        case TemplateElement.Bank:
          return templateDataSource.ContactItem.BankName;

        case TemplateElement.Bic:
          return templateDataSource.ContactItem.Bic;

        case TemplateElement.Iban:
          return templateDataSource.ContactItem.Iban;

        case TemplateElement.Street:
          return templateDataSource.ContactItem.Street;

        case TemplateElement.MandateNumber:
          return templateDataSource.MandateItem.Number;

        case TemplateElement.CreditorId:
          return templateDataSource.CreditorIdentifier;

        case TemplateElement.OwnCompanyName:
          // Name and Name2 are joined by one space, so Name "A" and Name2 "B" give "A B"; an empty
          // Name2 leaves a trailing space.
          return templateDataSource.CompanyInfoData != null
                   ? string.Format(
                     CultureInfo.InvariantCulture,
                     "{0} {1}",
                     templateDataSource.CompanyInfoData.Name,
                     templateDataSource.CompanyInfoData.Name2)
                   : string.Empty;

        case TemplateElement.OwnCompanyStreet:
          // Street and house number are joined the same way, so "Hauptstr." and "5" give
          // "Hauptstr. 5".
          return templateDataSource.CompanyInfoData != null
                   ? string.Format(
                     CultureInfo.InvariantCulture,
                     "{0} {1}",
                     templateDataSource.CompanyInfoData.Street,
                     templateDataSource.CompanyInfoData.StreetNumber)
                   : string.Empty;

        case TemplateElement.OwnCompanyZip:
          return templateDataSource.CompanyInfoData != null
                   ? templateDataSource.CompanyInfoData.PostalCode
                   : string.Empty;

        case TemplateElement.OwnCompanyCity:
          return templateDataSource.CompanyInfoData != null
                   ? templateDataSource.CompanyInfoData.City
                   : string.Empty;

        // Zero prints the blank line. Any other value uses German grouping with two decimals, so
        // 1234.5 becomes "1.234,50".
        case TemplateElement.Amount:
          return templateDataSource.Amount != 0.0
                   ? templateDataSource.Amount.ToString("n2", CultureInfo.GetCultureInfo(GermanCulture))
                   : EmptyAmountDisplay;

        // Uses the current culture's short date pattern, unlike the amount, which always uses
        // German formatting.
        case TemplateElement.ConversionDate:
          return templateDataSource.ConversionDate.ToShortDateString();

        // A null, empty or whitespace-only interval prints the blank line instead.
        case TemplateElement.Interval:
          return !string.IsNullOrWhiteSpace(templateDataSource.Interval)
                   ? templateDataSource.Interval : EmptyIntervalDisplay;

        default:
          throw new ArgumentOutOfRangeException("templateElement");
      }
    }

    /// <summary>
    /// Column captions for the DataTable; only the collection export uses them.
    /// </summary>
    private static string GetColumnCaption(TemplateElement templateElement)
    {
      switch (templateElement)
      {
        case TemplateElement.CustomerNumber:
          return CustomerNumberColumnCaption;

        case TemplateElement.Company:
          return CompanyColumnCaption;

        case TemplateElement.Name:
          return NameColumnCaption;

        case TemplateElement.FirstName:
          return FirstNameColumnCaption;

        case TemplateElement.City:
          return CityColumnCaption;

        case TemplateElement.Type:
          return MandateTypeColumnCaption;

        case TemplateElement.Zip:
          return ZipColumnCaption;

        case TemplateElement.Bank:
          return BankColumnCaption;

        case TemplateElement.Bic:
          return BicColumnCaption;

        case TemplateElement.Iban:
          return IbanColumnCaption;

        case TemplateElement.Street:
          return StreetColumnCaption;

        case TemplateElement.MandateNumber:
          return MandateNumberColumnCaption;

        case TemplateElement.CreditorId:
          return CreditorIdColumnCaption;

        case TemplateElement.OwnCompanyName:
          return OwnCompanyNameColumnCaption;

        case TemplateElement.OwnCompanyStreet:
          return OwnCompanyStreetColumnCaption;

        case TemplateElement.OwnCompanyZip:
          return OwnCompanyZipColumnCaption;

        case TemplateElement.OwnCompanyCity:
          return OwnCompanyCityColumnCaption;

        case TemplateElement.Amount:
          return AmountElementColumnCaption;

        case TemplateElement.ConversionDate:
          return ConversionDateColumnCaption;

        case TemplateElement.Interval:
          return IntervalColumnCaption;

        default:
          throw new ArgumentOutOfRangeException("templateElement");
      }
    }

    /// <summary>
    /// The returned name serves as the WordExport property name and as the DataTable column name,
    /// so two elements must never share one.
    /// </summary>
    private static string GetTemplateElementName(TemplateElement templateElement)
    {
      switch (templateElement)
      {
        case TemplateElement.CustomerNumber:
          return CustomerNumberElementName;

        case TemplateElement.Company:
          return CompanyElementName;

        case TemplateElement.Name:
          return NameElementName;

        case TemplateElement.FirstName:
          return FirstNameElementName;

        case TemplateElement.City:
          return CityElementName;

        case TemplateElement.Type:
          return TypeElementName;

        case TemplateElement.Zip:
          return ZipElementName;

        case TemplateElement.Bank:
          return BankElementName;

        case TemplateElement.Bic:
          return BicElementName;

        case TemplateElement.Iban:
          return IbanElementName;

        case TemplateElement.Street:
          return StreetElementName;

        case TemplateElement.MandateNumber:
          return MandateNumberElementName;

        case TemplateElement.CreditorId:
          return CreditorIdElementName;

        case TemplateElement.OwnCompanyName:
          return OwnCompanyNameElementName;

        case TemplateElement.OwnCompanyStreet:
          return OwnCompanyStreetElementName;

        case TemplateElement.OwnCompanyZip:
          return OwnCompanyZipElementName;

        case TemplateElement.OwnCompanyCity:
          return OwnCompanyCityElementName;

        case TemplateElement.Amount:
          return AmountElementName;

        case TemplateElement.ConversionDate:
          return ConversionDateElementName;

        case TemplateElement.Interval:
          return IntervalElementName;

        default:
          throw new ArgumentOutOfRangeException("templateElement");
      }
    }

    /// <summary>
    /// No data type is given, so the column stays a string column, which matches the strings that
    /// GetTemplateElementValue returns.
    /// </summary>
    private static void AddColumn(DataTable dataTable, string contentControlIdentifier, string columnCaption)
    {
      using (var dataColumn = new DataColumn())
      {
        dataColumn.ColumnName = contentControlIdentifier;
        dataColumn.Caption = columnCaption;
        dataTable.Columns.Add(dataColumn);
      }
    }

    /// <summary>
    /// With no folder given, returns DefaultOutputFolder, which is created if missing; a given
    /// folder is only checked, never created. A given folder must end with a separator: "C:\Out\"
    /// passes because Path.GetFileName returns an empty string, while "C:\Out" is rejected because
    /// it returns "Out".
    /// </summary>
    private static string GetValidatedOutputFolder(string outputFolder)
    {
      if (string.IsNullOrWhiteSpace(outputFolder))
      {
        outputFolder = DefaultOutputFolder;
      }
      else
      {
        ValidatePath(outputFolder, false);
      }

      return outputFolder;
    }

    /// <summary>
    /// Path.GetFullPath is called only so that a badly formed path throws; its result is discarded.
    /// The last path component is then checked against shouldIncludeFileName: a file path must end
    /// in a name, and a folder path must not.
    /// </summary>
    private static void ValidatePath(string path, bool shouldIncludeFileName)
    {
      Path.GetFullPath(path);

      // No exception gets thrown when file name is an empty string or contains only whitespaces
      // So to ensure that we have a valid file name, we are performing the following check
      bool validFileName = !string.IsNullOrWhiteSpace(Path.GetFileName(path));

      if (shouldIncludeFileName)
      {
        if (!validFileName)
        {
          throw new ArgumentException(FilePathErrorMessage, "path");
        }
      }
      else if (validFileName)
      {
        throw new ArgumentException(OutputFolderErrorMessage, "path");
      }
    }

    #endregion

    #region Excel

    /// <summary>
    /// Default Excel file name with no folder or extension: the prefix followed by the 15-digit
    /// timestamp.
    /// </summary>
    public static string ExcelFileDefaultName
    {
      get
      {
        return ExcelExportedFileNamePrefix + DateTimeRelatedFileNamePart;
      }
    }

    /// <summary>
    /// The default output folder
    /// </summary>
    public static string DefaultOutputFolder
    {
      get
      {
        // Resolves to Documents\Tallatix\Sepa under the user's profile.
        var userHome = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        var pathForDefaultSaveLocationOfExcelExportedFile = Path.Combine(
          userHome, DefaultOutputFolderPart1, DefaultOutputFolderPart2);

        // Runs only when the folder is missing. An empty file named Tallatix in Documents would
        // make CreateDirectory fail, so that file is deleted first; if the file is not empty it
        // stays, and CreateDirectory then throws.
        if (!Directory.Exists(pathForDefaultSaveLocationOfExcelExportedFile))
        {
          FileInfo fileInfo = new FileInfo(Path.Combine(userHome, DefaultOutputFolderPart1));
          if (fileInfo.Exists && string.IsNullOrWhiteSpace(fileInfo.Extension) && fileInfo.Length == 0)
          {
            fileInfo.Delete();
          }

          Directory.CreateDirectory(pathForDefaultSaveLocationOfExcelExportedFile);
        }

        return pathForDefaultSaveLocationOfExcelExportedFile;
      }
    }

    /// <summary>
    /// Requires fullPath to end in a file name before the grid is passed to LexExportToExcel;
    /// unlike the Word exports, no default folder applies here.
    /// </summary>
    public static void ExportToExcel(GridView gridView, string fullPath)
    {
      if (gridView == null)
      {
        throw new ArgumentNullException("gridView");
      }

      ValidatePath(fullPath, true);

      gridView.LexExportToExcel(fullPath);
    }

    #endregion

    #region Word

    /// <summary>
    /// Creates Word document with content controls, which are filled by content from list of business entities.
    /// </summary>
    /// <param name="templateDataSource">Business entity for replacing content controls with content.</param>
    /// <param name="documentTemplate">The document template.</param>
    /// <returns>Full path of the created file.</returns>
    public static string ExportToWordLetterSingleTemplate(
      TemplateDataSource templateDataSource,
      DocumentTemplate documentTemplate,
      string appShortName)
    {
      // A null output folder selects DefaultOutputFolder later on.
      return ExportToWordLetterSingleTemplate(templateDataSource, documentTemplate, null, appShortName);
    }

    /// <summary>
    /// Creates Word document with content controls, which are filled by content from list of business entities.
    /// </summary>
    /// <param name="templateDataSource">Business entity for replacing content controls with content.</param>
    /// <param name="documentTemplate">The document template.</param>
    /// <param name="outputFolder">Folder where created file will be saved to. 
    /// If <paramref name="outputFolder"/> is <see langword="null"/> empty string or only spaces,
    /// then file is saved to folder C:\Users\{UserName}\Documents\Tallatix\Sepa.</param>
    /// <returns>Full path of the created file.</returns>
    public static string ExportToWordLetterSingleTemplate(
      TemplateDataSource templateDataSource,
      DocumentTemplate documentTemplate,
      string outputFolder,
      string appShortName)
    {
      // Every element is added as a property, and GetTemplateElementValue runs for each one, so
      // ContactItem and MandateItem must be set even if the template shows only some fields.
      IWordExport document = new WordExport();
      foreach (var item in TemplateElements)
      {
        document.AddProperty(GetTemplateElementName(item), GetTemplateElementValue(item, templateDataSource));
      }

      // The prefix lookup comes before the folder check, so an unknown template throws before a
      // default folder is created.
      string prefixForExportedFileName = GetPrefixForExportedFileName(documentTemplate);
      string fileName = prefixForExportedFileName + DateTimeRelatedFileNamePart + DocExtension;

      outputFolder = GetValidatedOutputFolder(outputFolder);
      string filePath = Path.Combine(outputFolder, fileName);

      // The template path is resolved only at this point, and the filled document is written to
      // filePath, which is returned.
      document.GenerateDocumentFromTemplate(GetTemplateFullPath(GetTemplateName(documentTemplate), appShortName), filePath);

      return filePath;
    }

    /// <summary>
    /// Creates Word document with content controls, which are filled by content from list of business entities.
    /// </summary>
    /// <param name="templateDataSources">List of business entities for replacing content controls with content.</param>
    /// <param name="documentTemplate">The document template.</param>
    /// <returns>Full path of the created file.</returns>
    public static string ExportToWordLetterCollectionTemplate(
      Collection<TemplateDataSource> templateDataSources,
      DocumentTemplate documentTemplate,
      string appShortName)
    {
      // A null output folder selects DefaultOutputFolder inside the export.
      return ExportToWordLetterCollectionTemplate(templateDataSources, documentTemplate, null, appShortName);
    }

    /// <summary>
    /// Creates Word document with content controls, which are filled by content from list of business entities.
    /// </summary>
    /// <param name="templateDataSources">List of business entities for replacing content controls with content.</param>
    /// <param name="documentTemplate">The document template.</param>
    /// <param name="outputFolder">Folder where created file will be saved to. 
    /// If <paramref name="outputFolder"/> is <see langword="null"/> empty string or only spaces,
    /// then file is saved to folder C:\Users\{UserName}\Documents\Tallatix\Sepa.</param>
    /// <returns>Full path of the created file.</returns>
    public static string ExportToWordLetterCollectionTemplate(
      Collection<TemplateDataSource> templateDataSources,
      DocumentTemplate documentTemplate,
      string outputFolder,
      string appShortName)
    {
      // Only the collection itself is checked; an empty collection gives a table that has columns
      // but no rows.
      if (templateDataSources == null)
      {
        throw new ArgumentNullException("templateDataSources");
      }

      using (var dataSet = new DataSet())
      {
        dataSet.Locale = CultureInfo.CurrentCulture;

        // Columns are added from TemplateElements and each row is built from the same array, which
        // keeps the values aligned with the columns.
        var dataTable = dataSet.Tables.Add(DataTableName);

        foreach (TemplateElement templateElement in TemplateElements)
        {
          AddColumn(dataTable, GetTemplateElementName(templateElement), GetColumnCaption(templateElement));
        }

        foreach (TemplateDataSource templateDataSource in templateDataSources)
        {
          AddRow(dataTable, templateDataSource, TemplateElements);
        }

        var templateName = GetTemplateName(documentTemplate);
        // Resolved in this domain before the data moves on, so ApplicationInfo is read here.
        var templateFullPath = GetTemplateFullPath( templateName, appShortName );

        using (MemoryStream ms = new MemoryStream())
        {
          // The schema is written so that ReadXml on the other side rebuilds the same table and
          // columns; Position is reset to 0 because ReadXml reads from the current position.
          dataSet.WriteXml(ms, XmlWriteMode.WriteSchema);
          ms.Position = 0;

          // Under Mono a stream read across domains hands no data back, so the export runs in this
          // domain there.
          if (Type.GetType("Mono.Runtime") != null)
          {
            return ExportToWordLetterCollectionTemplate(ms, templateFullPath, documentTemplate, outputFolder, appShortName);
          }

          // The new domain's base directory is this assembly's folder, so it can load Exporter and
          // Shuttle, and it uses the current configuration file.
          var applicationDir = new FileInfo(typeof(Shuttle).Assembly.Location);
          var appDomainSetup = new AppDomainSetup
                                 {
                                   ApplicationBase = applicationDir.Directory.FullName,
                                   DisallowBindingRedirects = false,
                                   DisallowCodeDownload = true,
                                   ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile
                                 };

          // The new domain receives host evidence for the MyComputer zone.
          var evidence = new Evidence();
          AddMyComputerZone(evidence);
          var domain = AppDomain.CreateDomain("qwertzlog", evidence, appDomainSetup);
          // Shuttle derives from MarshalByRefObject, so this returns a proxy and Run executes
          // inside the new domain. The delegate targets the static private overload, which
          // therefore runs there and reads the MemoryStream by reference from this domain.
          var shuttle = (Shuttle)domain.CreateInstanceAndUnwrap(typeof(Shuttle).Assembly.FullName, typeof(Shuttle).FullName);
          // From here on the variable holds the output file path returned by the export, not the
          // template path.
          templateFullPath = shuttle.Run(ExportToWordLetterCollectionTemplate, ms, templateFullPath, documentTemplate, outputFolder, appShortName );

          // The domain is unloaded after Run returns, and the path string has already been copied
          // into this domain.
          AppDomain.Unload(domain);
          return templateFullPath;
        }
      }
    }

    /// <summary>
    /// Kept apart because Mono lacks AddHostEvidence and refuses any method that calls it.
    /// </summary>
    private static void AddMyComputerZone(Evidence evidence)
    {
      evidence.AddHostEvidence(new Zone(SecurityZone.MyComputer));
    }

    /// <summary>
    /// Runs in the export domain, or in place under Mono. It rebuilds the DataSet from the stream,
    /// fills the summary table control and then the placeholder list, which uses the LetterTemplate
    /// control for each row, and saves the document under a prefixed, timestamped name. If either
    /// control is missing, InvalidOperationException is thrown before anything is saved.
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
    [SuppressMessage("Microsoft.Globalization", "CA1306:SetLocaleForDataTypes")]
    private static string ExportToWordLetterCollectionTemplate(
      Stream stream,
      string path,
      DocumentTemplate documentTemplate,
      string outputFolder,
      string appShortName )
    {
      var dataSet = new DataSet();
      // Auto mode reads the inline schema written by the caller, so the Default table and its
      // columns come back as they were.
      dataSet.ReadXml(stream, XmlReadMode.Auto);

      using (var document = Document.Load(path))
      {
        var simpleTableControl = document.Controls.GetByName<SimpleTableControl>(SummaryTableElementName).FirstOrDefault();
        if (simpleTableControl == null)
        {
          throw new InvalidOperationException(NotFoundTemplateElementErrorMessage);
        }

        simpleTableControl.DataSet = dataSet;
        simpleTableControl.Process();

        // The same DataSet feeds both controls, so the summary and the letters are built from
        // identical rows.
        var placeholderListControl = document.Controls.GetByName<PlaceholderListControl>(LetterListElementName).FirstOrDefault();
        if (placeholderListControl == null)
        {
          throw new InvalidOperationException(NotFoundTemplateElementErrorMessage);
        }

        placeholderListControl.TemplateControlName = LetterElementName;
        placeholderListControl.DataSet = dataSet;
        placeholderListControl.Process();

        // The timestamp is taken at save time in the export domain, and a blank outputFolder
        // resolves to DefaultOutputFolder there, which is created if needed.
        string prefixForExportedFileName = GetPrefixForExportedFileName(documentTemplate);
        string fileName = prefixForExportedFileName + DateTimeRelatedFileNamePart + DocExtension;

        outputFolder = GetValidatedOutputFolder(outputFolder);
        var filePath = Path.Combine(outputFolder, fileName);
        // The path travels back through Shuttle.Run to the public overload, which returns it.
        document.Save(filePath, DocumentType.Document);

        return filePath;
      }
    }

    #endregion

    /// <summary>
    /// Matches the signature of the private collection overload, so Shuttle.Run can call it in the
    /// export domain.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public delegate string ShuttleDelegate(Stream stream, string path, DocumentTemplate documentTemplate, string outputFolder, string appShortName );

    /// <summary>
    /// Marshalled by reference, so an instance created in another domain is used through a proxy;
    /// Run simply invokes the given delegate in the domain that owns the instance.
    /// </summary>
    private class Shuttle : MarshalByRefObject
    {
      [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
      public string Run(ShuttleDelegate ed, Stream stream, string path, DocumentTemplate documentTemplate, string outputFolder, string appShortName )
      {
        return ed(stream, path, documentTemplate, outputFolder, appShortName);
      }
    }
  }
}
