namespace Launcher
{
    /// <summary>
    /// One download for HttpSession.Download: where from and where to.
    /// </summary>
    internal sealed class RequestInfo
    {
        internal RequestInfo(string url, string filePath)
        {
            this.url = url;
            this.filePath = filePath;
        }

        string url;

        string filePath;

        internal string URL
        {
            get { return url; }
        }

        internal string GetFilePath()
        {
            return filePath;
        }

        /// <summary>
        /// Called once the download has written its file. Nothing reads that yet, so nothing is
        /// kept.
        /// </summary>
        internal void Complete()
        {
        }
    }
}
