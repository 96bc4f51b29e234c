// A stand-in for the remote REST web service "webService3" that BoomService's Synchonizator
// talks to: that web service is another program and cannot be had here. It keeps in memory
// the JSON objects that are posted to services.items and services.moves, and answers the
// newest of them at services.items/news and services.moves/news.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebService3
{
    static class Program
    {
        const string Prefix = "http://localhost:8080/webService3/webresources/";

        /// <summary>
        /// Each resource with the field that dates its objects.
        /// </summary>
        static readonly Dictionary<string, string> DateFields = new Dictionary<string, string>
        {
            { "services.items", "inserted" },
            { "services.moves", "date" }
        };

        static readonly Dictionary<string, List<JObject>> Kept = DateFields.Keys.ToDictionary(k => k, k => new List<JObject>());

        static void Main()
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(Prefix);
            listener.Start();
            Console.WriteLine("Listening on " + Prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context.Request, context.Response);
                }
                catch (Exception e)
                {
                    context.Response.StatusCode = 400;
                    Console.WriteLine(e.Message);
                }
                context.Response.Close();
            }
        }

        static void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath.Substring(new Uri(Prefix).AbsolutePath.Length);
            bool news = path.EndsWith("/news");
            string resource = news ? path.Substring(0, path.Length - "/news".Length) : path;
            if (!DateFields.ContainsKey(resource))
            {
                response.StatusCode = 404;
            }
            else if (request.HttpMethod == "POST" && !news)
            {
                string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                JObject posted = JsonConvert.DeserializeObject<JObject>(body, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
                foreach (JProperty date in posted.Descendants().OfType<JProperty>().Where(p => DateFields.ContainsValue(p.Name) && p.Value.Type == JTokenType.String))
                {
                    date.Value = Normalise((string)date.Value);
                }
                Kept[resource].Add(posted);
                response.StatusCode = 204;
            }
            else if (request.HttpMethod == "GET" && news)
            {
                string field = DateFields[resource];
                string newest = Kept[resource].Select(o => (string)o[field]).Max();
                JArray answer = new JArray(Kept[resource].Where(o => (string)o[field] == newest));
                byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
                response.ContentType = "application/json";
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            else
            {
                response.StatusCode = 405;
            }
        }

        /// <summary>
        /// Every date is answered as yyyy-MM-ddTHH:mm:ss, whatever form it was sent in, so that
        /// dates compare as strings.
        /// </summary>
        static string Normalise(string date)
        {
            return DateTime.Parse(date, CultureInfo.CurrentCulture).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
