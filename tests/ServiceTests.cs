/*
 * Drives the service's start, one timer tick and stop by hand, and checks the lines each step
 * appends to the log file; no web service runs here, so each call the tick makes fails.
 */
using System;
using System.IO;
using System.Reflection;
using BoomService;
using Xunit;

namespace BoomTests
{
    public class ServiceTests
    {
        [Fact]
        public void StartLogsAndATickLogsTheUnreachableWebServiceWithoutStopping()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LogFile.txt");
            // Deleting the log first means only lines from this run are counted; File.Delete does
            // not throw when the file is absent.
            File.Delete(log);
            Service1 service = new Service1();
            MethodInfo onStart = typeof(Service1).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance);
            onStart.Invoke(service, new object[] { new string[0] });

            service.timer_Tick(null, null);

            string[] lines = File.ReadAllLines(log);
            Assert.Equal(3, lines.Length);
            Assert.EndsWith("Service started", lines[0]);
            Assert.Contains("Connection refused", lines[1]);
            Assert.Contains("Connection refused", lines[2]);
            // OnStop is protected as well, so it is reached through reflection and is expected to
            // append the fourth line.
            typeof(Service1).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, null);
            Assert.EndsWith("Service stopped", File.ReadAllLines(log)[3]);
        }
    }
}
