using System.Net;
using System.IO;
using System.Threading;
using System.Text;
using System.Collections.Generic;
using System;
namespace Launcher
{
    /// <summary>
    /// Holds one browser identity, one cookie container and one set of extra headers, all reused
    /// for every request made through this instance.
    /// </summary>
    internal sealed class HttpSession
    {
        /// <summary>
        /// The static constructor has already filled userAgents before this runs, so reading its
        /// Length here is always valid.
        /// </summary>
        internal HttpSession()
        {
            AddHeadersData = new Dictionary<string, string>();
            CurrentCookie = new CookieContainer();
            // The agent is chosen once per instance, so every request from the same session sends
            // the same User-Agent.
            userAgentIndex = IndexProvider.Next(userAgents.Length);
        }
        static HttpSession()
        {
            // Both the array length and every slot index come from IntConstants. Adding an entry
            // means growing the length too, or the assignment throws IndexOutOfRangeException.
            var agents = new string[IntConstants.Constant(608)];
            agents[IntConstants.Constant(612)] = StringTable.Get(2727);
            agents[IntConstants.Constant(616)] = StringTable.Get(2869);
            agents[IntConstants.Constant(620)] = StringTable.Get(3009);
            agents[IntConstants.Constant(624)] = StringTable.Get(3179);
            agents[IntConstants.Constant(628)] = StringTable.Get(3439);
            agents[IntConstants.Constant(632)] = StringTable.Get(3695);
            agents[IntConstants.Constant(636)] = StringTable.Get(3923);
            agents[IntConstants.Constant(640)] = StringTable.Get(4143);
            agents[IntConstants.Constant(644)] = StringTable.Get(4339);
            agents[IntConstants.Constant(648)] = StringTable.Get(4535);
            agents[IntConstants.Constant(652)] = StringTable.Get(4747);
            agents[IntConstants.Constant(656)] = StringTable.Get(4963);
            agents[IntConstants.Constant(660)] = StringTable.Get(5179);
            agents[IntConstants.Constant(664)] = StringTable.Get(5377);
            agents[IntConstants.Constant(668)] = StringTable.Get(5589);
            agents[IntConstants.Constant(672)] = StringTable.Get(5805);
            agents[IntConstants.Constant(676)] = StringTable.Get(6023);
            agents[IntConstants.Constant(680)] = StringTable.Get(6225);
            agents[IntConstants.Constant(684)] = StringTable.Get(6445);
            agents[IntConstants.Constant(688)] = StringTable.Get(6661);
            agents[IntConstants.Constant(692)] = StringTable.Get(6881);
            agents[IntConstants.Constant(696)] = StringTable.Get(7101);
            agents[IntConstants.Constant(700)] = StringTable.Get(7319);
            agents[IntConstants.Constant(704)] = StringTable.Get(7539);
            agents[IntConstants.Constant(708)] = StringTable.Get(7767);
            agents[IntConstants.Constant(712)] = StringTable.Get(7913);
            agents[IntConstants.Constant(716)] = StringTable.Get(8071);
            agents[IntConstants.Constant(720)] = StringTable.Get(8235);
            agents[IntConstants.Constant(724)] = StringTable.Get(8409);
            agents[IntConstants.Constant(728)] = StringTable.Get(8585);
            agents[IntConstants.Constant(732)] = StringTable.Get(8767);
            agents[IntConstants.Constant(736)] = StringTable.Get(8929);
            agents[IntConstants.Constant(740)] = StringTable.Get(9083);
            agents[IntConstants.Constant(744)] = StringTable.Get(9225);
            agents[IntConstants.Constant(748)] = StringTable.Get(9435);
            agents[IntConstants.Constant(752)] = StringTable.Get(9585);
            agents[IntConstants.Constant(756)] = StringTable.Get(9747);
            agents[IntConstants.Constant(760)] = StringTable.Get(9901);
            agents[IntConstants.Constant(764)] = StringTable.Get(10073);
            agents[IntConstants.Constant(768)] = StringTable.Get(10245);
            agents[IntConstants.Constant(772)] = StringTable.Get(10401);
            agents[IntConstants.Constant(776)] = StringTable.Get(10551);
            agents[IntConstants.Constant(780)] = StringTable.Get(10705);
            agents[IntConstants.Constant(784)] = StringTable.Get(10841);
            agents[IntConstants.Constant(788)] = StringTable.Get(10995);
            agents[IntConstants.Constant(792)] = StringTable.Get(11127);
            agents[IntConstants.Constant(796)] = StringTable.Get(11283);
            agents[IntConstants.Constant(800)] = StringTable.Get(11415);
            agents[IntConstants.Constant(804)] = StringTable.Get(11547);
            agents[IntConstants.Constant(808)] = StringTable.Get(11681);
            agents[IntConstants.Constant(812)] = StringTable.Get(11813);
            agents[IntConstants.Constant(816)] = StringTable.Get(11959);
            agents[IntConstants.Constant(820)] = StringTable.Get(12107);
            agents[IntConstants.Constant(824)] = StringTable.Get(12234);
            agents[IntConstants.Constant(828)] = StringTable.Get(12502);
            agents[IntConstants.Constant(832)] = StringTable.Get(12632);
            agents[IntConstants.Constant(836)] = StringTable.Get(12776);
            agents[IntConstants.Constant(840)] = StringTable.Get(12930);
            agents[IntConstants.Constant(844)] = StringTable.Get(13112);
            agents[IntConstants.Constant(848)] = StringTable.Get(13282);
            agents[IntConstants.Constant(852)] = StringTable.Get(13522);
            agents[IntConstants.Constant(856)] = StringTable.Get(13780);
            agents[IntConstants.Constant(860)] = StringTable.Get(14040);
            agents[IntConstants.Constant(864)] = StringTable.Get(14296);
            agents[IntConstants.Constant(868)] = StringTable.Get(14584);
            userAgents = agents;
        }
        /// <summary>
        /// Requests pick up this container when they are created. Replacing it drops the cookies
        /// stored so far for every later call.
        /// </summary>
        public CookieContainer CurrentCookie
        {
            get {
                return cookieContainer;
            }
            set {
                cookieContainer = value;
            }
        }
        /// <summary>
        /// Every pair is added to each request's header collection. Restricted headers such as
        /// User-Agent or Content-Type make WebHeaderCollection throw ArgumentException there.
        /// </summary>
        public Dictionary<String, String> AddHeadersData
        {
            get {
                return headersData;
            }
            set {
                headersData = value;
            }
        }
        private HttpWebRequest CreateRequest(string URL, bool IsGet, string Referrer)
        {
            var request = ((HttpWebRequest)(WebRequest.Create(URL)));
            request.Accept = StringTable.Get(2500);
            // IsGet only chooses between two method strings. Whether the query goes in the URL or
            // the body is decided separately in CreateRequest(URL, Query, ...).
            request.Method = ((!IsGet) ? (StringTable.Get(2507)) : (StringTable.Get(2516)));
            request.UserAgent = userAgents[userAgentIndex];
            request.ContentType = StringTable.Get(2523);
            request.CookieContainer = CurrentCookie;
            // An empty referrer leaves the header unset instead of sending a blank value.
            if (!string.IsNullOrEmpty(Referrer)) {
                request.Referer = Referrer;
            }
            // Headers and the timeout are set here, before CreateBodyRequest opens and writes the
            // body stream, so they also hold for a POST body.
            foreach (var kvp in AddHeadersData) {
                request.Headers.Add(kvp.Key, kvp.Value);
            }
            request.Timeout = IntConstants.Constant(524);
            return request;
        }
        private HttpWebRequest CreateQueryRequest(string URL, string Query, bool IsGet, string Referrer)
        {
            // With no query the URL is used unchanged, so no separator is appended.
            if (string.IsNullOrEmpty(Query)) {
                return CreateRequest(URL, IsGet, Referrer);
            }
            return CreateRequest(URL + StringTable.Get(2620) + Query, IsGet, Referrer);
        }
        private HttpWebRequest CreateBodyRequest(string URL, string Query, bool IsGet, string Referrer)
        {
            var request = CreateRequest(URL, IsGet, Referrer);
            if (!string.IsNullOrEmpty(Query)) {
                // ContentLength counts UTF-8 bytes, not characters. For example, "a=é" is 3
                // characters but 4 bytes.
                var body = Encoding.UTF8.GetBytes(Query);
                // This must be set before GetRequestStream opens the body stream.
                request.ContentLength = body.Length;
                // When the query is empty no stream is opened, so the request goes out without a
                // body or a ContentLength.
                using (var requestStream = request.GetRequestStream()) {
                    requestStream.Write(body, IntConstants.Constant(500), body.Length);
                }
            }
            return request;
        }
        private HttpWebRequest CreateRequest(string URL, string Query, bool IsGet, string Referrer)
        {
            if (!IsGet) {
                return CreateBodyRequest(URL, Query, IsGet, Referrer);
            }
            return CreateQueryRequest(URL, Query, IsGet, Referrer);
        }
        internal int Download(RequestInfo param, bool markComplete, Dictionary<string, string> AddData, bool IsGet, string Referrer)
        {
            // Complete runs only when markComplete is true, and only after the file has been written.
            // If the download throws, it is never called.
            var length = Download(param.URL, param.GetFilePath(), markComplete, AddData, IsGet, Referrer);
            if (markComplete) {
                param.Complete();
            }
            return length;
        }
        internal int Download(string Url, string filename, bool markComplete, Dictionary<string, string> AddData, bool IsGet, string Referrer)
        {
            // Fetch catches request failures instead of throwing. A failed request leaves no status
            // code, or no data when reading failed, so it throws here and no file is written.
            var result = Fetch(Url, AddData, IsGet, Referrer);
            if (result.StatusCode == 0 || result.ResponseData == null) {
                throw new WebException("Download failed: " + Url);
            }
            var data = result.GetResponseBytes();
            int length = data.Length;
            // The whole response is buffered in memory before it is written, and the returned
            // length is that byte count.
            File.WriteAllBytes(filename, data);
            return length;
        }
        internal FetchResult Fetch(string URL, Dictionary<string, string> Data, bool IsGet, string Referrer)
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            var result = new FetchResult();
            try {
                var query = string.Empty;
                if (Data != null) {
                    // The query is built only when Data has more entries than the threshold.
                    // Otherwise it stays empty and result.Param is left unset.
                    if (Data.Count > IntConstants.Constant(504)) {
                        var builder = new StringBuilder(Data.Count * IntConstants.Constant(508));
                        int count = IntConstants.Constant(512);
                        foreach (var kvp in Data) {
                            // The separator goes in only once count has passed the threshold, so
                            // it sits between pairs.
                            if (count > IntConstants.Constant(516)) {
                                builder.Append(StringTable.Get(2623));
                            }
                            // Keys and values are formatted in exactly as given, with no escaping
                            // applied here.
                            builder.AppendFormat(StringTable.Get(2626), kvp.Key, kvp.Value);
                            count += IntConstants.Constant(520);
                        }
                        query = builder.ToString();
                        result.Param = query;
                    }
                }
                request = CreateRequest(URL, query, IsGet, Referrer);
                result.Agent = GetUserAgent();
                result.URL = request.RequestUri.AbsoluteUri;
                // ServicePointManager.SecurityProtocol is process-wide, so these bits stay on for
                // every later request in the process. OR-ing keeps the protocols that are already
                // enabled.
                ServicePointManager.SecurityProtocol = ((SecurityProtocolType)(((int)ServicePointManager.SecurityProtocol | IntConstants.Constant(528))));
                ServicePointManager.SecurityProtocol = ((SecurityProtocolType)(((int)ServicePointManager.SecurityProtocol | IntConstants.Constant(532))));
                ServicePointManager.SecurityProtocol = ((SecurityProtocolType)(((int)ServicePointManager.SecurityProtocol | IntConstants.Constant(536))));
                ServicePointManager.SecurityProtocol = ((SecurityProtocolType)(((int)ServicePointManager.SecurityProtocol | IntConstants.Constant(540))));
                // GetResponse throws WebException for error status codes, so error bodies are read
                // in the catch block below.
                response = ((HttpWebResponse)(request.GetResponse()));
                result.StatusCode = response.StatusCode;
                using (var responseStream = response.GetResponseStream())
                using (var mstemp = new MemoryStream()) {
                    int readLen = IntConstants.Constant(544);
                    var buffer = new byte[IntConstants.Constant(548)];
                    while ((readLen = responseStream.Read(buffer, IntConstants.Constant(556), IntConstants.Constant(560))) > IntConstants.Constant(564)) {
                        mstemp.Write(buffer, IntConstants.Constant(552), readLen);
                    }
                    result.ResponseData = mstemp.ToArray();
                }
                // Cookies are merged into the session only for this one status code and only when
                // the response carries any.
                if (((int)(response.StatusCode)) == IntConstants.Constant(568)) {
                    var cookies = response.Cookies;
                    if (cookies != null) {
                        if (cookies.Count > IntConstants.Constant(572)) {
                            CurrentCookie.Add(cookies);
                        }
                    }
                }
            }
            catch (ThreadAbortException ex) {
                throw ex;
            }
            catch (Exception ex) {
                // A timeout is detected from the wording of the exception message, not from its
                // type.
                if (ex.Message.IndexOf(StringTable.Get(2641)) != IntConstants.Constant(576)) {
                    result.IsTimeOver = IntConstants.Constant(580) != 0;
                }
                var webException = ex as WebException;
                if (webException != null) {
                    try {
                        // webException.Response is null when no response arrived. The resulting
                        // exception is caught and logged below, and ResponseData stays unset.
                        using (var responseStream = webException.Response.GetResponseStream())
                        using (var mstemp = new MemoryStream())
                        {
                            int readLen = IntConstants.Constant(584);
                            var buffer = new byte[IntConstants.Constant(588)];
                            while ((readLen = responseStream.Read(buffer, IntConstants.Constant(596), IntConstants.Constant(600))) > IntConstants.Constant(604)) {
                                mstemp.Write(buffer, IntConstants.Constant(592), readLen);
                            }
                            result.ResponseData = mstemp.ToArray();
                        }
                    }
                    catch (System.Exception readException) {
                        // Both the original failure and the read failure are logged, and the
                        // result is still returned with whatever fields were set before.
                        Logger.GetInstance().LogMessage(StringTable.Get(2672));
                        Logger.GetInstance().LogException(ex);
                        Logger.GetInstance().LogException(readException);
                    }
                }
                else {
                    Logger.GetInstance().LogException(ex);
                }
            }
            finally {
                if (response != null) {
                    response.Close();
                    response = null;
                }
            }
            // Apart from thread aborts, failures are reported through the result's fields rather
            // than as exceptions.
            return result;
        }
        public string GetUserAgent()
        {
            return userAgents[userAgentIndex];
        }
        private static readonly string[] userAgents;
        private CookieContainer cookieContainer;
        private Dictionary<string, string> headersData;
        private int userAgentIndex;
    }
}
