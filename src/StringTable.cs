/*
 * Loads a byte table from an embedded resource in the static constructor and returns UTF-16
 * strings stored in it at given byte offsets. Each string sits behind the same variable-length
 * prefix that IntConstants.CopyArray reads.
 */
using System;
using System.Text;

namespace Launcher
{
    internal sealed class StringTable
    {
        internal static readonly byte[] data;
        
        static StringTable()
        {
            if (data == null)
            {
               // The resource lookup mirrors IntConstants but uses a different Base64-encoded
               // name.
               string  resourceName  ="TkNMYXVuY2hlcjIk";byte[] nameBytes  = Convert.FromBase64String(resourceName);resourceName  = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);data  = PayloadDecoder.DecodeSafe(97L, stream);
            }
        }

        public StringTable()
        {

        }

        internal static string GetString(int a)
        {
            int b = 0;

            if ((data[a] & 128) == 0)
            {
                b = data[a];
                a += 1;
            }
            else if ((data[a] & 64) == 0)
            {
                b = ((data[a] & ~0x80) << 8);
                b |= (data[a + 1]);
                a += 2;
            }
            else
            {
                b = ((data[a] & ~0xC0) << 24);
                b |= (data[a + 1] << 16);
                b |= (data[a + 2] << 8);
                b |= (data[a + 3]);
                a += 4;
            }

            // The prefix counts bytes, not characters: a prefix of 0x06 reads six bytes and gives
            // a three-character string. A zero length returns string.Empty without decoding.
            if (b < 1)
                return string.Empty;

            var text = Encoding.Unicode.GetString(data, a, b);
            // Interning makes repeated lookups of one offset return the same string instance.
            return string.Intern(text);
        }
        /// <summary>
        /// Same as GetString.
        /// </summary>
        internal static string Get(int a)
        {
            return GetString(a);
        }
    }
}
