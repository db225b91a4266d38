// Stand-in for the product's update runner Tallatix.Lisa.LisaRunner.exe (started by LisaImplementation.ShowLisa(true, …)
// with /lxinstalliert=…, /brandless, /processtoclose=…): writes the arguments it was started with, one a line, to its
// output and appends them to Tallatix.Lisa.LisaRunner.log in the temp folder; it does nothing more.
using System;
using System.IO;

namespace LisaRunner
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string text = DateTime.Now.ToString("s") + " Tallatix.Lisa.LisaRunner gestartet mit " + args.Length + " Argument(en):" + Environment.NewLine;
            foreach (string arg in args)
                text += "  " + arg + Environment.NewLine;
            Console.Write(text);
            File.AppendAllText(Path.Combine(Path.GetTempPath(), "Tallatix.Lisa.LisaRunner.log"), text);
            return 0;
        }
    }
}
