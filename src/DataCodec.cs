using System;
using System.Text;

namespace Launcher
{
    /// <summary>
    /// The encoding of the server data's time fields: Base64 text whose bytes are XOR-ed with the
    /// key's UTF-8 bytes, repeated over the data. An empty key leaves the bytes as they are.
    /// </summary>
    internal static class DataCodec
    {
        internal static byte[] Decode(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);

            if (keyBytes.Length == 0)
                return data;

            for (int i = 0; i < data.Length; i++)
            {
                data[i] ^= keyBytes[i % keyBytes.Length];
            }

            return data;
        }
    }
}
