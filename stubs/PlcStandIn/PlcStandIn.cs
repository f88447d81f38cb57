// Stand-in for a Mitsubishi MELSEC PLC on Ethernet: holds word devices (D, W, R ...) and bit
// devices (M, X, Y, B ...) in memory and answers MC protocol 3E binary batch read (0401) and
// batch write (1401), in word and bit units, over TCP and UDP on 127.0.0.1, several links at once.
// Run it as a console program (PlcStandIn.exe port [port ...]) or start it in-process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Dsu.PLC.Melsec;

namespace PlcStandIn
{
    public class PlcStandIn : IDisposable
    {
        /// <summary>
        /// Any device number is stored, and a point never written reads 0 or off, unlike a real
        /// MELSEC CPU, which has a set range for each device and answers an error end code for a
        /// request beyond it.
        /// </summary>
        private readonly Dictionary<Tuple<byte, int>, bool> _bits = new Dictionary<Tuple<byte, int>, bool>();
        private readonly Dictionary<Tuple<byte, int>, short> _words = new Dictionary<Tuple<byte, int>, short>();
        private readonly List<TcpListener> _listeners = new List<TcpListener>();
        private readonly List<UdpClient> _udps = new List<UdpClient>();
        private readonly List<TcpClient> _clients = new List<TcpClient>();

        public static void Main(string[] args)
        {
            PlcStandIn plc = new PlcStandIn(args.Select(int.Parse).ToArray());
            Console.WriteLine("PLC stand-in listening on 127.0.0.1, port(s) " + string.Join(", ", args));
            Thread.Sleep(Timeout.Infinite);
        }

        public PlcStandIn(params int[] ports)
        {
            foreach (int port in ports)
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                _listeners.Add(listener);
                Start(() => AcceptLoop(listener));

                UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
                _udps.Add(udp);
                Start(() => UdpLoop(udp));
            }
        }

        /// <summary>
        /// A word device's value, or for a bit device 1 or 0.
        /// </summary>
        public int Get(string device)
        {
            MxDevice dev = MxDevice.Parse(device);
            lock (_words) return dev.IsBit ? (GetBit(dev.Code, dev.Number) ? 1 : 0) : GetWord(dev.Code, dev.Number);
        }

        public void Set(string device, int value)
        {
            MxDevice dev = MxDevice.Parse(device);
            lock (_words)
            {
                if (dev.IsBit) _bits[Tuple.Create(dev.Code, dev.Number)] = value != 0;
                else _words[Tuple.Create(dev.Code, dev.Number)] = (short)value;
            }
        }

        public void Dispose()
        {
            foreach (TcpListener l in _listeners) l.Stop();
            foreach (UdpClient u in _udps) u.Close();
            lock (_clients) foreach (TcpClient c in _clients) c.Close();
        }

        private bool GetBit(byte code, int number)
        {
            bool value;
            return _bits.TryGetValue(Tuple.Create(code, number), out value) && value;
        }

        /// <summary>
        /// A bit device read in word units gives 16 points a word, the first point in bit 0.
        /// </summary>
        private short GetWord(byte code, int number)
        {
            if (MxDevice.IsBitCode(code))
            {
                int word = 0;
                for (int i = 0; i < 16; i++) if (GetBit(code, number + i)) word |= 1 << i;
                return (short)word;
            }
            short value;
            _words.TryGetValue(Tuple.Create(code, number), out value);
            return value;
        }

        private void SetWord(byte code, int number, short value)
        {
            if (!MxDevice.IsBitCode(code)) { _words[Tuple.Create(code, number)] = value; return; }
            for (int i = 0; i < 16; i++) _bits[Tuple.Create(code, number + i)] = (value & (1 << i)) != 0;
        }

        /// <summary>
        /// Each link has a thread of its own, so a busy thread pool never delays an answer.
        /// </summary>
        private static void Start(ThreadStart loop)
        {
            new Thread(loop) { IsBackground = true }.Start();
        }

