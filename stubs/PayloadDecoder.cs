// Stand-in for the decoder of the program's hidden tables (IntConstants, StringTable). It decodes
// nothing: it hands back a zero-filled table, so every constant reads 0 and every string reads
// empty.
namespace Launcher
{
    internal static class PayloadDecoder
    {
        // Past the highest offset that the code reads (StringTable.Get(21714)), with room for an
        // eight-byte read.
        private const int TableSize = 32768;

        internal static byte[] DecodeSafe(long key, System.IO.Stream stream)
        {
            return new byte[TableSize];
        }
    }
}
