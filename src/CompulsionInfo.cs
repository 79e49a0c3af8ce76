/*
 * Holds one entry of the Compulsions list read from JSON under keys "1" to "4": two text fields
 * and two encoded time strings. GetTimeData and GetResTimeData turn those strings into bytes
 * through DataCodec.Decode, and IsValid takes its outcome from IntConstants table values.
 */
using System.Text;
using Newtonsoft.Json;

namespace Launcher
{
    internal sealed class CompulsionInfo 
    {
        public CompulsionInfo()
        {

        }

        string viewText;

        string boxText;

        string timeData;

        string resTimeData;

        [JsonProperty(PropertyName = "1")]
        internal string ViewText
        {
            get { return viewText; }
            set { viewText = value; }
        }
        [JsonProperty(PropertyName = "2")]
        internal string BoxText
        {
            get { return boxText; }
            set { boxText = value; }
        }
        [JsonProperty(PropertyName = "3")]
        internal string TimeData
        {
            get { return timeData; }
            set { timeData = value; }
        }
        [JsonProperty(PropertyName = "4")]
        internal string ResTimeData
        {
            get { return resTimeData; }
            set { resTimeData = value; }
        }

        /// <summary>
        /// Decodes TimeData with the string at StringTable offset 1389. GetResTimeData uses the
        /// same offset, so both fields share one decoding key.
        /// </summary>
        internal byte[] GetTimeData()
        {
            return DataCodec.Decode(TimeData, StringTable.GetString(1389));
        }
        internal byte[] GetResTimeData()
        {
            return DataCodec.Decode(ResTimeData, StringTable.GetString(1389));
        }

        /// <summary>
        /// When ViewText is set, BoxText maps to 1 if it is null or empty and to 0 otherwise, and
        /// that is compared with table entry 96. When ViewText is empty, the result is whether
        /// entry 100 is nonzero.
        /// </summary>
        internal bool IsValid()
        {
            if (!string.IsNullOrEmpty(ViewText))
                return (string.IsNullOrEmpty(BoxText) ? 1 : 0) == IntConstants.Constant(96);

            return IntConstants.Constant(100) != 0;
        }
    }
}
