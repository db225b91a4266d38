/*
 * Prepares the direct-debit model for one host application. The constructor stores the context and
 * short name, makes sure the shared session is up, reads the application name from that session,
 * and only then creates the validations and the data access for that short name. DataAccess is the
 * only resource this object releases when disposed.
 */
namespace Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer
{
  using System;
  using System.IO;
  using Lannetra.Common.Sepa.DirectDebit.Model.DataLayer;
  using Tallatix.BusinessComponents.Administration.Objects;
  using Tallatix.BusinessComponents.Core.Objects;

  /// <summary>
  /// Entry to the direct-debit model for one host application: starts the session (kernel from
  /// the Fragments folder beside this assembly, context) if the host has not, then opens the data
  /// access on the application's provider.
  /// </summary>
  public class BusinessLogic : IBusinessLogic
  {
    private bool _disposed;

    public BusinessLogic(string context, string applicationShortName)
    {
      Context = context;
      ApplicationShortName = applicationShortName;

      // Must run before the GetManager call on the next line, because that call needs an
      // initialised session.
      InitBC();

      ApplicationName = SessionInstance.Instance.GetManager<ICompanyManager>().Instance.Information.ApplicationName;
      CommonValidations = new CommonValidations();
      DataAccess = new DataAccess(applicationShortName);
    }

    public string Context { get; private set; }

    public string ApplicationShortName { get; private set; }

    public string ApplicationName { get; private set; }

    public IDataAccess DataAccess { get; private set; }

    public CommonValidations CommonValidations { get; private set; }

    private void InitBC()
    {
      // Only the first instance in a process starts the kernel and context. A later instance
      // reuses the running session, and its own Context argument is not applied.
      if (!SessionInstance.Instance.Initialized)
      {
        string applicationRoot = Path.GetDirectoryName(typeof(BusinessLogic).Assembly.Location);
        SessionInstance.Instance.InitKernel(Path.Combine(applicationRoot, "Fragments"));
        SessionInstance.Instance.InitContext(Context);
      }

      // The first caller sets the standard short name. Later instances with a different short name
      // leave it unchanged.
      if (string.IsNullOrEmpty(SessionInstance.Instance.StandardApplicationShortName))
      {
        SessionInstance.Instance.StandardApplicationShortName = ApplicationShortName;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!_disposed)
      {
        // When disposing is false, DataAccess is not touched.
        if (disposing && DataAccess != null)
        {
          DataAccess.Dispose();
        }

        _disposed = true;
      }
    }
  }
}
