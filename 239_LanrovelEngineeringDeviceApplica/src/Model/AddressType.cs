namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model
{
    /// <summary>
    /// Selects whether a parameter is addressed by code/subcode or by index/subindex.
    /// </summary>
    public enum AddressType
    {
        Code = 0,
        Index = 1,
        /// <summary>Symbolic code addressing is code addressing.</summary>
        SymCode = Code,
        /// <summary>Object addressing is index addressing.</summary>
        Object = Index,
        /// <summary>Extended addressing (617's LDA parameter sets).</summary>
        Extended = 2,
        // The i500 (307) and i400 (008) uploads: these drives address their parameters by index.
        Io = Index,
        Device = Index,
        // 005's 8400 upload: its values are code parameters, which this builder keeps only under Code.
        Invalid = Code,
        // The LES adapter's (623) name: the field bus (CANopen index) addressing.
        FieldBus = Index,
        // The i900 upload (013) addresses its parameters by index, the 9400 upload (006) by code (its node numbers).
        Numeric = Index,
        NodeNumber = Code
    }
}
