// Stand-in for the WebBrowser ActiveX control (AxSHDocVw.AxWebBrowser over SHDocVw): Mono has no browser control.
// Navigate shows the text of the page (a local file or an http page; the markup left out) and a link that opens
// the page with the desktop's opener; printing prints that text. A page that can't be loaded shows its failure as
// the text, as a browser shows its error page; Navigate does not throw.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SHDocVw
{
    /// <summary>
    /// A text box and link label replace the rendered page; each SHDocVw enum keeps one or two
    /// members, at the browser's values.
    /// </summary>
    public enum OLECMDID
    {
        OLECMDID_PRINT = 6
    }

    [Flags]
    public enum OLECMDF
    {
        OLECMDF_SUPPORTED = 1,
        OLECMDF_ENABLED = 2
    }

    public enum OLECMDEXECOPT
    {
        OLECMDEXECOPT_PROMPTUSER = 1
    }
}

namespace AxSHDocVw
{
    public class AxWebBrowser : Control, ISupportInitialize
    {
        private readonly TextBox _text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, BackColor = SystemColors.Window };
        private readonly LinkLabel _open = new LinkLabel { Dock = DockStyle.Top, Height = 20, Visible = false };
        private string _url;

        public AxWebBrowser()
        {
            Controls.Add(_text);
            Controls.Add(_open);
            _open.LinkClicked += (sender, e) => Process.Start(_url);
        }

        public AxHost.State OcxState { get; set; }

        /// <summary>The address shown last.</summary>
        public string LocationURL
        {
            get { return _url; }
        }

        /// <summary>
        /// The browser navigates asynchronously and raises events; this stub blocks until the page
        /// is read and ignores flags, frame, post data and headers.
        /// </summary>
        public void Navigate(string url, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
        {
            _url = url;
            string html;
            Uri uri;
            try
            {
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    using (var client = new WebClient())
                    {
                        client.Encoding = System.Text.Encoding.UTF8;
                        html = client.DownloadString(uri);
                    }
                }
                else
                {
                    html = File.ReadAllText(uri != null && uri.IsFile ? uri.LocalPath : url);
                }
            }
            catch (Exception ex) when (ex is WebException || ex is IOException)
            {
                html = WebUtility.HtmlEncode(ex.Message);
            }
            _text.Text = ToText(html);
            _open.Text = url;
            _open.Visible = true;
        }

        /// <summary>
        /// Ignores cmdID: every command reads enabled after any Navigate, unlike the browser's
        /// per-command status.
        /// </summary>
        public SHDocVw.OLECMDF QueryStatusWB(SHDocVw.OLECMDID cmdID)
        {
            return _url == null ? SHDocVw.OLECMDF.OLECMDF_SUPPORTED : SHDocVw.OLECMDF.OLECMDF_SUPPORTED | SHDocVw.OLECMDF.OLECMDF_ENABLED;
        }

        /// <summary>
        /// Ignores both arguments and always prints through a dialog, where the browser runs the
        /// command it is given.
        /// </summary>
        public void ExecWB(SHDocVw.OLECMDID cmdID, SHDocVw.OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut)
        {
            using (var document = new PrintDocument())
            using (var dialog = new PrintDialog { Document = document, UseEXDialog = true })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                string rest = _text.Text;
                document.PrintPage += (sender, e) =>
                {
                    int chars, lines;
                    e.Graphics.MeasureString(rest, Font, e.MarginBounds.Size, StringFormat.GenericTypographic, out chars, out lines);
                    e.Graphics.DrawString(rest, Font, Brushes.Black, e.MarginBounds, StringFormat.GenericTypographic);
                    rest = rest.Substring(chars);
                    e.HasMorePages = rest.Length > 0;
                };
                document.Print();
            }
        }

        private static string ToText(string html)
        {
            string text = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(br|/p|/div|/h\d|/li|/tr)[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", "");
            text = WebUtility.HtmlDecode(text);
            text = Regex.Replace(text, @"[ \t]+", " ");
            text = Regex.Replace(text, @"\s*\n\s*", "\r\n");
            return text.Trim();
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
