namespace Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer
{
  using System;
  using Lannetra.Common.Sepa.DirectDebit.Model.DataLayer;

  /// <summary>
  /// Defines an interface for the DirectDebit.Model business logic layer
  /// </summary>
  public interface IBusinessLogic : IDisposable
  {
    #region Properties

    /// <summary>
    /// Members exposed by the business logic layer; disposing it is part of the contract.
    /// </summary>
    string Context { get; }

    string ApplicationShortName { get; }

    string ApplicationName { get; }

    IDataAccess DataAccess { get; }

    CommonValidations CommonValidations { get; }

    #endregion Properties
  }
}
