namespace Launcher
{
    /// <summary>
    /// One download for HttpSession.Download: where from, where to, and whether it has completed.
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

        bool completed;

        internal string URL
        {
            get { return url; }
        }

        internal bool IsCompleted
        {
            get { return completed; }
        }

        internal string GetFilePath()
        {
            return filePath;
        }

        internal void Complete()
        {
            completed = true;
        }
    }
}
