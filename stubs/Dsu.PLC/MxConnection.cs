// Part of the Dsu.PLC stand-in (see Common.cs): the link to one PLC port, its tags and the loop
// that reports tag changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Dsu.PLC.Common;

namespace Dsu.PLC.Melsec
{
    public class MxConnectionParameters
    {
        public MxConnectionParameters(string ip, ushort port, TransportProtocol protocol)
        {
            Ip = ip; Port = port; TransportProtocol = protocol;
        }

        public string Ip { get; private set; }
        public ushort Port { get; private set; }
        public TransportProtocol TransportProtocol { get; private set; }
    }

    public class MxTag
    {
        public MxTag(string name) { Name = name; IsBitDevice = MxDevice.Parse(name).IsBit; }

        public string Name { get; private set; }
        public bool IsBitDevice { get; private set; }
        /// <summary>
        /// bool for bit devices, int for words; null until the first read.
        /// </summary>
        public object Value { get; internal set; }
    }

    public class MxConnection
    {
        private const int IoTimeout = 3000;
        private readonly object _lock = new object();
        private TcpClient _tcp;
        private UdpClient _udp;
        private CancellationTokenSource _loop;

        public MxConnection(MxConnectionParameters parameters)
        {
            ConnectionParameters = parameters;
            McProtocol = new McProtocol(this);
        }

        public MxConnectionParameters ConnectionParameters { get; private set; }
        public McProtocol McProtocol { get; private set; }
        public List<MxTag> Tags { get; } = new List<MxTag>();
        /// <summary>
        /// Milliseconds between two rounds of the data-exchange loop.
        /// </summary>
        public int PerRequestDelay { get; set; } = 100;
        public Subject<object> Subject { get; } = new Subject<object>();

        public bool Connect()
        {
            try
            {
                if (ConnectionParameters.TransportProtocol == TransportProtocol.Tcp)
                {
                    _tcp = new TcpClient();
                    if (!_tcp.ConnectAsync(ConnectionParameters.Ip, ConnectionParameters.Port).Wait(IoTimeout)) { _tcp.Close(); return false; }
                    _tcp.ReceiveTimeout = _tcp.SendTimeout = IoTimeout;
                }
                else
                {
                    _udp = new UdpClient();
                    _udp.Client.ReceiveTimeout = IoTimeout;
                    _udp.Connect(ConnectionParameters.Ip, ConnectionParameters.Port);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Stops the data-exchange loop and closes the link.
        /// </summary>
        public bool Disconnect()
        {
            _loop?.Cancel();
            _tcp?.Close();
            _udp?.Close();
            return true;
        }

        public MxTag CreateTag(string name)
        {
            MxTag tag = new MxTag(name);
            lock (Tags) Tags.Add(tag);
            return tag;
        }

        /// <summary>
        /// Reads every tag each PerRequestDelay and publishes a TagValueChangedEvent on its first
        /// read and on each change, until Disconnect.
        /// </summary>
        public Task StartDataExchangeLoopAsync()
        {
            CancellationTokenSource cts = _loop = new CancellationTokenSource();
            return Task.Run(async () =>
            {
                while (!cts.IsCancellationRequested)
                {
                    MxTag[] tags;
                    lock (Tags) tags = Tags.ToArray();

                    foreach (MxTag tag in tags)
                    {
                        int value;
                        if (McProtocol.GetDevice(tag.Name, out value) != 0 || cts.IsCancellationRequested) continue;

                        object newValue = tag.IsBitDevice ? (object)(value != 0) : value;
                        if (Equals(tag.Value, newValue)) continue;

                        tag.Value = newValue;
                        Subject.OnNext(new TagValueChangedEvent(tag));
                    }

                    try { await Task.Delay(PerRequestDelay, cts.Token); }
                    catch (TaskCanceledException) { break; }
                }
            });
        }

        /// <summary>
        /// Sends one request frame and returns the whole response frame; one request at a time.
        /// </summary>
        internal byte[] Exchange(byte[] request)
        {
            lock (_lock)
            {
                if (_udp != null)
                {
                    _udp.Send(request, request.Length);
                    System.Net.IPEndPoint from = null;
                    return _udp.Receive(ref from);
                }

                NetworkStream stream = _tcp.GetStream();
                stream.Write(request, 0, request.Length);
                byte[] head = ReadExactly(stream, 9);
                byte[] body = ReadExactly(stream, head[7] | (head[8] << 8));
                byte[] response = new byte[9 + body.Length];
                head.CopyTo(response, 0);
                body.CopyTo(response, 9);
                return response;
            }
        }

        private static byte[] ReadExactly(NetworkStream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int n = 0; n < count;)
            {
                int read = stream.Read(buffer, n, count - n);
                if (read <= 0) throw new IOException("PLC closed the link.");
                n += read;
            }
            return buffer;
        }
    }
}
