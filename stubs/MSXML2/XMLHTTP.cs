// Stand-in for MSXML2.XMLHTTP from the Windows MSXML COM library (Interop.MSXML2), which Mono lacks:
// a synchronous request over HttpWebRequest that reports the answer's HTTP status.
using System.Net;

namespace MSXML2
{
    public class XMLHTTP
    {
        private HttpWebRequest request;

        public int status { get; private set; }

        public void open(string bstrMethod, string bstrUrl, object varAsync, object bstrUser, object bstrPassword)
        {
            request = (HttpWebRequest)WebRequest.Create(bstrUrl);
            request.Method = bstrMethod;
        }

        // The suite's one caller sends no body.
        public void send(object varBody)
        {
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    status = (int)response.StatusCode;
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                status = (int)((HttpWebResponse)ex.Response).StatusCode;
            }
        }
    }
}
