/*
 * Appends one timestamped line per call to LogFile.txt in the application's base directory, for
 * either an exception or a plain message. An exception raised while writing is caught here and the
 * writer closed.
 */
using System;
using System.IO;

namespace BoomService
{
    public static class Library
    {
        /// <summary>
        /// Writes the exception's Source and Message, each trimmed, after the local time.
        /// </summary>
        public static void WriteErrorLog(Exception ex)
        {
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "\\LogFile.txt", true);
                sw.WriteLine(DateTime.Now.ToString() + ": " + ex.Source.ToString().Trim() + "; " + ex.Message.ToString().Trim());
                sw.Flush();
                sw.Close();
            }
            catch
            {
                if (sw != null) sw.Close();
            }
        }

        /// <summary>
        /// Writes the message text unchanged after the local time.
        /// </summary>
        public static void WriteErrorLog(string Message)
        {
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "\\LogFile.txt", true);
                sw.WriteLine(DateTime.Now.ToString() + ": " + Message);
                sw.Flush();
                sw.Close();
            }
            catch
            {
                if (sw != null) sw.Close();
            }
        }
    }
}
