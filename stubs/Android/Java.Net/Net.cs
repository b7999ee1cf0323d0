// Stand-in for Java.Net: URL connections over System.Net.HttpWebRequest, so that http_proxy applies.
using System;
using System.IO;
using System.Net;

namespace Java.Net
{
    public enum HttpStatus { Ok = 200, NotFound = 404, InternalError = 500 }

    public partial class URL : Java.Lang.Object
    {
        readonly Uri m_uri;
        public URL(string spec) { m_uri = new Uri(spec); }
        public URLConnection OpenConnection() => m_uri.Scheme.StartsWith("http") ? new HttpURLConnection(m_uri) : new URLConnection(m_uri);
        public Stream OpenStream()
        {
            var c = OpenConnection();
            c.Connect();
            // The body is returned whatever the status, unlike Java, whose openStream throws for
            // an HTTP error status such as 404.
            return c.m_body;
        }
        public override string ToString() => m_uri.ToString();
    }

    public partial class URLConnection : Java.Lang.Object
    {
        protected readonly WebRequest m_request;
        internal WebResponse Response;
        internal int m_status;
        internal MemoryStream m_body; // the body is read at once and the response closed, so no connection stays taken
        internal URLConnection(Uri uri) { m_request = WebRequest.Create(uri); }
        /// <summary>
        /// WebRequest.Timeout bounds the whole request here, while Java's connect timeout covers
        /// only making the connection.
        /// </summary>
        public int ConnectTimeout { get => m_request.Timeout; set => m_request.Timeout = value; }
        public void SetRequestProperty(string key, string value)
        {
            if (m_request is HttpWebRequest h && string.Equals(key, "Connection", StringComparison.OrdinalIgnoreCase)) h.KeepAlive = !string.Equals(value, "close", StringComparison.OrdinalIgnoreCase);
            else m_request.Headers[key] = value;
        }
        public virtual void Connect()
        {
            if (Response != null) return;
            try { Response = m_request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { Response = e.Response; }
            catch (WebException e) { throw new Java.IO.IOException(e.Message); }
            m_body = new MemoryStream();
            using (Stream s = Response.GetResponseStream()) s.CopyTo(m_body);
            m_body.Position = 0;
            m_status = (int)((Response as HttpWebResponse)?.StatusCode ?? 0);
            Response.Close();
        }
        public int ContentLength { get { Connect(); return (int)m_body.Length; } }
    }

    public partial class HttpURLConnection : URLConnection
    {
        internal HttpURLConnection(Uri uri) : base(uri) { }
        public HttpStatus ResponseCode { get { Connect(); return (HttpStatus)m_status; } }
    }
}
