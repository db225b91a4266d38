// Stand-in for the COM server LxContextHelpManager (interop assembly LxContextHelpManagerLib): it maps window
// handles to help ids for the context help. No help system exists here, so registering a dialog does nothing.
namespace LxContextHelpManagerLib
{
    public interface ILXContextHelpManager
    {
        void RegisterDialog(int hwnd, string id);
    }

    public class LXContextHelpManagerClass : ILXContextHelpManager
    {
        public virtual void RegisterDialog(int hwnd, string id)
        {
        }
    }
}
