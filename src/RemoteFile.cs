using Newtonsoft.Json;

namespace Launcher
{
    /// <summary>
    /// A file on the server, read from JSON under the key "1".
    /// </summary>
    internal sealed class RemoteFile
    {
        public RemoteFile()
        {

        }

        string url;

        [JsonProperty(PropertyName = "1")]
        internal string URL
        {
            get { return url; }
            set { url = value; }
        }

        /// <summary>
        /// A file is usable only when it has an address.
        /// </summary>
        internal bool IsValid()
        {
            return !string.IsNullOrEmpty(URL);
        }
    }
}
