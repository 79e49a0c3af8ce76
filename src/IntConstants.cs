/*
 * Loads a byte table from an embedded resource once, in the static constructor, and reads numbers
 * from it by byte offset. Constant, GetLong, GetSingle and GetDouble reinterpret the bytes at an
 * offset with BitConverter, while CopyArray reads a length-prefixed block. Other classes call
 * Constant with fixed offsets in place of literal numbers.
 */
using System;
using System.Text;

namespace Launcher
{
    internal sealed class IntConstants
    {
        internal static readonly byte[] data;

        internal readonly int value;

        static IntConstants()
        {
            if (data == null)
            {
               // The resource name is stored Base64-encoded and is decoded to UTF-8 before lookup.
               // The stream is then passed to PayloadDecoder.DecodeSafe with 97L.
               string  resourceName  ="TkNMYXVuY2hlcjIl";byte[] nameBytes  = Convert.FromBase64String(resourceName);resourceName  = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);data  = PayloadDecoder.DecodeSafe(97L, stream);
            }
        }

        public IntConstants()
        {

        }

        internal static int Constant(int a)
        {
            // Reads the four bytes starting at offset a, so callers space int entries four apart,
            // as in 96, 100, 104.
            return BitConverter.ToInt32(data, a);
        }
        internal static long GetLong(int a)
        {
            return BitConverter.ToInt64(data, a);
        }
        internal static float GetSingle(int a)
        {
            return BitConverter.ToSingle(data, a);
        }
        internal static double GetDouble(int a)
        {
            return BitConverter.ToDouble(data, a);
        }

        internal static void CopyArray(Array a, int b)
        {
            int c = 0;
            // Length prefix: a clear top bit means a one-byte length from 0 to 127. Top bits 10
            // mean a 14-bit length over two bytes, and 11 mean a 30-bit length over four bytes.
            // Example: 0x81 0x02 gives (0x01 << 8) | 0x02 = 258.
            if ((data[b] & 128) == 0)
            {
                c = data[b];
                b += 1;
            }
            else if ((data[b] & 64) == 0)
            {
                c = ((data[b] & ~0x80) << 8);
                c |= (data[(b + 1)]);
                b += 2;
            }
            else
            {
                c = ((data[b] & ~0xC0) << 24);
                c |= (data[(b + 1)] << 16);
                c |= (data[(b + 2)] << 8);
                c |= (data[(b + 3)]);
                b += 4;
            }

            if (c < 1)
                return;

            // Copies c bytes, not elements, into a starting at its index 0. A zero length leaves a
            // unchanged.
            Buffer.BlockCopy(data, b, a, 0, c);
        }
    }
}
