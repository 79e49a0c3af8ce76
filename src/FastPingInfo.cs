using Newtonsoft.Json;

namespace Launcher
{
    /// <summary>
    /// Fast ping entry of the server list, read from JSON under the key "1".
    /// </summary>
    internal sealed class FastPingInfo
    {
        public FastPingInfo()
        {

        }

        RemoteFile setup;

        [JsonProperty(PropertyName = "1")]
        internal RemoteFile Setup
        {
            get { return setup; }
            set { setup = value; }
        }

        /// <summary>
        /// Valid when its setup file is present and valid.
        /// </summary>
        internal bool IsValid()
        {
            return Setup != null && Setup.IsValid();
        }
    }
}
