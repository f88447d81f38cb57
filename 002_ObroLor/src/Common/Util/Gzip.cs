/*
 * Compresses text into a Base64 string of its GZip-compressed UTF-8 bytes, and reverses that. The
 * two extension methods only forward to these calls.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace ObroLor.Common.Util
{
    public static class Gzip
    {
        /// <summary>
        /// 원본 문자열을 압축하여 반환한다.
        /// </summary>
        /// <param name="stringData">압축할 문자열 데이터</param>
        /// <returns></returns>
        public static string Compress(string stringData)
        {
            // A null input throws here, before any stream is opened.
            var bytesData = Encoding.UTF8.GetBytes(stringData);

            byte[] compressedData = null;

            using (var stream = new MemoryStream())
            {
                using (var zipStream = new GZipStream(stream, CompressionMode.Compress))
                {
                    zipStream.Write(bytesData, 0, bytesData.Length);
                }

                // The GZipStream is disposed before ToArray so its final block and footer reach
                // the MemoryStream. Reading earlier would give a truncated archive.
                compressedData = stream.ToArray();
            }

            return Convert.ToBase64String(compressedData);
        }

        /// <summary>
        /// 압축된 문자열을 원본 문자열로 복원하여 반환한다.
        /// </summary>
        /// <param name="compressedDataStr">압축된 문자열 데이터(Base64)</param>
        /// <returns></returns>
        public static string Decompression(string compressedDataStr)
        {
            string decompressedData = null;

            // Input that is not valid Base64 throws FormatException, and bytes that are not GZip
            // data throw when read. Neither exception is caught here.
            var compressedData = Convert.FromBase64String(compressedDataStr);

            using (var stream = new MemoryStream(compressedData))
            {
                using (var zipStream = new GZipStream(stream, CompressionMode.Decompress))
                {
                    // StreamReader decodes as UTF-8 by default, which matches the encoding
                    // Compress used.
                    using (var reader = new StreamReader(zipStream))
                    {
                        decompressedData = reader.ReadToEnd();
                    }
                }
            }

            return decompressedData;
        }

        public static string GzipCompress(this string stringData)
        {
            return Compress(stringData);
        }

        public static string GzipDecompress(this string compressedDataStr)
        {
            return Decompression(compressedDataStr);
        }
    }
}
