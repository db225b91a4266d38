/*
 * Declares the storage operations the direct debit model needs: loading contacts, mandates and the
 * own company's data, saving mandate lists and the creditor identifier, and checking whether a
 * mandate number already exists; implementations are disposable.
 */
namespace Lannetra.Common.Sepa.DirectDebit.Model.DataLayer
{
  using System;
  using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;

  public interface IDataAccess : IDisposable
  {
    #region Contact

    IContactList LoadContactData();

    #endregion
    #region Mandate

    IMandateList LoadAllMandateData();

    IMandateItem LoadMandateData(string mandateNumber);

    IMandateList LoadContactMandateData(int contactId);

    void SaveMandateData(IMandateList mandateList, bool defaultPaymentTerm);

    bool MandateNumberExist(string mandateNumber);

    #endregion

    string LoadCreditorIdentifier();

    void SaveCreditorIdentifier(string creditorIdentifier);

    #region Company

    ICompanyInfoData LoadCompanyInfo();

    #endregion
  }
}
