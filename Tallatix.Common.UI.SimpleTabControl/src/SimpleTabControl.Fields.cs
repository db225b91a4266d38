using System.ComponentModel;
using Tallatix.UI;

namespace Tallatix.Common.UI.SimpleTabControl
{
    // The designer halves of the three partial classes: the fields their code files use.
    public partial class SimpleTabControl
    {
        private IContainer components = null;
    }

    internal partial class SimpleTabHeaderViewInfo
    {
        private ManagedUISettings _lxUISettingsMgr;
    }

    public partial class SimpleTabControlViewInfoRegistrator
    {
        private ManagedUISettings _lxUISettingsMgr;
    }
}
