using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// Single implementation for a <code>IObjectFactoryMethod</code>.
    /// This determines which original type is present, which may be
    /// important to handle a <code>BaseType</code>.
    /// </summary>
    [ReleasedInterface]
    public interface IObjectFactoryEntry
    {
        /// <summary>
        /// Short original type name.
        /// </summary>
        string OriginalTypeShort { get; }

        /// <summary>
        /// Qualified original type name.
        /// </summary>
        string OriginalTypeQualified { get; }
    }
}
