// Stand-in for the Lanrolix.Net download library, which can't be had: only the members that
// Program.GetMirror calls. DownloadHeaders sends PostValues as a form POST and returns the
// answer's headers; the request honours http_proxy like any WebRequest.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace Lanrolix.Net
{
    public class DownloadRequest
    {
        public Uri Uri;
        public NameValueCollection PostValues = new NameValueCollection();

        public DownloadRequest(Uri uri)
        {
            Uri = uri;
        }
    }

    public static class DownloadManager
    {
        public static WebHeaderCollection DownloadHeaders(DownloadRequest request)
        {
            StringBuilder form = new StringBuilder();
            foreach (string name in request.PostValues)
            {
                if (form.Length > 0)
                    form.Append('&');
                form.Append(Uri.EscapeDataString(name)).Append('=').Append(Uri.EscapeDataString(request.PostValues[name]));
            }
            byte[] body = Encoding.ASCII.GetBytes(form.ToString());

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(request.Uri);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            req.ContentLength = body.Length;
            using (Stream s = req.GetRequestStream())
                s.Write(body, 0, body.Length);
            using (WebResponse response = req.GetResponse())
                return response.Headers;
        }
    }
}
