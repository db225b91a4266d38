namespace Tallatix.Common.UI.ViewHeader.Properties
{
    /// <summary>
    /// The images of the view header (Properties/Resources.resx).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Tallatix.Common.UI.ViewHeader.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap Lock
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Lock"); }
        }

        internal static global::System.Drawing.Bitmap ViewCloseButton
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ViewCloseButton"); }
        }

        internal static global::System.Drawing.Bitmap ViewCloseButtonMouseOver
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ViewCloseButtonMouseOver"); }
        }
    }
}
