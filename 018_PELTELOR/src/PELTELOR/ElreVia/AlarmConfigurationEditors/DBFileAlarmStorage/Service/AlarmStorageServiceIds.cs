using PELTELOR.ElreVia.Core.LanguageModel;

// The command and tag ids of the runtime's alarm storage service (command group 24) and the latch variable types it
// sends, which no part declares: written from the service client's calls (one id per name it uses). The storage
// service runs in the controller's runtime, a device that is not rebuilt here.
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Service
{
    /// <summary>The alarm storage service's commands.</summary>
    enum CommandIDs
    {
        GetMinMaxTimestamps = 1,
        Read = 2,
    }

    /// <summary>The tags of the alarm storage service's requests and replies.</summary>
    enum TagIDs
    {
        AppName = 1,
        ReturnCode = 2,
        MinMaxTimestampsAndNumAlarms = 3,
        MaxRowsToRead = 4,
        TimestampsAndDirection = 5,
        FactState = 6,
        AlarmData = 7,
        Timestamps = 8,
        LatchVar = 9,
        LatchVarStr = 10,
        VisuSelectors = 11,
    }

    /// <summary>The type of a latch variable's value as the service sends it: the type class the CSV writers read
    /// the same byte as (a string of one byte per character, or of two).</summary>
    enum EVariableType : byte
    {
        ANSI = (byte)TypeClass.T_STRING,
        UNICODE = (byte)TypeClass.T_WSTRING,
    }
}
