/*
 * Writes a plain-text application log to a single file, one formatted line per message, opening
 * and closing the file for every write. A constructor or OpenLogFile sets the target path, and
 * until one succeeds the path is empty and every write is silently dropped. When the file is over
 * the size limit, OpenLogFile either renames it with a timestamp or deletes it, then starts the
 * session with a separator banner. The public writers resolve the message text through
 * ApplicationLoaderTextHandler, prefix a hex class id, a padded quality label and a timestamp, and
 * pass the finished line to the private WriteLogLine.
 */
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using System;
using System.Globalization;
using System.IO;

namespace Lanrovel.ApplicationLoader
{
    internal class OldStyleLogFile
    {
        private const string Osloaderlog = "ApplicationLoader.log";
        /// <summary>
        /// The quality codes are powers of two but are only compared for equality, so a combined
        /// value such as 6 matches none of them and is logged with the INFO label and its own
        /// message id.
        /// </summary>
        private const int QualityWarning = 2;
        private const int QualityError = 4;
        private const int QualityDebug = 8;
        private const int QualityInformation = 16;
        /// <summary>
        /// With overwrite true (the parameterless constructor), OpenLogFile empties an existing
        /// file instead of appending to it and never checks the size limit.
        /// </summary>
        private readonly bool overwrite;
        /// <summary>
        /// Size limit in kilobytes: OpenLogFile compares the file length against maxFileSize * 1024
        /// bytes, so 500 means 512000 bytes.
        /// </summary>
        private readonly int maxFileSize;
        private readonly bool keepLogs;
        private readonly Engineering.ITracing tracing;
        /// <summary>
        /// Empty until OpenLogFile succeeds and reset to empty when it fails; the private
        /// WriteLogLine writes nothing while it is empty.
        /// </summary>
        private string logFilePath = "";

        public bool DebugMessages { get; set; }

        /// <summary>
        /// Sets no path, so nothing is logged until OpenLogFile is called, and that call then
        /// empties any existing file because overwrite is true.
        /// </summary>
        public OldStyleLogFile()
        {
            this.tracing = Engineering.SystemManager.GetTracing(this);
            this.overwrite = true;
            this.maxFileSize = 500;
            this.keepLogs = false;
        }

        /// <summary>
        /// OldStyleLogFile
        /// </summary>
        /// <param name="logPath">Path to store log file</param>
        /// <param name="singleFileSize">Single file size of each file in KB</param>
        /// <param name="keepFullLogs">Logs(part files if there) will not be deleted, if the file system size is to be higher, if false deletes the log</param>
        public OldStyleLogFile(string logPath, int singleFileSize, bool keepFullLogs)
        {
            this.tracing = Engineering.SystemManager.GetTracing(this);
            String logFileWithPath = Path.Combine(logPath, Osloaderlog);
            // If the folder cannot be created, the constructor returns before the settings are
            // stored and before OpenLogFile runs, so the path stays empty and this instance logs
            // nothing.
            if (!Directory.Exists(logPath))
            {
                this.tracing.Info("Log folder needs to be created!");
                try
                {
                    Directory.CreateDirectory(logPath);
                }
                catch (Exception ex)
                {
                    this.tracing.Exception(ex);
                    return;
                }
            }

            this.overwrite = false;
            this.maxFileSize = singleFileSize;
            this.keepLogs = keepFullLogs;

            this.OpenLogFile(logFileWithPath);

        }

        /// <summary>
        /// Stores the path and prepares the file; returns false with the path cleared if any step
        /// throws, and true otherwise.
        /// </summary>
        public bool OpenLogFile(string logFileWithPath)
        {
            this.tracing.EnterMethod(logFileWithPath);
            this.logFilePath = logFileWithPath;
            try
            {
                if (File.Exists(logFileWithPath) && !this.overwrite)
                {
                    FileInfo fi = new FileInfo(logFileWithPath);
                    // Roll-over happens only when the file is strictly larger than the limit, e.g.
                    // 512001 bytes with the default 500 KB.
                    if (fi.Length > (this.maxFileSize * 1024))
                    {
                        // Keeping logs renames the current file in its folder, e.g.
                        // ApplicationLoader.log becomes ApplicationLoader_DD_MM_YYYY_hh_mm_ss.log;
                        // Replace changes every ".log" in the name.
                        if (this.keepLogs == true)
                        {
                            //change name and move to log directory
                            var oldLogFile = fi.Name.Replace(".log", string.Format(CultureInfo.InvariantCulture, "_{0}.log", GetTimeStringFormat()));
                            if (fi.DirectoryName != null)
                            {
                                File.Move(logFileWithPath, Path.Combine(fi.DirectoryName, oldLogFile));
                            }
                        }
                        else
                        {
                            //delete log files
                            File.Delete(logFileWithPath);
                        }
                    }

                    // Reached whether or not a roll-over happened; after a rename or delete, the
                    // separator write recreates the file through File.AppendText.
                    this.Separator(GetTimeString());
                }
                else
                {
                    // Also taken when overwrite is true and the file exists: CreateText truncates
                    // it to zero length, and the writer is closed at once so later appends can
                    // open the file.
                    File.CreateText(logFileWithPath).Close();
                }
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex);
                this.logFilePath = "";
                return false;
            }
            this.tracing.LeaveMethod();
            return true;
        }

