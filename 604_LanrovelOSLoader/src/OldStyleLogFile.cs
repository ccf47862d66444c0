/*
 * Writes plain-text log lines to one file. Each line holds four hex digits of class id plus "h", a
 * type padded to 10 characters, a day-first timestamp, the message text and a message id,
 * separated by "| ". The path constructor makes the folder and opens the file in keep mode, where
 * OpenLogFile rotates or deletes an oversized log and appends a time separator. The default
 * constructor sets overwrite mode, where opening truncates the file, and nothing is written until
 * OpenLogFile is called. Info, warning and error text is looked up by message id, falling back to
 * the supplied text, and each line opens, appends and closes the file.
 */
using System;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Firmware.Contracts.Model;

namespace Lanrovel.OSLoader
{
  using Lanrovel.Gui.Wizard;

  public class OldStyleLogFile
  {
    private const string Osloaderlog = "FirmwareLoader.log";
    /// <summary>
    /// Quality codes compared against messageQuality in the switches below and in GetMessageText.
    /// </summary>
    private const int QualityWarning = 2;
    private const int QualityError = 4;
    private const int QualityDebug = 8;
    private const int QualityInfo = 16;
    private const int QualitySuccess = 32784;
    private readonly bool overwrite;
    /// <summary>
    /// overwrite, maxFileSize and keepLogs are set only by the constructors and steer how
    /// OpenLogFile treats an existing file.
    /// </summary>
    private readonly int maxFileSize;           // in kB
    private readonly bool keepLogs;
    private readonly ITracing tracing;

    public string LogFilePath { get; internal set; }
    public bool DebugMessages { get; set; }

    /// <summary>
    /// Default constructor.
    /// </summary>
    public OldStyleLogFile()
    {
      // With an empty path every write is dropped until OpenLogFile succeeds.
      this.LogFilePath = string.Empty;
      this.tracing = SystemManager.GetTracing(this);
      this.overwrite = true;      // If constructed by default, overwrite the logfiles 
      this.maxFileSize = 500;
      this.keepLogs = false;
    }

    public OldStyleLogFile(string logPath, int singleFileSize, bool keepFullLogs)
    {
      this.LogFilePath = string.Empty;
      this.tracing = SystemManager.GetTracing(this);
      string file = Path.Combine(logPath, Osloaderlog);
      if (!Directory.Exists(logPath))
      {
        this.tracing.Info("Log folder needs to be created!");
        try
        {
          Directory.CreateDirectory(logPath);
        }
        catch (Exception exception)
        {
          this.tracing.Exception(exception);
          // Returning here leaves the path empty, so this instance silently drops all lines.
          return;
        }
      }
      // Keep existing log else create one.
      this.overwrite = false;
      this.maxFileSize = singleFileSize;
      this.keepLogs = keepFullLogs;
      OpenLogFile(file);
    }

    public bool OpenLogFile(string logFileWithPath)
    {
      this.tracing.EnterMethod(logFileWithPath);
      this.LogFilePath = logFileWithPath;
      try
      {
        // Keep mode with an existing file. A file over the limit is renamed with a time suffix
        // when keepLogs is set, or deleted otherwise, and the next write recreates it. For
        // example, a limit of 500 kB means more than 512000 bytes.
        if (File.Exists(logFileWithPath) && !this.overwrite)
        {
          FileInfo fi = new FileInfo(logFileWithPath);
          if (fi.Length > this.maxFileSize * 1024)
          {
            if (this.keepLogs)
            {
              // Turns FirmwareLoader.log into FirmwareLoader_dd_MM_yyyy_HH_mm_ss.log; every ".log"
              // in the name is replaced.
              string targetfile = fi.Name.Replace(".log", string.Format(CultureInfo.InvariantCulture, "_{0}.log", GetTimeStringFormat()));
              if (null != fi.DirectoryName)
                File.Move(logFileWithPath, Path.Combine(fi.DirectoryName, targetfile));
            }
            else
            {
              File.Delete(logFileWithPath);
            }
          }
          Separator(GetTimeString());
        }
        else
        {
          // In overwrite mode, or when no file exists, an empty file is created, truncating any
          // old one.
          File.CreateText(logFileWithPath).Close();
        }
      }
      catch (Exception exception)
      {
        this.tracing.Exception(exception);
        // A failed open clears the path, so later writes are skipped rather than failing again.
        this.LogFilePath = string.Empty;
        return false;
      }

      this.tracing.LeaveMethod();
      return true;
    }

