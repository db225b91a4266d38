// Stand-in for the WM_COPYDATA component (vbAccelerator CopyData) that the update program compiles in: named
// channels over which one process hands a serializable object to the other processes listening on the channel.
// Mono has no WM_COPYDATA between processes, so the data goes through files: a listener owns the folder
// <temp>/CopyData/<channel>/<process id>/, a sender writes the binary-serialized object into the folder of each
// other live listener, and the listener picks the files up on its window's thread (a timer) and raises DataReceived.
// Compiled into LxUpdateManager (its DataReceivedEventHandler lives there).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace Tallatix.InternetUpdate.Communication
{
    /// <summary>
    /// Event data for an object read from a channel folder; files written by Send reach
    /// DataReceived only on a later poll of the listener's 200 ms timer.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        public DataReceivedEventArgs(string channelName, object data)
        {
            ChannelName = channelName;
            Data = data;
        }

        public string ChannelName { get; private set; }

        public object Data { get; private set; }
    }

    public class CopyData : NativeWindow, IDisposable
    {
        private readonly CopyDataChannels _channels;
        private readonly Timer _timer = new Timer { Interval = 200 };

        public event DataReceivedEventHandler DataReceived;

        public CopyData()
        {
            _channels = new CopyDataChannels(this);
            _timer.Tick += (sender, e) => _channels.Poll();
        }

        public CopyDataChannels Channels
        {
            get { return _channels; }
        }

        internal void StartListening()
        {
            _timer.Start();
        }

        internal void OnDataReceived(DataReceivedEventArgs e)
        {
            var handler = DataReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// A destroyed window listens no more.
        /// </summary>
        protected override void OnHandleChange()
        {
            if (Handle == IntPtr.Zero)
            {
                _timer.Stop();
                _channels.Clear();
            }
            base.OnHandleChange();
        }

        public override void ReleaseHandle()
        {
            _timer.Stop();
            _channels.Clear();
            base.ReleaseHandle();
        }

        public void Dispose()
        {
            _timer.Dispose();
            _channels.Clear();
        }
    }

    public class CopyDataChannels
    {
        private readonly CopyData _owner;
        private readonly Dictionary<string, CopyDataChannel> _channels = new Dictionary<string, CopyDataChannel>();

        internal CopyDataChannels(CopyData owner)
        {
            _owner = owner;
        }

        /// <summary>A channel not joined by Add can still send; it receives nothing.</summary>
        public CopyDataChannel this[string channelName]
        {
            get
            {
                CopyDataChannel channel;
                return _channels.TryGetValue(channelName, out channel) ? channel : new CopyDataChannel(_owner, channelName, false);
            }
        }

        public CopyDataChannel Add(string channelName)
        {
            var channel = new CopyDataChannel(_owner, channelName, true);
            _channels.Add(channelName, channel);
            _owner.StartListening();
            return channel;
        }

        public void Clear()
        {
            foreach (var channel in _channels.Values)
            {
                channel.Dispose();
            }
            _channels.Clear();
        }

        internal void Poll()
        {
            foreach (var channel in new List<CopyDataChannel>(_channels.Values))
            {
                channel.Receive();
            }
        }
    }

    public class CopyDataChannel : IDisposable
    {
        private readonly CopyData _owner;
        private readonly string _channelName;
        private readonly string _inbox;

        internal CopyDataChannel(CopyData owner, string channelName, bool listen)
        {
            _owner = owner;
            _channelName = channelName;
            if (listen)
            {
                _inbox = Path.Combine(ChannelFolder, Process.GetCurrentProcess().Id.ToString());
                Directory.CreateDirectory(_inbox);
            }
        }

        private string ChannelFolder
        {
            get { return Path.Combine(Path.Combine(Path.GetTempPath(), "CopyData"), _channelName); }
        }

        /// <summary>Hands the object to every other process listening on this channel; returns their number.</summary>
        public int Send(object data)
        {
            // Unlike WM_COPYDATA, which SendMessage delivers to each receiver before returning,
            // the count here is of message files written, not of objects already handled.
            int recipients = 0;
            if (!Directory.Exists(ChannelFolder))
            {
                return 0;
            }
            int ownId = Process.GetCurrentProcess().Id;
            foreach (string folder in Directory.GetDirectories(ChannelFolder))
            {
                int id;
                if (!int.TryParse(Path.GetFileName(folder), out id) || id == ownId)
                {
                    continue;
                }
                if (!IsRunning(id))
                {
                    Directory.Delete(folder, true);
                    continue;
                }
                string name = Path.Combine(folder, DateTime.UtcNow.Ticks + "-" + ownId);
                using (var stream = File.Create(name + ".tmp"))
                {
                    new BinaryFormatter().Serialize(stream, data);
                }
                File.Move(name + ".tmp", name + ".msg");
                recipients++;
            }
            return recipients;
        }

        internal void Receive()
        {
            if (_inbox == null || !Directory.Exists(_inbox))
            {
                return;
            }
            var files = Directory.GetFiles(_inbox, "*.msg");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                object data;
                using (var stream = File.OpenRead(file))
                {
                    data = new BinaryFormatter().Deserialize(stream);
                }
                File.Delete(file);
                _owner.OnDataReceived(new DataReceivedEventArgs(_channelName, data));
            }
        }

        private static bool IsRunning(int processId)
        {
            try
            {
                return !Process.GetProcessById(processId).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (_inbox != null && Directory.Exists(_inbox))
            {
                Directory.Delete(_inbox, true);
            }
        }
    }
}
