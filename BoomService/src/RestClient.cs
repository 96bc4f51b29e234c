using System.IO;
using System.Net;
using System.Text;

namespace BoomService
{
    /// <summary>
    /// Sends one request to EndPoint and returns the body of the response.
    /// </summary>
    class RestClient
    {
        public string EndPoint { get; set; }

        public HttpVerb Method { get; set; }

        public string ContentType { get; set; }

        public string PostData { get; set; }

        /// <summary>
        /// PostData is sent as the body of a POST. An answer other than success throws a WebException.
        /// </summary>
        public string MakeRequest()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(EndPoint);
            request.Method = Method.ToString();
            request.ContentType = ContentType;

            if (Method == HttpVerb.POST)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(PostData);
                request.ContentLength = bytes.Length;
                using (Stream writeStream = request.GetRequestStream())
                {
                    writeStream.Write(bytes, 0, bytes.Length);
                }
            }

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
