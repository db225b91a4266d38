// Stand-in for the native business program: it creates the COM classes and ActiveX controls of the parts
// directly (there is no COM here) and calls them as the host would. Usage: Host <verb> [args]
// Each area declares its verbs as public static int methods of the partial class Verbs, in a file of its own.
using System;
using System.Linq;
using System.Reflection;

namespace Host
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            var verbs = typeof(Verbs).GetMethods(BindingFlags.Public | BindingFlags.Static);
            var verb = args.Length > 0 ? verbs.FirstOrDefault(m => string.Equals(m.Name, args[0], StringComparison.OrdinalIgnoreCase)) : null;
            if (verb == null)
            {
                Console.WriteLine("Host <verb> [args]; verbs: " + string.Join(", ", verbs.Select(m => m.Name).OrderBy(n => n)));
                return 2;
            }
            Console.OutputEncoding = new System.Text.UTF8Encoding(false);
            return (int)verb.Invoke(null, new object[] { args.Skip(1).ToArray() });
        }
    }

    public static partial class Verbs
    {
    }
}
