/*
 * Holds the server-list JSON, with a RemoteFile under key "1" and fast-ping settings under key
 * "2".
 */
using Newtonsoft.Json;

namespace Launcher
{
    internal sealed class ServerListInfo
    {
        public ServerListInfo()
        {

        }

        RemoteFile dll;

        FastPingInfo fastPing;

        [JsonProperty(PropertyName = "1")]
        internal RemoteFile DLL
        {
            get { return dll; }
            set { dll = value; }
        }

        [JsonProperty(PropertyName = "2")]
        internal FastPingInfo FastPing
        {
            get { return fastPing; }
            set { fastPing = value; }
        }

        /// <summary>
        /// The result comes from FastPing.IsValid only when DLL is non-null and valid and FastPing
        /// is non-null. Every other case falls to comparing table entry 104 with zero.
        /// </summary>
        internal bool IsValid()
        {
            if (DLL != null)
            {
                if (DLL.IsValid())
                {
                    if (FastPing != null)
                        return FastPing.IsValid();
                }
            }

            return IntConstants.Constant(104) != 0;
        }
    }
}
