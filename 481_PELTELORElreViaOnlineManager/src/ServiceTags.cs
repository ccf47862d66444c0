/*
 * Numeric tag ids for application services, one enum each for breakpoints, creating, flow
 * definition, deleting, area offsets, login, logout, call stacks and application info. Ids are
 * only unique within one enum, and different enums reuse the same numbers.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Application shares its value with TAG_APPLICATION_SESSION, which AreaDataLoader sends as the
    /// session tag.
    /// </summary>
    internal enum AppBPTags : uint
    {
        BPInfo = 129u,
        Application = 17u,
        BPPosition = 18u,
        BPCondition = 19u,
        BPConditionEx = 21u,
        BPCodeToExecute = 22u,
        BPExecPoint = 23u,
        BPLeaveExecutionpointsActiveSetting = 24u,
        BPExecPointsCRC = 25u,
        FlowInfoExt = 20u,
        BPData = 26u,
    }

    internal enum AppCreateTags : uint
    {
        Description = 129u,
        AppName = 16u,
        AppAccess = 17u,
        ParentAppName = 18u,
        LicenseMetricsDescription = 162u,
        LicenseMetricProductCode = 32u,
        LicenseMetricValue = 33u,
        LicenseMetricConversionFactor = 34u,
        Result = 1u,
    }

    internal enum AppDefineFlowTags : uint
    {
        FlowList = 129u,
        Application = 17u,
        FlowInfo = 130u,
        FlowBPPosition = 18u,
        FlowValueInfo = 19u,
        MonVars = 21u,
        FlowPosition = 22u,
        FlowValue = 131u,
        ReadFlowReply = 23u,
        EmbeddedMonitoring2Expression = 24u,
    }

    internal enum AppDeleteTags : uint
    {
        Description = 129u,
        AppName = 16u,
        Result = 1u,
    }

    /// <summary>
    /// AreaOffset matches TAG_AREA_OFFSET, the reply tag AreaDataLoader reads as the area start
    /// address.
    /// </summary>
    internal enum AppGetAreaOffsetTags : uint
    {
        GetAreaOffsetApplication = 129u,
        AreaInfo = 17u,
        Reply = 130u,
        AreaOffset = 20u,
    }

    internal enum AppLoginTags : uint
    {
        ApplicationName = 1u,
        Reply = 129u,
        Result = 16u,
        ResAppInfo = 17u,
        PersistentInfo = 18u,
        ClientType = 21u,
        ClientUser = 22u,
        ClientName = 23u,
        ClientHost = 24u,
        ClientModes = 25u,
        LoginModeComplex = 130u,
        LoginModeApplicationName = 2u,
        LoginMode = 3u,
    }

    /// <summary>
    /// Both members have the value 0, so converting 0 back to this enum can't tell SessionId from
    /// Result.
    /// </summary>
    internal enum AppLogoutTags : uint
    {
        SessionId = 0u,
        Result = 0u,
    }

    internal enum AppReadCallStackTags : uint
    {
        ReadCallStackApplication = 129u,
        Application = 17u,
        Reply = 130u,
        CallStackPosition = 20u,
        InstancePosition = 22u,
        TaskIndex = 26u,
        StackPointer = 33u,
    }

    /// <summary>
    /// Error has the same value as TAG_ERROR, which AreaDataLoader treats as a failed service
    /// reply.
    /// </summary>
    internal enum AppReadInfoTags : uint
    {
        ApplicationDesc = 129u,
        ApplicationName = 16u,
        Info = 135u,
        Error = 65407u,
        ProjectName = 1u,
        Version = 2u,
        LastModification = 3u,
        Author = 4u,
        Description = 5u,
        Profile = 6u,
        CompilerVersion = 8u,
    }
}
