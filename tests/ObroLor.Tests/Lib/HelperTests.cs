/*
 * Tests the shared helper libraries: an event bus that delivers on a form's UI thread, deflate and
 * GZip archiving of bytes and DataSets, raw and binary serialization with packet sizing, pause
 * tokens, an event awaiter, and small delegate and DataTable helpers. The event bus test starts
 * its own STA message loop and must stop it in its finally block. The other tests build their
 * inputs locally.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ObroLor.Common;
using ObroLor.Common.Archive;
using ObroLor.Common.Serialization;
using ObroLor.Common.Util;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Platform.Common;
using ObroLor.Net.Platform.Common.Event;
using ObroLor.Net.Platform.Common.ExtensionMethods;
using ObroLor.Net.Schedule;
using Xunit;

namespace ObroLor.Tests.Lib
{
    public class HelperTests
    {
        /// <summary>
        /// Records each event together with the managed id of the thread it ran on, so the test can
        /// check which thread delivered it.
        /// </summary>
        sealed class EventForm : Form, IWelvoNexEventField
        {
            public readonly BlockingCollectionOf got = new BlockingCollectionOf();
            public void ProcessEvent(IObservableEvent evt) => got.Add(Tuple.Create(evt, Thread.CurrentThread.ManagedThreadId));
        }

        sealed class BlockingCollectionOf : System.Collections.Concurrent.BlockingCollection<Tuple<IObservableEvent, int>> { }

        [Fact]
        public void EventBusDeliversOnTheTargetThreadUntilDisposed()
        {
            EventForm form = null;
            int uiThread = 0;
            var shown = new ManualResetEventSlim();
            // WinForms needs an STA thread running a message loop. The thread is marked as
            // background so a loop that never ends cannot keep the test process alive.
            var ui = new Thread(() =>
            {
                uiThread = Thread.CurrentThread.ManagedThreadId;
                form = new EventForm { ShowInTaskbar = false };
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            try
            {
                // Waiting for Shown ensures the form and its handle exist before the bus marshals
                // calls to it.
                Assert.True(shown.Wait(20000), "form did not show");
                var bus = new OSCAREventHandler(form);
                // Constructing the bus sets the static TheApplication to that instance.
                Assert.Same(bus, OSCAREventHandler.TheApplication);
                var evt = new TestEvent("EOL", "/log/1");
                bus.ApplicationSubject.OnNext(evt);
                Assert.True(form.got.TryTake(out var first, 10000));
                Assert.Same(evt, first.Item1);
                // The event runs on the form's UI thread, not on the thread that called OnNext.
                Assert.Equal(uiThread, first.Item2);

                bus.Dispose();
                bus.ApplicationSubject.OnNext(new TestEvent("EOL", "/log/2"));
                // Runs an empty action on the UI thread so that any work queued there earlier has
                // finished before the count is checked.
                form.Invoke(new Action(() => { }));
                Assert.Equal(0, form.got.Count);
            }
            finally
            {
                // Closes the form on its own thread, and only once it has shown, because before
                // that it may have no handle to post to.
                if (form != null && shown.IsSet) form.BeginInvoke(new Action(form.Close));
                ui.Join(10000);
            }
        }

        [Fact]
        public void ArchivesRoundTripBytesAndDataSets()
        {
            byte[] data = Encoding.UTF8.GetBytes(new string('a', 5000) + "검사 결과");
            byte[] deflated = XDataArchive.CompressDeflateByteToByte(data);
            // 5000 repeated characters should deflate to fewer than 200 bytes.
            Assert.True(deflated.Length < 200);
            Assert.Equal(data, XDataArchive.DecompressDeflateByteToByte(deflated));
            byte[] gz = XDataArchive.CompressGZipByteToByte(data);
            // 0x1f 0x8b is the GZip magic number that starts every GZip stream.
            Assert.Equal(new byte[] { 0x1f, 0x8b }, new[] { gz[0], gz[1] });
            Assert.Equal(data, XDataArchive.DecompressGZipByteToByte(gz));

            var ds = new DataSet("Lists");
            DataTable t = ds.Tables.Add("TestList");
            t.Columns.Add("No", typeof(int)); t.Columns.Add("Name"); t.Columns.Add("At", typeof(DateTime));
            t.Rows.Add(1, "Voltage", new DateTime(2024, 3, 4));
            DataSet back = XDataArchive.DecompressByteToDataset(XDataArchive.CompressDatasetToByte(ds));
            Assert.Equal("Lists", back.DataSetName);
            // The round trip keeps the DataSet name and the typed values of the row, not just
            // their text.
            Assert.Equal(new object[] { 1, "Voltage", new DateTime(2024, 3, 4) }, back.Tables["TestList"].Rows[0].ItemArray);

            byte[] other = XDataArchive.CompressDeflateByteToByte(ObroLorNetSerialization.ObjectToByteArray(new System.Collections.Generic.List<int> { 1 }));
            // A deflated payload holding something other than a DataSet is rejected with
            // SerializationException.
            Assert.Throws<SerializationException>(() => XDataArchive.DecompressByteToDataset(other));
            // A type from outside what a data set holds is not built inside a table, which the data
            // set reads with a formatter of its own, nor through the XML form's column types.
            t.ExtendedProperties["note"] = new StringBuilder("outside");
            Assert.Throws<SerializationException>(() => XDataArchive.DecompressByteToDataset(XDataArchive.CompressDatasetToByte(ds)));
            t.ExtendedProperties.Clear();
            t.Columns.Add("Note", typeof(StringBuilder));
            // With the XML remoting format, the StringBuilder column type must be refused as well.
            ds.RemotingFormat = SerializationFormat.Xml;
            byte[] xml = ObroLorNetSerialization.ObjectToByteArray(ds);
            Assert.Throws<SerializationException>(() => XDataArchive.DecompressByteToDataset(XDataArchive.CompressDeflateByteToByte(xml)));

            string text = "PASS 검사 " + new string('x', 300);
            // GzipCompress returns Base64 text of the gzipped UTF-8 bytes, as the next line's
            // manual decoding shows; Gzip.Decompression reverses it in one call.
            string zipped = text.GzipCompress();
            Assert.Equal(text, Encoding.UTF8.GetString(XDataArchive.DecompressGZipByteToByte(Convert.FromBase64String(zipped))));
            Assert.Equal(text, Gzip.Decompression(zipped));
        }

        [Fact]
        public void SerializationRoundTripsAndPacketSizeLimits()
        {
            var s = new STRING_64 { Data = "station-1" };
            // Marshal.SizeOf gives the unmanaged size of the struct, which the next assert shows
            // is 64 bytes.
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(STRING_64));
            byte[] raw = ObroLorNetSerialization.RawSerialize(s, size);
            Assert.Equal(64, raw.Length);
            Assert.Equal("station-1", ((STRING_64)ObroLorNetSerialization.RawDeSerialize(raw, typeof(STRING_64))).Data);
            // A 10-byte buffer, shorter than the struct, yields null rather than throwing.
            Assert.Null(ObroLorNetSerialization.RawDeSerialize(new byte[10], typeof(STRING_64)));

            byte[] bin = ObroLorNetSerialization.ObjectToByteArray(s);
            Assert.Equal("station-1", ObroLorNetSerialization.ByteArrayToObject<STRING_64>(bin).Data);
            Assert.Equal("station-1", ((STRING_64)ObroLorNetSerialization.ByteArrayToObject(bin)).Data);
            Assert.Null(ObroLorNetSerialization.ObjectToByteArray(null));
            Assert.Null(ObroLorNetSerialization.ByteArrayToObject(null));
            byte[] foreign = ObroLorNetSerialization.ObjectToByteArray(new StringBuilder("station-1"));
            // A serialized StringBuilder is refused by ByteArrayToObject.
            Assert.Throws<SerializationException>(() => ObroLorNetSerialization.ByteArrayToObject(foreign));
            // Nor one inside a data set, whose tables are built by a formatter of their own.
            var ds = new DataSet { RemotingFormat = SerializationFormat.Binary };
            ds.Tables.Add("T").ExtendedProperties["note"] = new StringBuilder("station-1");
            Assert.Throws<SerializationException>(() => ObroLorNetSerialization.ByteArrayToObject(ObroLorNetSerialization.ObjectToByteArray(ds)));

            byte[] frame = XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE), new PING_PACKET { objCheckMsg = new[] { s } });
            HEADER_PACKET head = XCommons.GetHeaderPacket(frame.Length, frame);
            // A small ping body is still given a body length of 1024, and the packet length is the
            // header length plus that 1024.
            Assert.Equal(new uint[] { 1024, head.uiHeaderLength + 1024 }, new[] { head.uiBodyLength, head.uiPacketLength });

            // The bounds are 1 to 1024 giving DATA_PACKET_1024, 1025 giving DATA_PACKET_2048, and
            // 256001 giving DATA_PACKET_512000; 512001 and 0 both give null.
            Assert.IsType<DATA_PACKET_1024>(ObroLorNetSerialization.SelectPacket(1));
            Assert.IsType<DATA_PACKET_1024>(ObroLorNetSerialization.SelectPacket(1024));
            Assert.IsType<DATA_PACKET_2048>(ObroLorNetSerialization.SelectPacket(1025));
            Assert.IsType<DATA_PACKET_512000>(ObroLorNetSerialization.SelectPacket(256001));
            Assert.Null(ObroLorNetSerialization.SelectPacket(512001));
            Assert.Null(ObroLorNetSerialization.SelectPacket(0));
        }

        [Fact]
        public void PauseTokenHoldsWaitersUntilResume()
        {
            // A default token is never paused, so its wait completes at once.
            Assert.True(new PauseToken().WaitWhilePausedAsync().IsCompleted);
            var source = new PauseTokenSource();
            PauseToken token = source.Token;
            source.Pause();
            // Pausing twice is undone by a single Resume below, so pauses are not counted.
            source.Pause();
            var wait = token.WaitWhilePausedAsync();
            Assert.True(token.IsPaused);
            // While the token is paused, the wait stays incomplete for at least 50 ms.
            Assert.False(wait.Wait(50));
            source.Resume();
            Assert.True(wait.Wait(5000));
            Assert.False(token.IsPaused);
            Assert.True(token.WaitWhilePausedAsync().IsCompleted);
        }

        public event EventHandler<string> Clicked;

        [Fact]
        public void EventAwaiterTakesTheFirstEventAndDetaches()
        {
            // The awaiter subscribes through the first lambda; its Task takes the first event's
            // argument and unsubscribes through the second, which leaves Clicked null because it
            // was the only handler.
            var awaiter = new EventAwaiter<string>(h => Clicked += h, h => Clicked -= h);
            Assert.False(awaiter.Task.IsCompleted);
            Clicked.Handle(this, "first");
            Assert.Equal("first", awaiter.Task.Result);
            Assert.Null(Clicked);
        }

        [Fact]
        public void SmallEventAndTableHelpers()
        {
            EventHandler none = null;
            // Handle on a null delegate returns without throwing.
            none.Handle(this, EventArgs.Empty);
            object seen = null;
            EventHandler some = (s, e) => seen = s;
            some.Handle(this, EventArgs.Empty);
            Assert.Same(this, seen);

            var f = new FunctionEventHandler();
            // With no OnReceive subscriber, DoReceive returns without effect.
            f.DoReceive(this, 1);
            f.OnReceive += (s, d) => seen = d;
            f.DoReceive(this, 42);
            Assert.Equal(42, seen);

            var t = new DataTable();
            t.Columns.Add("Key", typeof(int)); t.Columns.Add("Name");
            t.Rows.Add(5, "A"); t.Rows.Add(7, "B"); t.Rows.Add(5, "C");
            // The key is given as the string "5" against an int column; every matching row is
            // returned in table order, here rows A and C.
            Assert.Equal(new object[] { "A", "C" }, DataTableQuery.FindDataRow(t, "Key", "5").ConvertAll(r => r["Name"]));
            // Returns the index of the matching row, 1 for Key 7, and -1 when no row matches.
            Assert.Equal(1, DataTableQuery.GetDataRowHandle(t, "Key", "7"));
            Assert.Equal(-1, DataTableQuery.GetDataRowHandle(t, "Key", "9"));
            // A column name that is not in the table throws ArgumentException.
            Assert.Throws<ArgumentException>(() => DataTableQuery.FindDataRow(t, "Missing", "5"));
        }
    }
}