        /// <summary>
        /// Writes a blank line, the banner and another blank line. The marker " time " is 21
        /// characters, so PadLeft(39) puts 18 '+' before it and PadRight(108) adds 69 after, giving
        /// a 108-character line.
        /// </summary>
        public void Separator(string time)
        {
            this.WriteLogLine("");
            var marker = string.Format(CultureInfo.InvariantCulture, " {0} ", time);
            this.WriteLogLine(marker.PadLeft(39, '+').PadRight(108, '+'));
            this.WriteLogLine("");
        }

        /// <summary>
        /// Writes the same 108-character banner with the current time but without the blank lines
        /// around it, and also returns the banner to the caller.
        /// </summary>
        public string InternalSeparator()
        {
            var marker = string.Format(CultureInfo.InvariantCulture, " {0} ", GetTimeString()).PadLeft(39, '+').PadRight(108, '+');
            this.WriteLogLine(marker);
            return marker;
        }

        /// <summary>
        /// Writes an ERROR line with the class id as four hex digits (e.g. 26 gives 001Ah) and
        /// returns only the resolved message text, not the whole line.
        /// </summary>
        public string WriteLogLineInternalError(int classId, string messageText, int messageId)
        {
            string time = GetTimeString();

            string text = GetMessageText(QualityError, messageText, messageId, "");
            string sret = string.Format(CultureInfo.InvariantCulture, "{0:X4}h| {1}| {2}| {3}| {4}", classId, "ERROR".PadRight(10, ' '), time, text, messageId);

            this.WriteLogLine(sret);
            return text;
        }

        /// <summary>
        /// Same layout as the error variant but with the WARNING label; the text is looked up the
        /// same way as for errors.
        /// </summary>
        public string WriteLogLineInternalWarning(int classId, string messageText, int messageId)
        {
            string time = GetTimeString();

            string text = GetMessageText(QualityWarning, messageText, messageId, "");
            string sret = string.Format(CultureInfo.InvariantCulture, "{0:X4}h| {1}| {2}| {3}| {4}", classId, "WARNING".PadRight(10, ' '), time, text, messageId);

            this.WriteLogLine(sret);
            return text;
        }

        /// <summary>
        /// Information lines always show 0 as the message id; messageId is used only to look up the
        /// text, together with data.
        /// </summary>
        public string WriteLogLineInternalInfo(int classId, string messageText, int messageId, string data)
        {
            string time = GetTimeString();

            string text = GetMessageText(QualityInformation, messageText, messageId, data);
            string sret = string.Format(CultureInfo.InvariantCulture, "{0:X4}h| {1}| {2}| {3}| {4}", classId, "INFO".PadRight(10, ' '), time, text, 0);

            this.WriteLogLine(sret);
            return text;
        }

        /// <summary>
        /// Formats a message with its own timestamp and returns the full line, or returns an empty
        /// string when a debug message is suppressed because DebugMessages is false.
        /// </summary>
        public string WriteLogLine(int classId, int messageQuality, DateTime timeStamp, string messageText, int messageId, string data)
        {
            string text = GetMessageText(messageQuality, messageText, messageId, data);
            string qualText = "INFO";

            switch (messageQuality)
            {
                case QualityInformation:
                    // Information lines print id 0, matching WriteLogLineInternalInfo.
                    messageId = 0;
                    break;
                case QualityWarning:
                    qualText = "WARNING";
                    break;
                case QualityError:
                    qualText = "ERROR";
                    break;
                case QualityDebug:
                    if (!this.DebugMessages)
                    {
                        return "";
                    }

                    qualText = "DEBUG";
                    break;
            }

            // Day comes first, then month and year, with a 24-hour clock; this is the same layout
            // GetTimeString uses for the current time.
            string timestr = string.Format(CultureInfo.InvariantCulture, "{0:D2}.{1:D2}.{2:D4} {3:D2}:{4:D2}:{5:D2}", timeStamp.Day, timeStamp.Month, timeStamp.Year, timeStamp.Hour, timeStamp.Minute, timeStamp.Second);
            string sret = string.Format(CultureInfo.InvariantCulture, "{0:X4}h| {1}| {2}| {3}| {4}", classId, qualText.PadRight(10, ' '), timestr, text, messageId);

            this.WriteLogLine(sret);
            return sret;
        }

