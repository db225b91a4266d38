/*
 * Wraps one bank item for grid display and exposes only its Details text, read from the wrapped
 * item on every get rather than copied at construction.
 */
using System.Diagnostics.CodeAnalysis;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;

namespace Lannetra.Common.Sepa.GenerationWizard {
  public class GridViewDetailsItem {
    private IBankItem _bankItem;

    public GridViewDetailsItem(IBankItem bankItem) {
      _bankItem = bankItem;
    }

    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public string Details {
      get {
        return _bankItem.Details;
      }
    }
  }
}
