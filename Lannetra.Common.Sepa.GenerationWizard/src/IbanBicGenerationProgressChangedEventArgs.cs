/*
 * Carries one progress report of the IBAN/BIC generation. It holds which application and owner the
 * report concerns, how many bank items are done out of the total, and whether the run has
 * finished. All values are set once in the constructor and are read-only afterwards.
 */
using System;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// Reports how many bank items the IBAN/BIC generation has checked, or that it is done.
    /// </summary>
    public class IbanBicGenerationProgressChangedEventArgs : EventArgs
    {
        public IbanBicGenerationProgressChangedEventArgs(string applicationName, BankItemOwner bankItemOwner, int currentNumber, int totalNumbers, bool finished)
        {
            ApplicationName = applicationName;
            BankItemOwner = bankItemOwner;
            CurrentNumber = currentNumber;
            TotalNumbers = totalNumbers;
            Finished = finished;
        }

        public string ApplicationName { get; private set; }

        public BankItemOwner BankItemOwner { get; private set; }

        public int CurrentNumber { get; private set; }

        public int TotalNumbers { get; private set; }

        public bool Finished { get; private set; }
    }
}
