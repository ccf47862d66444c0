namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    /// <summary>
    /// The ids of the rules this part brings (declared by no part; written from SAP's rule table). UnusedObjects
    /// is the parent group of the unused-variables rule; Root is the top of the rule tree.
    /// </summary>
    public enum RuleId : uint
    {
        Invalid = 0,
        Root = 1,
        UnusedObjects = 2,
        UnusedVariables = 3,
        OverlappingMemoryAreas = 4,
        ConcurrentAccess = 5,
        MultipleWriteAccessOnOutput = 6,
        MultipleUsageOfName = 7,
        TemporaryFBInstances = 8,
        SuspiciousOperationOnString = 9
    }
}