        private void AcceptLoop(TcpListener listener)
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (_clients) _clients.Add(client);
                    Start(() => Serve(client));
                }
            }
            catch (Exception) { }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                while (true)
                {
                    byte[] head = ReadExactly(stream, 9);
                    if (head == null) break;
                    byte[] body = ReadExactly(stream, head[7] | (head[8] << 8));
                    if (body == null) break;
                    byte[] answer = Answer(head.Concat(body).ToArray());
                    stream.Write(answer, 0, answer.Length);
                }
            }
            catch (Exception) { }
            client.Close();
        }

        private void UdpLoop(UdpClient udp)
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    byte[] request = udp.Receive(ref from);
                    if (request.Length < 9) continue;
                    byte[] answer = Answer(request);
                    udp.Send(answer, answer.Length, from);
                }
            }
            catch (Exception) { }
        }

        private static byte[] ReadExactly(NetworkStream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int n = 0; n < count;)
            {
                int read = stream.Read(buffer, n, count - n);
                if (read <= 0) return null;
                n += read;
            }
            return buffer;
        }

        /// <summary>
        /// Answers one 3E binary request frame; a frame it does not serve gets end code C059h.
        /// </summary>
        private byte[] Answer(byte[] req)
        {
            List<byte> data = new List<byte>();
            int endCode = 0;

            if (req.Length < 21 || req[0] != 0x50 || req[1] != 0x00) endCode = 0xC059;
            else
            {
                int command = req[11] | (req[12] << 8), sub = req[13] | (req[14] << 8);
                int head = req[15] | (req[16] << 8) | (req[17] << 16), points = req[19] | (req[20] << 8);
                byte code = req[18];
                bool bitUnits = sub == 1;

                lock (_words)
                {
                    // Only batch read 0401 and batch write 1401 are served here; a real PLC also
                    // serves other MC protocol commands, such as random read and remote run, which
                    // here get C059h.
                    if ((sub != 0 && sub != 1) || (bitUnits && !MxDevice.IsBitCode(code))) endCode = 0xC059;
                    else if (command == 0x0401 && bitUnits)
                        for (int i = 0; i < points; i += 2)
                            data.Add((byte)((GetBit(code, head + i) ? 0x10 : 0) | (i + 1 < points && GetBit(code, head + i + 1) ? 0x01 : 0)));
                    else if (command == 0x0401)
                        for (int i = 0; i < points; i++)
                        {
                            short w = GetWord(code, head + (MxDevice.IsBitCode(code) ? 16 * i : i));
                            data.Add((byte)w); data.Add((byte)(w >> 8));
                        }
                    else if (command == 0x1401 && bitUnits && req.Length >= 21 + (points + 1) / 2)
                        for (int i = 0; i < points; i++)
                            _bits[Tuple.Create(code, head + i)] = (req[21 + i / 2] & (i % 2 == 0 ? 0x10 : 0x01)) != 0;
                    else if (command == 0x1401 && req.Length >= 21 + points * 2)
                        for (int i = 0; i < points; i++)
                            SetWord(code, head + (MxDevice.IsBitCode(code) ? 16 * i : i), (short)(req[21 + i * 2] | (req[22 + i * 2] << 8)));
                    else endCode = 0xC059;
                }
            }

            int length = 2 + data.Count;
            // The request is answered here whatever network and station it names, unlike a real
            // PLC, which passes a frame meant for another station on to it.
            List<byte> answer = new List<byte> { 0xD0, 0x00 };
            // Network, PC, module I/O and station as the request gave them.
            answer.AddRange(req.Length >= 7 ? req.Skip(2).Take(5) : new byte[] { 0x00, 0xFF, 0xFF, 0x03, 0x00 });
            answer.AddRange(new[] { (byte)length, (byte)(length >> 8), (byte)endCode, (byte)(endCode >> 8) });
            answer.AddRange(data);
            return answer.ToArray();
        }
    }
}
