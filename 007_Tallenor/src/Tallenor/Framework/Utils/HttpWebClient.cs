/*
 * A WebClient that sends one CookieContainer with every HTTP request and gives each request a
 * timeout, so several downloads share session cookies.
 */
namespace Tallenor.Framework.Utils {
    using System;
    using System.Net;
    public class HttpWebClient : System.Net.WebClient {
        private int timeout;
        private System.Net.CookieContainer cookieContainer;
        public int Timeout { 
            get {
                return  timeout;
            }
            set {
                 timeout=value;
            }
        }
        public HttpWebClient() {
            // This limit applies to the whole process and is set again by every construction.
            ServicePointManager.DefaultConnectionLimit = 255;
            cookieContainer = new CookieContainer();
        }
        /// <summary>
        /// Passing the same container to several clients lets them share cookies.
        /// </summary>
        public HttpWebClient(CookieContainer cookies) {
            ServicePointManager.DefaultConnectionLimit = 255;
            cookieContainer = cookies;
        }
        public System.Net.CookieContainer Cookies { 
            get {
                return  cookieContainer;
            }
            set {
                 cookieContainer=value;
            }
        }
        protected override WebRequest GetWebRequest(Uri address) {
            var request = base.GetWebRequest(address);
            if (request is HttpWebRequest) {
                var webRequest = request as HttpWebRequest;
                // Stops the client from waiting for a 100-continue reply before sending a body;
                // the setting is on the ServicePoint, so it applies to every request to that host.
                webRequest.ServicePoint.Expect100Continue = false;
                webRequest.CookieContainer = cookieContainer;
                // An unset timeout of 0 becomes 30000 ms and is stored back, so later requests
                // also use 30000.
                if (Timeout == 0) {
                    Timeout = 30000;
                }
                webRequest.Timeout = Timeout;
            }
            return request;
        }
    }
}
