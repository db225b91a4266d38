/*
 * Event data that reports how many updates were found and whether the check ran in manual mode.
 */
using System;

namespace Tallatix.InternetUpdate.BL
{
    public class UpdatesAvailableEventArgs : EventArgs
    {
        private readonly int _updatecount;
        private readonly IContextMode _manualMode;

        public bool ManualMode
        {
            get
            {
                // The value is read from the stored context object each time the property is
                // accessed, not copied at construction.
                return _manualMode.ManualMode;
            }
        }

        public UpdatesAvailableEventArgs(int updatecount, IContextMode manualMode)
        {
            _updatecount = updatecount;
            _manualMode = manualMode;
        }

        public int UpdateCount
        {
            get
            {
                return _updatecount;
            }
        }
    }
}
