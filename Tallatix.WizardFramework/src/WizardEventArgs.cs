/*
 * Event arguments that expose a wizard item's page, key and navigation bar item, each read from
 * the wrapped item whenever it is accessed.
 */
using System;

namespace Tallatix.WizardFramework
{
    public class WizardEventArgs : EventArgs
    {
        WizardItem _item;

        #region constructor

        internal WizardEventArgs(WizardItem item)
        {
            _item = item;
        }

        #endregion constructor

        public WizardPageBase Page
        {
            get { return _item.Page; }
        }

        public string Key
        {
            get
            {
                // An item without a page yields an empty key instead of dereferencing a null page.
                if (_item.Page != null)
                    return _item.Page.Name;
                else
                    return String.Empty;
            }
        }

        public INavigationBarItem NavigationBarItem
        {
            get { return _item.NavigationBarItem; }
        }
    }
}
