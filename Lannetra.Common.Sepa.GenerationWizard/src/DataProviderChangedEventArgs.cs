using System;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// Reports which data provider is being loaded or saved, or that all of them are done.
    /// </summary>
    public class DataProviderChangedEventArgs : EventArgs
    {
        public DataProviderChangedEventArgs(string name, int currentNumber, int totalNumbers, bool finished)
        {
            Name = name;
            CurrentNumber = currentNumber;
            TotalNumbers = totalNumbers;
            Finished = finished;
        }

        public string Name { get; private set; }

        public int CurrentNumber { get; private set; }

        public int TotalNumbers { get; private set; }

        public bool Finished { get; private set; }
    }
}
