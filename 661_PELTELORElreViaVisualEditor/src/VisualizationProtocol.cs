/*
 * Lists the numeric identifiers of the visualization protocol. These are service groups, commands,
 * tags in requests and answers, error and result codes, client id sentinels, event kinds and the
 * editor's connection states. The ushort or uint base type fixes the range each value can take.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>Service groups of the visualization protocol.</summary>
    internal enum CommandGroup : ushort
    {
        Visualization = 0x04,
        /// <summary>
        /// The response group is the request group with the high bit set: 0x04 | 0x80 = 0x84.
        /// </summary>
        VisualizationResp = 0x84
    }

    /// <summary>Commands of the visualization service group.</summary>
    internal enum VisualizationCommands : ushort
    {
        RegisterVisuClient = 1,
        RemoveVisuClient = 2,
        GetClientId = 3,
        GetPaintData = 4,
        IsValidClientID = 5
    }

    internal enum Error
    {
        Ok = 0,
        Failed = 1,
        Parameter = 2,
        NotInitialized = 3,
        Pending = 10,
        InvalidId = 13
    }

    /// <summary>
    /// Values up to 0x100, and Invalidate, are single bits, but Char and the members after it are
    /// not. For example, 0x101 = KeyUp 0x100 | Monitoring 0x1, so test these by equality rather
    /// than with a bit mask.
    /// </summary>
    public enum EventTags : uint
    {
        Nothing = 0x0,
        Monitoring = 0x1,
        MouseDown = 0x2,
        MouseUp = 0x4,
        MouseDblClk = 0x8,
        MouseMove = 0x10,
        KeyDown = 0x80,
        KeyUp = 0x100,
        Char = 0x101,
        EditboxReturn = 0x200,
        InvalidateTooltip = 0x201,
        Invalidate = 0x100000,
        CallNativeContolMethodResult = 0x203,
        SetClientSize = 0x204
    }

    internal enum ExternalClientIds : uint
    {
        /// <summary>
        /// Read as int, 0xFFFFFFFF is -1 and 0xFFFFFFFD is -3, so these sentinels sit at the top of
        /// the uint range, above ErrorRangeStart 0xB0000000.
        /// </summary>
        InvalidId = 0xFFFFFFFF,
        InvalidApplication = 0xFFFFFFFD,
        NoMoreMemory = 0xFFFFFFFC,
        TooManyClientRequests = 0xFFFFFFF9,
        MaxNumOfClients = 0xFFFFFFF8,
        NoMemory = 0xFFFFFFF7,
        ErrorRangeStart = 0xB0000000
    }

    internal enum IecClientIds : ushort
    {
        /// <summary>
        /// 0xFFFF is ushort.MaxValue, and UnsetId is one below it.
        /// </summary>
        UnsetId = 0xFFFE,
        InvalidId = 0xFFFF
    }

    internal enum GetClientIdResults : ushort
    {
        Succeeded = 0,
        NotYetSet = 1,
        Failed = 2,
        InvalidExternId = 3,
        MaxNumOfClients = 4,
        NoMemory = 5
    }

    internal enum GetClientIdTags : uint
    {
        ExternalId = 3
    }

    /// <summary>
    /// Several members share a value: EventDescription and ErrorReturn are 1, AdditionalEventData
    /// and StartAnswer are 2, OptionalInvalidRect and DataAnswer are 3, and Continuation and
    /// EndAnswer are 4. ToString and a switch cannot tell these pairs apart, and GetPaintData 0x84
    /// equals CommandGroup.VisualizationResp numerically.
    /// </summary>
    internal enum GetPaintDataTags : uint
    {
        GetPaintData = 0x84,
        EventDescription = 1,
        AdditionalEventData = 2,
        OptionalInvalidRect = 3,
        Continuation = 4,
        StartAnswer = 2,
        DataAnswer = 3,
        EndAnswer = 4,
        ErrorReturn = 1
    }

    internal enum IsValidClientIDTags : uint
    {
        Tag = 5
    }

    internal enum RegisterVisuClientTags : uint
    {
        ApplName = 1
    }

    internal enum RemoveClientTags : uint
    {
        ExternId = 2
    }

    public enum ResultFlags : uint
    {
        /// <summary>
        /// CommitW (3) equals Commit | Escape numerically.
        /// </summary>
        Commit = 1,
        Escape = 2,
        CommitW = 3
    }

    public enum SetClientSizeFlags : uint
    {
        Nothing = 0,
        SET_CLIENT_DISPLAY_SIZE = 1
    }

    /// <summary>The state of the connection to the visualization in the runtime.</summary>
    public enum RuntimeConnectionState
    {
        Offline,
        RegisteringInVisualization,
        RegisteredInVisualization,
        Error
    }

    public enum RuntimeConnnectionErrorStates
    {
        None,
        UnknownError,
        RegistrationFailed,
        OnlineError,
        MissingVisualizationManager
    }

    public enum VisualizationGeneratedUsageType
    {
        IntegratedVisualization,
        OfflinePainting
    }
}
