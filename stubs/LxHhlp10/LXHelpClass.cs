// Stand-in for the help viewer COM server LxHhlp10 (ILXHelp2 / LXHelpClass): opens the help file with the
// desktop's opener; the topic can't be passed on.
using System.Diagnostics;
using System.IO;

namespace LxHhlp10
{
    public interface ILXHelp2
    {
        void CallHelp(int parentWindowHandle, string helpFile, int command, int topic);
    }

    public class LXHelpClass : ILXHelp2
    {
        public void CallHelp(int parentWindowHandle, string helpFile, int command, int topic)
        {
            if (File.Exists(helpFile))
            {
                Process.Start(helpFile);
            }
        }
    }
}
