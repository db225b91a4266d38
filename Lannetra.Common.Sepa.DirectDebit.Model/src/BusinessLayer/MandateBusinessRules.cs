namespace Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Text.RegularExpressions;
  using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;

  /// <summary>
  /// The SEPA rules on a mandate the host and the dialogs ask for. A mandate lapses 36 months
  /// after its last use.
  /// </summary>
  public static class MandateBusinessRules
  {
    private const int ValidityMonths = 36;
    private const int MandateNumberMaxLength = 35;

    /// <summary>
    /// The characters SEPA allows in a mandate reference.
    /// </summary>
    private static readonly Regex MandateNumberPattern = new Regex(@"^[A-Za-z0-9+?/\-:().,' ]{1," + MandateNumberMaxLength + "}$");

    /// <summary>
    /// A mandate may be deleted only while the host allows it and it was never used.
    /// </summary>
    public static bool CanMandateDelete(ref IMandateItem mandateItem)
    {
      return mandateItem.CanDelete && IsIgnorableDate(mandateItem.FirstUse);
    }

    /// <summary>
    /// Only a valid mandate that has not lapsed may be collected on.
    /// </summary>
    public static bool IsMandateValidForPayment(IMandateItem mandateItem)
    {
      return mandateItem.State == MandateState.VALID &&
             mandateItem.Type != MandateSepaType.NoMandate &&
             !IsIgnorableDate(mandateItem.ValidUntil) &&
             mandateItem.ValidUntil.Date >= DateTime.Today;
    }

    /// <summary>
    /// OOFF for a single collection, FRST before the first use, RCUR after it.
    /// </summary>
    public static SequenceType GetMandatesSequenceType(IMandateItem mandateItem)
    {
      if (mandateItem == null)
      {
        throw new ArgumentNullException("mandateItem");
      }

      if (mandateItem.Recurrent == (int)MandatePeriodicity.Single)
      {
        return SequenceType.sqOOFF;
      }

      return IsIgnorableDate(mandateItem.FirstUse) ? SequenceType.sqFRST : SequenceType.sqRCUR;
    }

    /// <summary>
    /// The date the signed mandate came in, else the date it was created.
    /// </summary>
    public static DateTime GetMandatesSignedDate(IMandateItem mandateItem)
    {
      return IsIgnorableDate(mandateItem.Reception) ? mandateItem.Created : mandateItem.Reception;
    }

    /// <summary>
    /// Records a collection: sets the first use once and renews the validity from today.
    /// </summary>
    public static void SetMandateUsed(ref IMandateItem mandateItem)
    {
      if (IsIgnorableDate(mandateItem.FirstUse))
      {
        mandateItem.FirstUse = DateTime.Today;
      }

      mandateItem.ValidUntil = DateTime.Today.AddMonths(ValidityMonths);
      if (mandateItem.ItemEditState == ItemEditState.UNCHANGED)
      {
        mandateItem.ItemEditState = ItemEditState.MODIFY;
      }
    }

    /// <summary>
    /// Empty dates: DateTime.MinValue and the COM zero date 30.12.1899.
    /// </summary>
    public static bool IsIgnorableDate(DateTime date)
    {
      return date.Year <= 1900;
    }

    /// <summary>
    /// The contact number (or id) with the first running number no mandate in the list has,
    /// e.g. "K1000-2" when "K1000-1" exists.
    /// </summary>
    public static string SuggestMandateNumber(IContactItem contactItem, IList<IMandateItem> mandateList)
    {
      if (contactItem == null)
      {
        throw new ArgumentNullException("contactItem");
      }

      string prefix = new string((contactItem.Number ?? string.Empty).Where(c => MandateNumberPattern.IsMatch(c.ToString())).ToArray()).Trim();
      if (prefix.Length == 0)
      {
        prefix = contactItem.Id.ToString(CultureInfo.InvariantCulture);
      }

      prefix = prefix.Substring(0, Math.Min(prefix.Length, MandateNumberMaxLength - 6)) + "-";
      for (int runningNumber = 1; ; runningNumber++)
      {
        string number = prefix + runningNumber.ToString(CultureInfo.InvariantCulture);
        if (mandateList == null || !mandateList.Any(mandate => mandate != null && mandate.Number == number))
        {
          return number;
        }
      }
    }

    public static bool ValidateMandateNumber(string mandateNumber)
    {
      return mandateNumber != null && MandateNumberPattern.IsMatch(mandateNumber);
    }
  }
}
