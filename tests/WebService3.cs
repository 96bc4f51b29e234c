/*
 * Starts the web service executable under mono and waits until it answers, then gives tests raw
 * JSON access for posting rows and reading a resource's news list.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BoomTests
{
    /// <summary>
    /// Runs the web service's stand-in from stubs/WebService3 for one test, holding nothing.
    /// </summary>
    sealed class WebService3 : IDisposable
    {
        const string Address = "http://localhost:8080/webService3/webresources/";
        readonly Process process;

        public WebService3()
        {
            process = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebService3.exe")) { UseShellExecute = false });
            // Polls the items news every 100 ms; the filter catches only while i is below 100, so
            // the 101st failure escapes the constructor after about ten seconds of waiting.
            for (int i = 0; ; i++)
            {
                try
                {
                    News("services.items");
                    return;
                }
                catch (WebException) when (i < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public JArray News(string resource)
        {
            string json = new WebClient().DownloadString(Address + resource + "/news");
            // DateParseHandling.None keeps dates as the server's text so tests compare exact
            // strings.
            return JsonConvert.DeserializeObject<JArray>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        public void Post(string resource, string json)
        {
            new WebClient().UploadString(Address + resource, json);
        }

        public void Dispose()
        {
            process.Kill();
            // Waiting for exit keeps the next test's process from starting while this one still
            // runs.
            process.WaitForExit();
        }
    }
}
