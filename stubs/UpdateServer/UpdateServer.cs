// Stand-in for the vendor's update web servers: serves the files of a folder on 127.0.0.1.
//   GET  <path>   the file, with Date, Last-Modified and ETag; 304 when If-None-Match or If-Modified-Since
//                 show the client's copy is current. A file "<path>.fail" holding "<status> <count>" makes the
//                 next <count> requests of <path> answer <status> (e.g. "503 2" to exercise the client's retry).
//   POST <path>   stores the body under <folder>/uploads/ (feedback upload).
// Usage: UpdateServer <folder> [port]   (default port 8765); each request is logged on stdout.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;

namespace UpdateServer
{
    public class Server : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _root;

        public Server(string root, int port)
        {
            _root = Path.GetFullPath(root);
            Prefix = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Prefix);
        }

        public string Prefix { get; private set; }

        public void Start()
        {
            _listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                    try { context.Response.Abort(); } catch (Exception) { }
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            string relative = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
            string file = Path.GetFullPath(Path.Combine(_root, relative));
            int status = 200;

            if (!file.StartsWith(_root, StringComparison.Ordinal))
                status = 403;
            else if (request.HttpMethod == "POST")
            {
                string dir = Path.Combine(_root, "uploads");
                Directory.CreateDirectory(dir);
                string name = DateTime.Now.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture) + "_" + Path.GetFileName(request.Headers["X-File-Name"] ?? relative.Replace('/', '_'));
                using (var output = File.Create(Path.Combine(dir, name)))
                    request.InputStream.CopyTo(output);
            }
            else if (Fault(file, ref status))
            {
            }
            else if (!File.Exists(file))
                status = 404;
            else
            {
                var modified = File.GetLastWriteTimeUtc(file);
                modified = modified.AddTicks(-(modified.Ticks % TimeSpan.TicksPerSecond));
                long length = new FileInfo(file).Length;
                string etag = "\"" + modified.Ticks.ToString("x", CultureInfo.InvariantCulture) + "-" + length.ToString("x", CultureInfo.InvariantCulture) + "\"";
                response.Headers["ETag"] = etag;
                response.Headers["Last-Modified"] = modified.ToString("R", CultureInfo.InvariantCulture);
                DateTime since;
                if (request.Headers["If-None-Match"] == etag
                    || (request.Headers["If-None-Match"] == null && DateTime.TryParse(request.Headers["If-Modified-Since"], CultureInfo.InvariantCulture,
                        DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out since) && modified <= since))
                    status = 304;
                else
                {
                    response.StatusCode = status;
                    response.ContentLength64 = length;
                    using (var input = File.OpenRead(file))
                        input.CopyTo(response.OutputStream);
                }
            }
            if (status != 200)
                response.StatusCode = status;
            Console.WriteLine("{0} {1} {2}", request.HttpMethod, request.Url.AbsolutePath, status);
            response.Close();
        }

        /// <summary>
        /// Answers the status of "<file>.fail" while its count lasts.
        /// </summary>
        private static bool Fault(string file, ref int status)
        {
            string fail = file + ".fail";
            if (!File.Exists(fail))
                return false;
            var parts = File.ReadAllText(fail).Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            status = int.Parse(parts[0], CultureInfo.InvariantCulture);
            int count = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 1;
            if (count <= 1)
                File.Delete(fail);
            else
                File.WriteAllText(fail, status + " " + (count - 1));
            return true;
        }
    }

    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1 || !Directory.Exists(args[0]))
            {
                Console.WriteLine("UpdateServer <folder> [port]");
                return 2;
            }
            int port = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 8765;
            using (var server = new Server(args[0], port))
            {
                server.Start();
                Console.WriteLine("serving {0} at {1}", Path.GetFullPath(args[0]), server.Prefix);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
