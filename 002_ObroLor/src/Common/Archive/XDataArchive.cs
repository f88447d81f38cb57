/*
 * Converts byte arrays and DataSets to and from Deflate or GZip compressed bytes, entirely in
 * memory. Each byte-to-byte method wraps a MemoryStream in a compression stream, and compressed
 * output is read only after that stream has been closed. CompressDatasetToByte serializes a
 * DataSet with BinaryFormatter and then deflates it. DecompressByteToDataset reverses those two
 * steps: it inflates the bytes through ReadFullStreamToByte and deserializes them through
 * DataSetOnlyBinder, which rejects every type outside a fixed set. Deflate output and GZip output
 * are not interchangeable, so each decompress method accepts only what its matching compress
 * method produced.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ObroLor.Common.Archive {
    /// <summary>
    /// Compress & Decompress
    /// </summary>
    public static class XDataArchive {
                #region Filestream related

        /// <summary>
        /// Compress streamed data using Defalte
        /// </summary>
        /// <param name="ucData"></param>
        /// <returns></returns>
        public static byte[] CompressDeflateByteToByte(byte[] ucData) {
            byte[] ucResult;
            using (MemoryStream msInput = new MemoryStream()) {
                // Disposing the DeflateStream at the end of this inner block writes its last
                // compressed block into msInput. Reading msInput before that point would give
                // incomplete output.
                using (DeflateStream deflateStream = new DeflateStream(msInput, CompressionMode.Compress)) {
                    deflateStream.Write(ucData, 0, ucData.Length);
                }
                // MemoryStream.ToArray still works after the DeflateStream has closed msInput, so
                // the bytes are taken here, inside the outer using.
                ucResult = msInput.ToArray();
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
            using (MemoryStream msInput = new MemoryStream()) {
                // The same order as the Deflate variant applies. The GZip header, data and trailer
                // are complete only once gZipStream is disposed at the end of this block.
                using (GZipStream gZipStream = new GZipStream(msInput, CompressionMode.Compress)) {
                    gZipStream.Write(ucData, 0, ucData.Length);
                }
                ucResult = msInput.ToArray();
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
            MemoryStream resultStream = new MemoryStream();
            using (MemoryStream memStream = new MemoryStream(ucCompressedData)) {
                using (DeflateStream deflateStream = new DeflateStream(memStream, CompressionMode.Decompress)) {
                    // CopyTo inflates until the end of the compressed data and appends the result
                    // to resultStream. Input that is not valid raw Deflate data throws
                    // InvalidDataException.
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
                    // This expects GZip framing such as CompressGZipByteToByte writes; raw Deflate
                    // bytes fail the GZip header check.
                    gZipStream.CopyTo(resultStream);
                    gZipStream.Close();
                    ucResult = resultStream.ToArray();
                }
            }
            return ucResult;
        }
        #endregion



        /// <summary>
        /// Serializes the DataSet first and deflates the serialized bytes second.
        /// DecompressByteToDataset undoes these steps in the opposite order.
        /// </summary>
        public static byte[] CompressDatasetToByte(DataSet ds) {
            // The binary remoting format makes the DataSet write its tables in binary form instead
            // of XML inside the formatter stream.
            ds.RemotingFormat = SerializationFormat.Binary;
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream inStream = new MemoryStream();
            formatter.Serialize(inStream, ds);

            byte[] uncompressedByte = inStream.ToArray();
            MemoryStream outStream = new MemoryStream();
            DeflateStream ds2 = new DeflateStream(outStream, CompressionMode.Compress);
            ds2.Write(uncompressedByte, 0, uncompressedByte.Length);
            ds2.Flush();
            // Closing ds2 writes the final Deflate block to outStream. ToArray is called only
            // after this, so the returned bytes are complete.
            ds2.Close();

            return outStream.ToArray();
        }

        public static DataSet DecompressByteToDataset(byte[] bytDs) {
            DataSet ds = new DataSet();
            MemoryStream decompressedStream = new MemoryStream(bytDs);
            decompressedStream.Seek(0, SeekOrigin.Begin);
            // Because leaveOpen is true, closing ds3 leaves decompressedStream open.
            DeflateStream ds3 = new DeflateStream(decompressedStream, CompressionMode.Decompress, true);

            // The returned array holds the whole inflated, still-serialized DataSet before
            // deserialization starts.
            byte[] bytCompressed = ReadFullStreamToByte(ds3);
            ds3.Flush();
            ds3.Close();
            MemoryStream decompressed = new MemoryStream(bytCompressed);
            decompressed.Seek(0, SeekOrigin.Begin);

            ds.RemotingFormat = SerializationFormat.Binary;
            BinaryFormatter formatter = new BinaryFormatter();
            // The binder limits which types the formatter may create. A payload that names any
            // other type stops with a SerializationException thrown from BindToType.
            formatter.Binder = new DataSetOnlyBinder();
            ds = (DataSet)formatter.Deserialize(decompressed);

            return ds;
        }

        /// <summary>
        /// Reads the stream in chunks of up to 1000000 bytes and appends each chunk to a
        /// MemoryStream until Read returns zero. For example, 2,500,000 inflated bytes may arrive
        /// as reads of 1000000, 1000000 and 500000, or in smaller pieces, and all of them are
        /// returned in one array.
        /// </summary>
        private static byte[] ReadFullStreamToByte(Stream stream) {
            int iRead;
            byte[] buffer = new byte[1000000];
            byte[] bytTemp;

            using (MemoryStream inStream = new MemoryStream()) {
                while (true) {
                    iRead = stream.Read(buffer, 0, buffer.Length);
                    // Only a Read of zero ends the loop. Reads shorter than the buffer keep going.
                    if (iRead <= 0) {
                        bytTemp = inStream.ToArray();
                        break;
                    }

                    // Only iRead bytes are copied, because the rest of the buffer may still hold
                    // data from an earlier read.
                    inStream.Write(buffer, 0, iRead);
                }
            }

            return bytTemp;
        }

        /// <summary>
        /// Restricts deserialization to data set types and simple values
        /// </summary>
        internal sealed class DataSetOnlyBinder : SerializationBinder {
            /// <summary>
            /// Builds an assembly-qualified name and loads it with throwOnError set to false. Both
            /// an unresolvable name (null) and a type rejected by IsAllowed end in
            /// SerializationException.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName) {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowed(type))
                    return type;
                throw new SerializationException("Type not allowed: " + typeName);
            }

            /// <summary>
            /// Arrays are judged by their element type, recursively, so int[][] passes because int
            /// is primitive. Since &amp;&amp; binds tighter than ||, every primitive passes, while
            /// enums pass only when defined in the DataSet's assembly. Besides the listed framework
            /// types, the last check admits types from that assembly whose namespace is exactly
            /// System.Data; sub-namespaces do not match.
            /// </summary>
            internal static bool IsAllowed(Type type) {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsPrimitive || type.IsEnum && type.Assembly == typeof(DataSet).Assembly)
                    return true;
                if (type == typeof(object) || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                    || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(Version)
                    || type == typeof(System.Collections.ArrayList) || type == typeof(System.Collections.BitArray)
                    || type == typeof(System.Collections.Hashtable)) // held in a DataSet's binary form
                    return true;
                return type.Assembly == typeof(DataSet).Assembly && type.Namespace == "System.Data";
            }
        }
    }
}
