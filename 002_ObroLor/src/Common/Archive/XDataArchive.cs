/*
 * Compresses and restores byte arrays with Deflate or GZip, and packs a DataSet into
 * Deflate-compressed BinaryFormatter bytes and back. DecompressByteToDataset inflates the input
 * through ReadFullStreamToByte. It then deserializes with DataSetOnlyBinder as the binder and
 * BinaryDataSurrogate's selector, so every type named in the stream must pass
 * DataSetOnlyBinder.IsAllowed, including types inside each table's nested payload. Each reader
 * only reads its own writer's format: Deflate and GZip output are not interchangeable, and
 * CompressDatasetToByte writes raw Deflate.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ObroLor.Common.Archive {
    /// <summary>
    /// Compress & Decompress
    /// </summary>
    public static class XDataArchive {
                #region Filestream related

        /// <summary>
        /// Compress streamed data using Deflate
        /// </summary>
        /// <param name="ucData"></param>
        /// <returns></returns>
        public static byte[] CompressDeflateByteToByte(byte[] ucData) {
            byte[] ucResult;
            using (MemoryStream msOutput = new MemoryStream()) {
                // The DeflateStream must be disposed before ToArray runs, because it writes its
                // final compressed block only on close; reading the buffer inside this block would
                // give truncated output.
                using (DeflateStream deflateStream = new DeflateStream(msOutput, CompressionMode.Compress)) {
                    deflateStream.Write(ucData, 0, ucData.Length);
                }
                ucResult = msOutput.ToArray();
            }
            return ucResult;
        }

        /// <summary>
        /// Compress streamed data using GZipStream
        /// </summary>
        /// <param name="ucData"></param>
        /// <returns></returns>
        public static byte[] CompressGZipByteToByte(byte[] ucData) {
            byte[] ucResult;
            using (MemoryStream msOutput = new MemoryStream()) {
                // As with Deflate, closing the GZipStream writes the trailer (CRC and length) that
                // the reader checks, so ToArray comes after the inner using.
                using (GZipStream gZipStream = new GZipStream(msOutput, CompressionMode.Compress)) {
                    gZipStream.Write(ucData, 0, ucData.Length);
                }
                ucResult = msOutput.ToArray();
            }
            return ucResult;
        }

        /// <summary>
        /// Decompress deflated data
        /// </summary>
        /// <param name="ucCompressedData"></param>
        /// <returns></returns>
        public static byte[] DecompressDeflateByteToByte(byte[] ucCompressedData) {
            byte[] ucResult;
            // CopyTo pulls from the DeflateStream into this buffer until no data is left; input
            // that is not valid Deflate data ends in an exception from CopyTo and nothing is
            // returned.
            MemoryStream resultStream = new MemoryStream();
            using (MemoryStream memStream = new MemoryStream(ucCompressedData)) {
                using (DeflateStream deflateStream = new DeflateStream(memStream, CompressionMode.Decompress)) {
                    deflateStream.CopyTo(resultStream);
                    deflateStream.Close();
                    ucResult = resultStream.ToArray();
                }
            }
            return ucResult;
        }

        /// <summary>
        /// Decompress gzipped data
        /// </summary>
        /// <param name="ucCompressedData"></param>
        /// <returns></returns>
        public static byte[] DecompressGZipByteToByte(byte[] ucCompressedData) {
            byte[] ucResult;
            MemoryStream resultStream = new MemoryStream();
            using (MemoryStream memStream = new MemoryStream(ucCompressedData)) {
                using (GZipStream gZipStream = new GZipStream(memStream, CompressionMode.Decompress)) {
                    gZipStream.CopyTo(resultStream);
                    gZipStream.Close();
                    ucResult = resultStream.ToArray();
                }
            }
            return ucResult;
        }
        #endregion



        public static byte[] CompressDatasetToByte(DataSet ds) {
            // Binary is also required on the reading side, where the surrogate rejects any stream
            // whose RemotingFormat entry is not Binary; note that this changes the caller's
            // DataSet.
            ds.RemotingFormat = SerializationFormat.Binary;
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream inStream = new MemoryStream();
            formatter.Serialize(inStream, ds);

            byte[] uncompressedByte = inStream.ToArray();
            MemoryStream outStream = new MemoryStream();
            DeflateStream deflateStream = new DeflateStream(outStream, CompressionMode.Compress);
            deflateStream.Write(uncompressedByte, 0, uncompressedByte.Length);
            // Close, not Flush, completes the Deflate stream; it also closes outStream, and
            // MemoryStream.ToArray still works after that.
            deflateStream.Flush();
            deflateStream.Close();

            return outStream.ToArray();
        }

        public static DataSet DecompressByteToDataset(byte[] bytDs) {
            DataSet ds = new DataSet();
            MemoryStream compressedStream = new MemoryStream(bytDs);
            compressedStream.Seek(0, SeekOrigin.Begin);
            DeflateStream deflateStream = new DeflateStream(compressedStream, CompressionMode.Decompress, true);

            // The decompressed size is not known in advance, so the helper grows a MemoryStream
            // until the inflater returns zero.
            byte[] bytDecompressed = ReadFullStreamToByte(deflateStream);
            deflateStream.Flush();
            deflateStream.Close();
            MemoryStream decompressed = new MemoryStream(bytDecompressed);
            decompressed.Seek(0, SeekOrigin.Begin);

            ds.RemotingFormat = SerializationFormat.Binary;
            BinaryFormatter formatter = new BinaryFormatter();
            // The binder checks each type name and throws SerializationException for anything
            // IsAllowed rejects; the selector routes DataSet and DataTable through
            // BinaryDataSurrogate, whose checks run before either object is filled.
            formatter.Binder = new DataSetOnlyBinder();
            formatter.SurrogateSelector = BinaryDataSurrogate.Selector();
            ds = (DataSet)formatter.Deserialize(decompressed);

            return ds;
        }

        /// <summary>
        /// Reads in chunks of up to 1,000,000 bytes: a 2,500,000-byte payload takes reads of
        /// 1,000,000, 1,000,000 and 500,000 (or smaller pieces if Read returns less), then a read
        /// of 0 ends the loop.
        /// </summary>
        private static byte[] ReadFullStreamToByte(Stream stream) {
            int iRead;
            byte[] buffer = new byte[1000000];
            byte[] bytTemp;

            using (MemoryStream inStream = new MemoryStream()) {
                while (true) {
                    iRead = stream.Read(buffer, 0, buffer.Length);
                    if (iRead <= 0) {
                        bytTemp = inStream.ToArray();
                        break;
                    }

                    inStream.Write(buffer, 0, iRead);
                }
            }

            return bytTemp;
        }

        /// <summary>
        /// Reads a data set or table only in its binary form (the XML form names its column types
        /// in text no binder sees), and a data set only when the data set binder admits what its
        /// tables hold: the data set builds them with a formatter of its own, which has no binder
        /// </summary>
        private sealed class BinaryDataSurrogate : ISerializationSurrogate {
            /// <summary>
            /// One selector hands both DataSet and DataTable to the surrogate in every streaming
            /// context, so the tables deserialized inside SetObjectData are checked the same way as
            /// the data set.
            /// </summary>
            internal static SurrogateSelector Selector() {
                SurrogateSelector selector = new SurrogateSelector();
                StreamingContext all = new StreamingContext(StreamingContextStates.All);
                selector.AddSurrogate(typeof(DataSet), all, new BinaryDataSurrogate());
                selector.AddSurrogate(typeof(DataTable), all, new BinaryDataSurrogate());
                return selector;
            }

            public void GetObjectData(object obj, SerializationInfo info, StreamingContext context) {
                ((ISerializable)obj).GetObjectData(info, context);
            }

            public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) {
                // Entry names carry the type as a prefix, e.g. a DataTable is checked through
                // "DataTable.RemotingFormat"; if the entry is missing, GetValue throws.
                string strFormat = (obj is DataSet ? "DataSet" : "DataTable") + ".RemotingFormat";
                if ((SerializationFormat)info.GetValue(strFormat, typeof(SerializationFormat)) != SerializationFormat.Binary)
                    throw new SerializationException("Only the binary form is read: " + strFormat);

                // The tables are read here first as the data set reads them, with the binder.
                foreach (SerializationEntry entry in info) {
                    // Each matching entry holds one table as a byte array. Deserializing it here
                    // with the selector and a binder makes any disallowed type inside throw before
                    // the data set is built; the objects produced are discarded.
                    if (entry.Name.StartsWith("DataSet.Tables_")) {
                        BinaryFormatter formatter = new BinaryFormatter(selector, new StreamingContext(context.State, false));
                        formatter.Binder = new DataSetOnlyBinder();
                        formatter.Deserialize(new MemoryStream((byte[])entry.Value));
                    }
                }

                // The formatter passes in an object built without running a constructor, so the
                // type's non-public deserialization constructor is invoked on that same instance
                // to fill it from info; returning obj keeps the formatter's reference valid.
                obj.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(SerializationInfo), typeof(StreamingContext) }, null)
                    .Invoke(obj, new object[] { info, context });
                return obj;
            }
        }

        /// <summary>
        /// Restricts deserialization to data set types and simple values
        /// </summary>
        internal sealed class DataSetOnlyBinder : SerializationBinder {
            public override Type BindToType(string assemblyName, string typeName) {
                // A name that does not resolve gives null here and falls through to the exception,
                // as does a resolved type that IsAllowed rejects.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowed(type))
                    return type;
                throw new SerializationException("Type not allowed: " + typeName);
            }

            internal static bool IsAllowed(Type type) {
                // Arrays are judged by their element type, recursively: int[][] goes to int[],
                // then to int, which is primitive.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                // && binds tighter than ||, so any primitive passes, but an enum passes only when
                // it is defined in the DataSet assembly.
                if (type.IsPrimitive || type.IsEnum && type.Assembly == typeof(DataSet).Assembly)
                    return true;
                if (type == typeof(object) || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                    || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(Version)
                    || type == typeof(System.Collections.ArrayList) || type == typeof(System.Collections.BitArray)
                    || type == typeof(System.Collections.Hashtable)) // held in a DataSet's binary form
                    return true;
                if (type == typeof(Type) || type.FullName == "System.UnitySerializationHolder" && type.Assembly == typeof(Type).Assembly)
                    return true; // a column's type, and DBNull
                // Anything else passes only if it lives in the System.Data namespace of the
                // DataSet's assembly, which covers DataTable, DataColumn and the like.
                return type.Assembly == typeof(DataSet).Assembly && type.Namespace == "System.Data";
            }
        }
    }
}