    public void Separator(string time)
    {
      WriteLogLine("");
      string sep = string.Format(CultureInfo.InvariantCulture, " {0} ", time);
      // The timestamp with its two spaces is 21 characters, so the line has 18 plus signs, the
      // time, then 69 plus signs: 108 characters in all.
      WriteLogLine(sep.PadLeft(39, '+').PadRight(108, '+'));
      WriteLogLine("");
    }

    /// <summary>
    /// With ignoreTextBase true, the given text is written as is, without the resource lookup by
    /// message id.
    /// </summary>
    public void WriteLogLineInternalError(int classId, string messageText, int messageId, bool ignoreTextBase)
    {
      string timeStr = GetTimeString();
      string text = messageText;
      if (!ignoreTextBase)
        text = GetMessageText(QualityError, messageText, messageId, string.Empty);
      string line = string.Format(CultureInfo.InvariantCulture, "{0:X4}h| {1}| {2}| {3}| {4}", classId,
        "ERROR".PadRight(10, ' '), timeStr, text, messageId);
      WriteLogLine(line);
    }

    public void WriteLogLineInternalError(int classId, string messageText, int messageId)
    {
      string timeStr = GetTimeString();
      string text = GetMessageText(QualityError, messageText, messageId, "");
      string line = string.Format(CultureInfo.InvariantCulture, "{0:X4}h| {1}| {2}| {3}| {4}", classId,
        "ERROR".PadRight(10, ' '), timeStr, text, messageId);
      WriteLogLine(line);
    }

    public void WriteLogLineInternalWarning(int classId, string messageText, int messageId)
    {
      string timeStr = GetTimeString();
      string text = GetMessageText(QualityWarning, messageText, messageId, "");
      string line = string.Format(CultureInfo.InvariantCulture, "{0:X4}h| {1}| {2}| {3}| {4}", classId,
        "WARNING".PadRight(10, ' '), timeStr, text, messageId);
      WriteLogLine(line);
    }

    public void WriteLogLineInternalInfo(int classId, string messageText, int messageId, string data)
    {
      string timeStr = GetTimeString();
      // The message id selects the resource text, but the id column is always written as 0.
      string text = GetMessageText(QualityInfo, messageText, messageId, data);
      string line = string.Format(CultureInfo.InvariantCulture, "{0:X4}h| {1}| {2}| {3}| {4}", classId,
        "INFO".PadRight(10, ' '), timeStr, text, 0);
      WriteLogLine(line);
    }

    /// <summary>
    /// The shorter forms the download strategies and the communication helper call: no message id
    /// and no data.
    /// </summary>
    public void WriteLogLineInternalError(int classId, string messageText)
    {
      WriteLogLineInternalError(classId, messageText, 0);
    }

    public void WriteLogLineInternalInfo(int classId, string messageText)
    {
      WriteLogLineInternalInfo(classId, messageText, 0, string.Empty);
    }

    public void WriteLogLine(int classId, int messageQuality, DateTime timeStamp, string messageText)
    {
      WriteLogLine(classId, messageQuality, timeStamp, messageText, 0, string.Empty);
    }

    public void WriteLogLine(int classId, int messageQuality, DateTime timeStamp, string messageText, int messageId, string data)
    {
      // Text is looked up before the switch, so info and success lines still use the original id
      // for it, even though the written id becomes 0.
      string text = GetMessageText(messageQuality, messageText, messageId, data);

      string type = "INFO";
      // Unknown quality values are written as INFO with their id kept; debug lines are dropped
      // unless DebugMessages is set.
      switch (messageQuality)
      {
        case QualityInfo:
        case QualitySuccess:
          messageId = 0;
          break;
        case QualityWarning:
          type = "WARNING";
          break;
        case QualityError:
          type = "ERROR";
          break;
        case QualityDebug:
          if (!this.DebugMessages)
          {
            return;
          }

          type = "DEBUG";
          break;
      }
      // Uses the caller's timestamp, not the current time, in the same day-first format as
      // GetTimeString.
      string timeStr = string.Format(CultureInfo.InvariantCulture, "{0:D2}.{1:D2}.{2:D4} {3:D2}:{4:D2}:{5:D2}", timeStamp.Day, timeStamp.Month, timeStamp.Year, timeStamp.Hour, timeStamp.Minute, timeStamp.Second);
      string line = string.Format(CultureInfo.InvariantCulture, "{0:X4}h| {1}| {2}| {3}| {4}", classId, type.PadRight(10, ' '), timeStr, text, messageId);
      WriteLogLine(line);
    }

