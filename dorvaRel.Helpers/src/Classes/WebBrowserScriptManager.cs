/*
 * Relays network traffic seen by scripts in a hosted web page into .NET events. The two script
 * constants, once run in a page, wrap window.fetch and XMLHttpRequest open and send, and call
 * window.external. When an instance of this class is that external object, the calls land in the
 * three On... methods, and each raises its event with the URL and body text. Nothing is reported
 * until a script has been injected, so requests made before that are missed.
 */
using System;
using System.Runtime.InteropServices;

namespace dorvaRel.Helpers.Classes
{
    /// <summary>
    /// ComVisible lets the page's script engine call the public methods through COM.
    /// </summary>
    [ComVisible(true)]
    public class WebBrowserScriptManager
    {
        public event EventHandler<RequestResponseBodyEventArgs> AjaxReqSent;
        public event EventHandler<RequestResponseBodyEventArgs> AjaxReqCompleted;
        public event EventHandler<RequestResponseBodyEventArgs> FetchReqCompleted;

        /// <summary>
        /// Reads a clone of each fetch response so the page still receives an unread body; only
        /// bodies that parse as JSON are reported, re-stringified, and the original response is
        /// returned unchanged.
        /// </summary>
        public const string FETCH_Interceptors = "(function() {\r\n" +
"    const originalFetch = window.fetch;\r\n" +
"    window.fetch = function(url) {\r\n" +
"\r\n" +
"        this._url = url;\r\n" +
"\r\n" +
"        return originalFetch.apply(this, arguments)\r\n" +
"            .then(function (res) {\r\n" +
"\r\n" +
"                var jO = new Object();\r\n" +
"                jO.URL = res.url || _url;\r\n" +
"\r\n" +
"                var resClone = res.clone();\r\n" +
"                resClone.json().then(\r\n" +
"                    function (json) {\r\n" +
"                        \r\n" +
"                        jO.Body = JSON.stringify(json);\r\n" +
"\r\n" +
"                        window.external.OnFetchReqCompleted(jO.URL, jO.Body);\r\n" +
"                    }\r\n" +
"                );      \r\n" +
"\r\n" +
"                return res;\r\n" +
"            })\r\n" +
"    }\r\n" +
"})();\r\n";
        /// <summary>
        /// The open wrapper stores the URL on the request and reports only responses that reach
        /// readyState 4 with status 200. The send wrapper reports the URL and body before passing
        /// the call on, so for one request AjaxReqSent fires before AjaxReqCompleted.
        /// </summary>
        public const string AJAX_Interceptors = "(function (open) {\r\n" +
"\r\n" +
"XMLHttpRequest.prototype.open = function (method, url, async, user, pass) {\r\n" +
"\r\n" +
"this._url = url;\r\n" +
"\r\n" +
"this.addEventListener('readystatechange', function () {\r\n" +
"if ((this.readyState === 4) && (this.status === 200)) {\r\n" +
"window.external.OnAjaxReqCompleted(this._url, this.response);\r\n" +
"}\r\n" +
"}, false);\r\n" +
"\r\n" +
"open.apply(this, arguments);\r\n" +
"};\r\n" +
"\r\n" +
"})(XMLHttpRequest.prototype.open);\r\n" +
"\r\n" +
"\r\n" +
"\r\n" +
"(function (send) {\r\n" +
"\r\n" +
"XMLHttpRequest.prototype.send = function (body) {\r\n" +
"\r\n" +
"window.external.OnAjaxReqSent(this._url, body);\r\n" +
"\r\n" +
"send.apply(this, arguments);\r\n" +
"};\r\n" +
"\r\n" +
"})(XMLHttpRequest.prototype.send);\r\n" +
"\r\n" +
"\r\n";

        /// <summary>
        /// The body is whatever the page passed to send, often null for a GET; with no subscribers
        /// the call does nothing.
        /// </summary>
        public void OnAjaxReqSent(string url, string requestBody)
        {
            if (AjaxReqSent != null)
                AjaxReqSent(this, new RequestResponseBodyEventArgs
                {
                    URL = url,
                    Body = requestBody
                });
        }

        public void OnAjaxReqCompleted(string url, string responseText)
        {
            if (AjaxReqCompleted != null)
                AjaxReqCompleted(this, new RequestResponseBodyEventArgs
                    {
                        URL = url,
                        Body = responseText
                    }
                );
        }

        public void OnFetchReqCompleted(string url, string responseText)
        {
            if (FetchReqCompleted != null)
                FetchReqCompleted(this, new RequestResponseBodyEventArgs
                    {
                        URL = url,
                        Body = responseText 
                    }
                );
        }


    }

    /// <summary>
    /// Both properties come straight from script and may be null.
    /// </summary>
    public class RequestResponseBodyEventArgs : EventArgs
    {
        public string URL { get; set; }
        public string Body { get; set; }

    }


}