        /// <summary>
        /// Follows the same rules as the overload above, with every value taken from the message
        /// object; a null message throws before anything is written.
        /// </summary>
        public string WriteLogLine(IMessageHandler message)
        {
            string text = GetMessageText(message.MessageQuality, message.Message, message.MessageId, message.Data);
            string qualText = "INFO";
            var messageId = message.MessageId;

            switch (message.MessageQuality)
            {
                case QualityWarning:
                    qualText = "WARNING";
                    break;
                case QualityError:
                    qualText = "ERROR";
                    break;
                case QualityDebug:
                    if (!this.DebugMessages)
                    {
                        return "";
                    }

                    qualText = "DEBUG";
                    break;
                case QualityInformation:
                    messageId = 0;
                    break;
            }

            string timestr = string.Format(CultureInfo.InvariantCulture, "{0:D2}.{1:D2}.{2:D4} {3:D2}:{4:D2}:{5:D2}", message.TimeStamp.Day, message.TimeStamp.Month, message.TimeStamp.Year, message.TimeStamp.Hour, message.TimeStamp.Minute, message.TimeStamp.Second);
            string sret = string.Format(CultureInfo.InvariantCulture, "{0:X4}h| {1}| {2}| {3}| {4}", message.MessageClassId, qualText.PadRight(10, ' '), timestr, text, messageId);

            this.WriteLogLine(sret);
            return sret;
        }

        /// <summary>
        /// Opens the file, appends one line and closes it on every call, so no handle is held
        /// between writes. I/O, access and argument exceptions are traced and swallowed; other
        /// exception types propagate to the caller.
        /// </summary>
        private void WriteLogLine(string text)
        {
            if (string.IsNullOrEmpty(this.logFilePath))
            {
                return;
            }

            try
            {
                StreamWriter sw = File.AppendText(this.logFilePath);

                lock (sw)
                {
                    sw.WriteLine(text);
                    sw.Close();
                }
            }
            catch (IOException ex)
            {
                this.tracing.Exception(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                this.tracing.Exception(ex);
            }
            catch (ArgumentException ex)
            {
                this.tracing.Exception(ex);
            }
        }

        /// <summary>
        /// Error and warning texts come from GetErrorText, and information texts from GetInfoText
        /// with data; a null or empty lookup result falls back to defaultMessageText. Debug and
        /// unknown qualities always use defaultMessageText and ignore data.
        /// </summary>
        private static string GetMessageText(int quality, string defaultMessageText, int resourceId, string data)
        {
            string ret = defaultMessageText;

            switch (quality)
            {
                case QualityError:
                case QualityWarning:
                    {
                        string messageText = ApplicationLoaderTextHandler.GetErrorText(resourceId);
                        if (!string.IsNullOrEmpty(messageText))
                        {
                            ret = messageText;
                        }

                        break;
                    }

                case QualityInformation:
                    {
                        string messageText = ApplicationLoaderTextHandler.GetInfoText(resourceId, data);
                        if (!string.IsNullOrEmpty(messageText))
                        {
                            ret = messageText;
                        }

                        break;
                    }
            }

            return ret;
        }

        private static string GetTimeString()
        {
            var t = DateTime.Now;
            string ret = string.Format(CultureInfo.InvariantCulture, "{0:D2}.{1:D2}.{2:D4} {3:D2}:{4:D2}:{5:D2}", t.Day, t.Month, t.Year, t.Hour, t.Minute, t.Second);
            return ret;
        }

        /// <summary>
        /// Underscore-separated variant used in rolled-over file names, because the colons produced
        /// by GetTimeString are not valid in Windows file names.
        /// </summary>
        private static string GetTimeStringFormat()
        {
            var t = DateTime.Now;
            var ret = string.Format(CultureInfo.InvariantCulture, "{0:D2}_{1:D2}_{2:D4}_{3:D2}_{4:D2}_{5:D2}", t.Day, t.Month, t.Year, t.Hour, t.Minute, t.Second);
            return ret;
        }
    }
}
