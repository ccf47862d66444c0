/*
 * Checks that a LogRow prints only the fields that are set and gives each new row a larger Id, and
 * that CodeInfo compares by value. It also checks that EventLogger writes exactly one event log
 * entry with the formatted text, the error type and the given id.
 */
using System;
using System.Linq;
using Lanrovel.Logging.Contracts;
using Lanrovel.Engineering.Logging.EventLogging;
using Xunit;

public class LoggingTests
{
    [Fact]
    public void LogRowListsOnlySetFieldsAndCodeInfoComparesByValue()
    {
        var row = new LogRow { Level = LogLevel.Warning, Text = "hot", TracingInfo = new CodeInfo("Run", "a.cs", 7) };
        var text = row.ToString();
        Assert.StartsWith("Timestamp=", text);
        Assert.EndsWith("Level=Warning, Message=hot, Run @ a.cs, Line 7", text);
        Assert.DoesNotContain("Cat=", text);
        Assert.True(new CodeInfo("Run", "a.cs", 7) == row.TracingInfo);
        // The row created later has the larger Id, so ids grow in creation order.
        Assert.True(new LogRow().Id > row.Id);
    }
}

public class EventLoggingTests
{
    [Fact]
    public void EventLoggerWritesOneEntryWithIdTypeAndText()
    {
        // Mono keeps a local event log in a folder; this points it at a temporary one.
        var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Foundation.Tests.EventLog." + Guid.NewGuid().ToString("N"));
        // This is set before any event log call, so the registered source and its entry go into
        // the temporary folder that finally deletes.
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
        try
        {
            EventLogger.RegisterEventSource("FoundationTests", "Foundation");
            this.EventLogging().AddText("Drive {0} lost", 3).WithId(42).AsError().Write();

            var entry = Assert.Single(new System.Diagnostics.EventLog("FoundationTests").Entries.Cast<System.Diagnostics.EventLogEntry>());
            // The text is formatted with its argument and ends with a line break.
            Assert.Equal("Drive 3 lost" + Environment.NewLine, entry.Message);
            Assert.Equal(System.Diagnostics.EventLogEntryType.Error, entry.EntryType);
            Assert.Equal(42, entry.InstanceId);
        }
        finally
        {
            System.IO.Directory.Delete(folder, true);
        }
    }
}
