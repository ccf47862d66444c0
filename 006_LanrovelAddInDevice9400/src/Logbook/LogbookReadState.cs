// Written for the build: the states and events of the 9400 logbook page's reader (LogReader), declared by no part;
// the names are those the reader and the page use.
namespace Lanrovel.AddIn.Device9400.Logbook
{
    /// <summary>The state of a logbook read.</summary>
    enum LogbookReadState
    {
        Idle,
        Reading,
        Done,
        Canceled,
        Error
    }

    /// <summary>Whether the device's logbook entries carry an event type counter; not yet known before the first read.</summary>
    enum DeviceType
    {
        UnInitialized,
        WithEventTypeCounter,
        WithoutEventTypeCounter
    }

    delegate void LogbookEventHandler(object sender, LogbookEventArgs args);
}