    public void WriteLogLine(IMessageHandler message)
    {
      // Same layout and rules as the overload taking separate values, read from the message
      // object.
      string text = GetMessageText(message.MessageQuality, message.Message, message.MessageId, message.Data);

      string type = "INFO";
      int messageId = message.MessageId;
      switch (message.MessageQuality)
      {
        case QualityWarning:
          type = "WARNING";
          break;
        case QualityError:
          type = "ERROR";
          break;
        case QualityDebug:
          if (!this.DebugMessages)
          {
            return;
          }

          type = "DEBUG";
          break;
        case QualityInfo:
        case QualitySuccess:
          messageId = 0;
          break;
      }

      string timeStr = string.Format(CultureInfo.InvariantCulture, "{0:D2}.{1:D2}.{2:D4} {3:D2}:{4:D2}:{5:D2}", message.TimeStamp.Day, message.TimeStamp.Month, message.TimeStamp.Year, message.TimeStamp.Hour, message.TimeStamp.Minute, message.TimeStamp.Second);
      string line = string.Format(CultureInfo.InvariantCulture, "{0:X4}h| {1}| {2}| {3}| {4}", message.MessageClassId, type.PadRight(10, ' '), timeStr, text, messageId);
      WriteLogLine(line);
    }

    private void WriteLogLine(string text)
    {
      if (string.IsNullOrEmpty(this.LogFilePath))
      {
        return;
      }

      try
      {
        // Serializes writes on the string object currently held in LogFilePath.
        lock (this.LogFilePath)
        {
          StreamWriter sw = File.AppendText(this.LogFilePath);
          sw.WriteLine(text);
          sw.Close();
        }
      }
      catch (IOException e)
      {
        // Only IO, access and argument errors are caught and traced; the line is lost and the
        // caller continues.
        this.tracing.Exception(e);
      }
      catch (UnauthorizedAccessException e)
      {
        this.tracing.Exception(e);
      }
      catch (ArgumentException e)
      {
        this.tracing.Exception(e);
      }
    }

    /// <summary>
    /// Info and success ids go to GetInfoText together with data, and warning and error ids go to
    /// GetErrorText. A null or empty result, or any other quality such as debug, keeps the default
    /// text.
    /// </summary>
    private static string GetMessageText(int quality, string defaultMessageText, int resourceId, string data)
    {
      string retVal = defaultMessageText;
      switch (quality)
      {
        case QualityInfo:
        case QualitySuccess:
          {
            string text = FirmwareLoaderTextHandler.GetInfoText(resourceId, data);
            if (!string.IsNullOrEmpty(text))
            {
              retVal = text;
            }
            break;
          }

        case QualityWarning:
        case QualityError:
          {
            string text = FirmwareLoaderTextHandler.GetErrorText(resourceId);
            if (!string.IsNullOrEmpty(text))
            {
              retVal = text;
            }

            break;
          }
      }
      return retVal;
    }

    private static string GetTimeString()
    {
      DateTime dt = DateTime.Now;
      // Local time, zero-padded as day.month.year hour:minute:second, 19 characters long.
      return string.Format(CultureInfo.InvariantCulture, "{0:D2}.{1:D2}.{2:D4} {3:D2}:{4:D2}:{5:D2}", dt.Day, dt.Month, dt.Year, dt.Hour, dt.Minute, dt.Second);
    }

    public static string GetTimeStringFormat()
    {
      DateTime dt = DateTime.Now;
      // Same fields joined by underscores, usable in a file name for rotated logs.
      return string.Format(CultureInfo.InvariantCulture, "{0:D2}_{1:D2}_{2:D4}_{3:D2}_{4:D2}_{5:D2}", dt.Day, dt.Month, dt.Year, dt.Hour, dt.Minute, dt.Second);
    }
  }
}
