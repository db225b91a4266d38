namespace Lannetra.Common.Sepa.DirectDebit.Model.ExportPrint
{
  using System;
  using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;

  /// <summary>
  /// The values of one letter: the contact and its mandate, the own company, the creditor
  /// identifier and what the print dialog asks for.
  /// </summary>
  public class TemplateDataSource
  {
    public IContactItem ContactItem { get; set; }

    public IMandateItem MandateItem { get; set; }

    public ICompanyInfoData CompanyInfoData { get; set; }

    public string CreditorIdentifier { get; set; }

    public double Amount { get; set; }

    public string Interval { get; set; }

    public DateTime ConversionDate { get; set; }
  }
}
