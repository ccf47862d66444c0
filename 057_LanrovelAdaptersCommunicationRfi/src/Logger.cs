/*
 * Appends timestamped hex dumps and plain text lines to a log file under the user's Personal
 * folder. The constructor resolves the path, creates the folder and truncates the file. If the
 * Personal folder path is empty, the path field stays null and every logging method does nothing.
 * Each call opens the file for appending, writes and closes it, so no handle is held between
 * calls.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Lanrovel.Adapters.Communication.Rfid.Common
{
    public class Logger
    {
        public Logger()
        {
            var baseFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if(string.IsNullOrEmpty(baseFolder))
            {
                return;
            }
            logFileWithPath = Path.Combine(baseFolder, @"Lanrovel\Logs\Rfid");
            if(!Directory.Exists(logFileWithPath))
            {
                try
                {
                    Directory.CreateDirectory(logFileWithPath);
                }
                catch(Exception)
                {
                    return;
                }
            }
            logFileWithPath = Path.Combine(logFileWithPath, @"ElatecRfidMouse.log");
            // CreateText truncates any existing log, so each new Logger starts with an empty file;
            // an exception here is not caught.
            var tmpFile = File.CreateText(logFileWithPath);
            tmpFile.Close();
        }

        public void LogDataRaw(byte[] data, bool input)
        {
            if(!string.IsNullOrEmpty(logFileWithPath))
            {
                var tw = File.AppendText(logFileWithPath);
                lock(tw)
                {
                    // Line layout is time, direction, then each byte as two uppercase hex digits
                    // and a space, e.g. "09:05:03.007 Send: 02 B3 "; a null or empty array writes
                    // "null!".
                    tw.Write(GetTime() + " ");
                    tw.Write(input ? "Receive: " : "Send: ");
                    if(data == null ||
                       !data.Any())
                    {
                        tw.Write(string.Format(CultureInfo.InvariantCulture, "null!"));
                    }
                    else
                    {
                        foreach(var b in data)
                        {
                            tw.Write(string.Format(CultureInfo.InvariantCulture, "{0:X02} ", b));
                        }
                    }
                    tw.WriteLine();
                    tw.Close();
                }
            }
        }

        public void LogData(byte[] data)
        {
            if(!string.IsNullOrEmpty(logFileWithPath))
            {
                var tw = File.AppendText(logFileWithPath);
                lock(tw)
                {
                    // Writes only an indented hex line with no timestamp; data must not be null,
                    // as it is enumerated directly.
                    tw.Write("   -->: ");
                    foreach(var b in data)
                    {
                        tw.Write(string.Format(CultureInfo.InvariantCulture, "{0:X02} ", b));
                    }
                    tw.WriteLine();
                    tw.Close();
                }
            }
        }

        public void LogString(string data)
        {
            // Null or empty strings are skipped without writing a line.
            if(!string.IsNullOrEmpty(logFileWithPath) &&
               !string.IsNullOrEmpty(data))
            {
                var tw = File.AppendText(logFileWithPath);
                lock(tw)
                {
                    tw.WriteLine(data);
                    tw.Close();
                }
            }
        }

        /// <summary>
        /// Hours are 24-hour and every field is zero-padded; e.g. 9:05:03 and 7 ms gives
        /// 09:05:03.007.
        /// </summary>
        private static string GetTime()
        {
            var time = DateTime.Now;
            return string.Format(CultureInfo.InvariantCulture,
                                 "{0:D02}:{1:D02}:{2:D02}.{3:D3}",
                                 time.Hour,
                                 time.Minute,
                                 time.Second,
                                 time.Millisecond);
        }

        private readonly string logFileWithPath;
    }
}
