using System;
using System.Collections.Generic;
using System.Text;

namespace ObroLor.Net.Platform.Common.Util
{
    /// <summary>
    /// Conversions shared by the PLC library: hex text to bytes, PLC words to ASCII text, and
    /// model template type names to .NET types.
    /// </summary>
    public static class CommonUtil
    {
        /// <summary>
        /// Type names a model template may use besides the full .NET names (System.Int32, ...).
        /// </summary>
        private static readonly Dictionary<string, Type> TypeAliases = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { "bool", typeof(bool) }, { "byte", typeof(byte) }, { "short", typeof(short) }, { "int", typeof(int) },
            { "long", typeof(long) }, { "float", typeof(float) }, { "double", typeof(double) },
            { "decimal", typeof(decimal) }, { "char", typeof(char) }, { "string", typeof(string) },
        };

        /// <summary>
        /// "4142" gives { 0x41, 0x42 }; blanks are ignored and text that is not hex throws
        /// FormatException.
        /// </summary>
        public static byte[] HexStringToBytes(string strHex)
        {
            string strDigits = (strHex ?? string.Empty).Replace(" ", string.Empty);
            if (strDigits.Length % 2 != 0) throw new FormatException("Odd number of hex digits: " + strHex);

            byte[] result = new byte[strDigits.Length / 2];
            for (int i = 0; i < result.Length; i++) result[i] = Convert.ToByte(strDigits.Substring(i * 2, 2), 16);

            return result;
        }

        /// <summary>
        /// Each PLC word holds two characters, the low byte first; bAsciiReverse takes the high
        /// byte first. Zero bytes are kept, so callers refine the text afterwards.
        /// </summary>
        public static string GetStringFromASCII(int[] words, bool bAsciiReverse)
        {
            StringBuilder sb = new StringBuilder();

            foreach (int nWord in words)
            {
                char cLow = (char)(nWord & 0xFF);
                char cHigh = (char)((nWord >> 8) & 0xFF);

                if (bAsciiReverse) sb.Append(cHigh).Append(cLow);
                else sb.Append(cLow).Append(cHigh);
            }

            return sb.ToString();
        }

        /// <summary>
        /// The .NET type for a template type name such as "int", "string" or "System.Double";
        /// null when the name is unknown.
        /// </summary>
        public static Type GetType(string strTypeName)
        {
            if (string.IsNullOrWhiteSpace(strTypeName)) return null;

            Type type;
            if (TypeAliases.TryGetValue(strTypeName.Trim(), out type)) return type;

            return Type.GetType(strTypeName.Trim(), false, true) ?? Type.GetType("System." + strTypeName.Trim(), false, true);
        }
    }
}
