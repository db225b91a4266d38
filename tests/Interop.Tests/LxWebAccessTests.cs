using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Tallatix.Components.LxWebAccess;
using Xunit;

namespace Interop.Tests
{
    public class LxWebAccessTests
    {
        /// <summary>GET through the wrapper as the update program does: body and headers of a 200, a 304 as a code.</summary>
        [Fact]
        public void GetReturnsStatusHeadersAndBody()
        {
            var listener = new HttpListener();
            string prefix = "http://127.0.0.1:" + new Random().Next(20000, 40000) + "/";
            listener.Prefixes.Add(prefix);
            listener.Start();
            var server = new Thread(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    var context = listener.GetContext();
                    if (context.Request.Headers["If-None-Match"] == "\"v1\"")
                    {
                        context.Response.StatusCode = 304;
                    }
                    else
                    {
                        byte[] body = Encoding.UTF8.GetBytes("1");
                        context.Response.AddHeader("ETag", "\"v1\"");
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    context.Response.Close();
                }
            });
            server.Start();
            try
            {
                using (var webAccess = new LxWebAccess())
                using (var session = webAccess.CreateSession(IntPtr.Zero, CreateSessionFlags.normal))
                {
                    using (var request = session.CreateWebRequest(prefix + "status", "GET"))
                    using (var result = request.Execute())
                    using (var reader = new StreamReader(result.DataStream))
                    {
                        Assert.Equal(HttpStatusCode.OK, result.ResultCode);
                        Assert.Equal("\"v1\"", result.Headers["ETag"]);
                        Assert.Equal("1", result.Headers["Content-Length"]);
                        Assert.Equal("1", reader.ReadToEnd());
                    }
                    using (var request = session.CreateWebRequest(prefix + "status", "GET"))
                    {
                        request.Headers["If-None-Match"] = "\"v1\"";
                        using (var result = request.Execute())
                            Assert.Equal(HttpStatusCode.NotModified, result.ResultCode);
                    }
                }
            }
            finally
            {
                server.Join(5000);
                listener.Close();
            }
        }

        [Fact]
        public void UnknownHostGivesTheServerError()
        {
            using (var webAccess = new LxWebAccess())
            using (var session = webAccess.CreateSession(IntPtr.Zero, CreateSessionFlags.normal))
            using (var request = session.CreateWebRequest("http://unknown-host.invalid/", "GET"))
            {
                var ex = Assert.ThrowsAny<Exception>(() => request.Execute());
                var comError = Assert.IsType<COMException>(ex.InnerException);
                Assert.Equal(LxWebAccessError.lxErrDestHostIsUnknown, (LxWebAccessError)comError.ErrorCode);
            }
        }
    }
}
