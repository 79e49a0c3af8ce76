using System.Net;

namespace Launcher
{
    /// <summary>
    /// What HttpSession.Fetch gives back. Fields that the request never reached stay at their
    /// defaults.
    /// </summary>
    internal sealed class FetchResult
    {
        public FetchResult()
        {

        }

        string param;

        string agent;

        string url;

        HttpStatusCode statusCode;

        byte[] responseData;

        bool isTimeOver;

        internal string Param
        {
            get { return param; }
            set { param = value; }
        }
        internal string Agent
        {
            get { return agent; }
            set { agent = value; }
        }
        internal string URL
        {
            get { return url; }
            set { url = value; }
        }
        internal HttpStatusCode StatusCode
        {
            get { return statusCode; }
            set { statusCode = value; }
        }
        internal byte[] ResponseData
        {
            get { return responseData; }
            set { responseData = value; }
        }
        internal bool IsTimeOver
        {
            get { return isTimeOver; }
            set { isTimeOver = value; }
        }

        /// <summary>
        /// An empty array when no data came, so a failed fetch reads as empty text.
        /// </summary>
        internal byte[] GetResponseBytes()
        {
            return ResponseData ?? new byte[0];
        }
    }
}
