namespace Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer
{
  using System.Globalization;
  using System.Linq;
  using Lannetra.Common.Sepa.CompanyInfo.DataProvider;
  using Tallatix.BusinessComponents.Core.Objects;

  /// <summary>
  /// Checks shared by the direct-debit dialogs and the host calls.
  /// </summary>
  public class CommonValidations
  {
    private const int CreditorIdentifierLength = 18;
    private const string GermanCountryCode = "DE";

    /// <summary>
    /// A German creditor identifier: "DE", two check digits, a three character business code and
    /// the eleven digit national identifier, e.g. DE98ZZZ09999999999. The check digits are 98 minus
    /// the remainder modulo 97 of the national identifier followed by "DE00" (letters as 10..35);
    /// the business code takes no part in it.
    /// </summary>
    public bool IsCreditorIdentifierValid(string creditorIdentifier, out string message)
    {
      message = string.Empty;

      if (string.IsNullOrEmpty(creditorIdentifier) || creditorIdentifier.Length != CreditorIdentifierLength)
      {
        message = "Die Gläubiger-Identifikationsnummer muss 18 Zeichen lang sein.";
        return false;
      }

      if (!creditorIdentifier.StartsWith(GermanCountryCode, System.StringComparison.Ordinal))
      {
        message = "Die Gläubiger-Identifikationsnummer muss mit 'DE' beginnen.";
        return false;
      }

      string checkDigits = creditorIdentifier.Substring(2, 2);
      string businessCode = creditorIdentifier.Substring(4, 3);
      string nationalIdentifier = creditorIdentifier.Substring(7);
      if (!checkDigits.All(char.IsDigit) || !nationalIdentifier.All(char.IsDigit) || !businessCode.All(char.IsLetterOrDigit))
      {
        message = "Die Gläubiger-Identifikationsnummer enthält ungültige Zeichen.";
        return false;
      }

      int remainder = 0;
      foreach (char character in nationalIdentifier + GermanCountryCode + "00")
      {
        string value = char.IsDigit(character)
                         ? character.ToString()
                         : (char.ToUpperInvariant(character) - 'A' + 10).ToString(CultureInfo.InvariantCulture);
        foreach (char digit in value)
        {
          remainder = (remainder * 10 + (digit - '0')) % 97;
        }
      }

      if (98 - remainder != int.Parse(checkDigits, CultureInfo.InvariantCulture))
      {
        message = "Die Prüfziffer der Gläubiger-Identifikationsnummer ist falsch.";
        return false;
      }

      return true;
    }

    /// <summary>
    /// True when the generation wizard has checked the company's bank data and every record of it
    /// holds IBAN and BIC (the statistics it keeps in the company root).
    /// </summary>
    public bool IsAlreadyConvertedToIbanBic(string companyGuid)
    {
      var provider = new SepaCompanyInfoDataProvider(SessionInstance.Instance.Information.Paths[PathParameter.COMPANYROOT]);
      var companyInfo = provider.GetById(companyGuid, false);

      return companyInfo != null &&
             !MandateBusinessRules.IsIgnorableDate(companyInfo.LastChecked) &&
             companyInfo.SepaRecords == companyInfo.TotalRecords;
    }
  }
}
