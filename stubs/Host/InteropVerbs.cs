// Host verbs for the LxWebAccess wrapper stand-in: a GET as the update program makes it.
using System;
using System.IO;
using System.Runtime.InteropServices;
using Tallatix.Components.LxWebAccess;

namespace Host
{
    public static partial class Verbs
    {
        /// <summary>WebGet &lt;url&gt; [&lt;If-None-Match&gt;]: prints the status code, the headers and the body of the answer.</summary>
        public static int WebGet(string[] args)
        {
            try
            {
                using (var webAccess = new LxWebAccess())
                using (var session = webAccess.CreateSession(IntPtr.Zero, CreateSessionFlags.LxWebAccessNonInteractive))
                using (var request = session.CreateWebRequest(args[0], "GET"))
                {
                    if (args.Length > 1)
                        request.Headers["If-None-Match"] = args[1];
                    using (var result = request.Execute())
                    using (var reader = new StreamReader(result.DataStream))
                    {
                        Console.WriteLine("Status: " + (int)result.ResultCode + " " + result.ResultCode);
                        foreach (var header in result.Headers)
                            Console.WriteLine(header.Key + ": " + header.Value);
                        Console.WriteLine();
                        Console.WriteLine(reader.ReadToEnd());
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                var comError = ex.InnerException as COMException;
                Console.WriteLine("Fehler: " + ex.Message + (comError == null ? "" : " (" + (LxWebAccessError)comError.ErrorCode + ")"));
                return 1;
            }
        }
    }
}
