// Stand-in for the managed LxWebAccess wrapper (Tallatix.Components.LxWebAccess): its public contract as the callers
// (001 LxWebRequestNet, 023/024 InternetUpdate) use it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Tallatix.Components.LxWebAccess
{
    /// <summary>Session kinds; the names of several wrapper versions stand side by side.</summary>
    public enum CreateSessionFlags
    {
        normal = 0,
        LxWebAccessNonInteractive = 0,
        LxWebAccessInteractive = 1,
        eLWS_GUERILLA = 2,
        WebAccessContext = 4,
        FreeThreaded = 8
    }

    /// <summary>
    /// HRESULTs of the web-access server, carried by the COMException inside the error a failed request throws
    /// (in the server's 0x80040200 range).
    /// </summary>
    public enum LxWebAccessError
    {
        lxErrDestHostIsUnknown = unchecked((int)0x80040201),
        lxErrDestHostIsDown = unchecked((int)0x80040202),
        lxErrDestHostTimeout = unchecked((int)0x80040217)
    }

    public interface ILxWebAccess : IDisposable
    {
        ILxWebSession CreateSession(IntPtr windowHandle, CreateSessionFlags flags);
        void CheckShutdown();
        void ShowConfigurationDialog(IntPtr parent);
        object GetInfo(string query);
        string GetConfigurationValue(string name);
        void SetConfigurationValue(string name, string value);
    }

    public interface ILxWebSession : IDisposable
    {
        ILxWebRequest CreateWebRequest(string url, string method);
    }

    public interface ILxWebRequest : IDisposable
    {
        ILxHttpHeaders Headers { get; }
        string UserName { get; set; }
        string Password { get; set; }
        string UserAgent { get; set; }
        /// <summary>The request body; sent when it holds data.</summary>
        Stream DataStream { get; }
        long ContentLength { get; }
        /// <summary>Runs the request. HTTP error codes are returned in the result, not thrown.</summary>
        ILxWebResult Execute();
    }

    public interface ILxWebResult : IDisposable
    {
        HttpStatusCode ResultCode { get; }
        ILxHttpHeaders Headers { get; }
        Stream DataStream { get; }
        long ContentLength { get; }
    }

    public interface ILxHttpHeaders : IEnumerable<KeyValuePair<string, string>>
    {
        /// <summary>The value of the header, or null; setting replaces it.</summary>
        string this[string name] { get; set; }
        void Add(string name, string value);
    }
}
