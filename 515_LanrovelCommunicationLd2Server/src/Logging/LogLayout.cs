/*
 * A log4net layout that renders an event only when its message object is a LogRow. It writes one
 * header line with id, timestamp, code id, level and thread, plus optional duration, key and text.
 * Then it adds one line per property, sorted by key. Detail rows get a ">>>" prefix on the header
 * and on every property line. The constructor publishes the assembly version as a log4net global
 * property.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using log4net;
using log4net.Core;
using log4net.Layout;
using log4net.Util;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Server.Logging
{
  public class LogLayout : LayoutSkeleton
  {
    private const string DetailsPrefix = ">>>\t";

    public LogLayout()
    {
      // Falls back to "-undef-" when the assembly carries no version.
      var ver = GetType().Assembly.GetName().Version?.ToString() ?? "-undef-";
      GlobalContext.Properties["Ld2Version"] = ver;
    }

    public static void InjectOutputFilePath(string filePath)
    {
      GlobalContext.Properties["FullPath"] = filePath;
    }

    public override void ActivateOptions()
    {
    }

    public override void Format(TextWriter writer, LoggingEvent loggingEvent)
    {
      // Any other message type writes nothing at all, not even an empty line.
      if (!(loggingEvent.MessageObject is LogRow row))
        return;

      var sb = new StringBuilder();

      if (row.IsDetail)
      {
        sb.Append(DetailsPrefix);
      }

      sb.Append($"### {row.Id}: {row.Timestamp:o}:" +
                $"\tCodeId={row.TracingId},\tLevel={row.Level},\t#T={row.Thread}");
      // A zero or negative duration is left out of the line.
      if (row.Duration > TimeSpan.Zero)
      {
        sb.Append($",\tDuration={row.Duration.TotalMilliseconds}ms");
      }

      if (!string.IsNullOrWhiteSpace(row.Key))
        sb.Append($",\tKey='{row.Key}'");

      if (!string.IsNullOrWhiteSpace(row.Text))
        sb.Append($",\tText='{row.Text}'");

      if (row.Properties.Any())
      {
        sb.AppendLine();
        var prefix = row.IsDetail ? DetailsPrefix : "";

        // Sorting by key keeps the property order the same from row to row.
        foreach (var p in row.Properties.OrderBy(p => p.Key).ToArray())
        {
          sb.AppendLine($"{prefix}\t{p.Key}='{p.Value}'");
        }
      }

      // Trim removes the trailing newline of the last property line, because WriteLine adds its
      // own.
      writer.WriteLine(sb.ToString().Trim());
    }
  }
}
