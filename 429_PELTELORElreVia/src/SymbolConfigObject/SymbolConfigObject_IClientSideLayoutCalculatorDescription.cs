using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Representation of a client side layout calculator
    /// </summary>
    [ReleasedInterface]
    public interface IClientSideLayoutCalculatorDescription
    {
        /// <summary>
        /// Type GUID of the calculator
        /// </summary>
        Guid TypeGuid { get; }

        /// <summary>
        /// Name of the calculator
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Instructions ("how does it work") for the calculator
        /// </summary>
        string Description { get; }

        /// <summary>
        /// To check whether the component is available or throws exception otherwise
        /// </summary>
        Exception CheckAvailability(ISymbolConfigObject8 instance, IMetaObject metaObject);
    }

    /// <summary>
    /// The symbol name namespace derivation for libraries supporting no name space themselves (@v2).
    /// </summary>
    [ReleasedInterface]
    public interface INamespaceDerivation
    {
        /// <summary>
        /// Look up the signature with that ID and get its namespace
        /// </summary>
        /// <param name="stLibraryId">the signature's library ID</param>
        /// <returns>the destructed list of namespace</returns>
        string[] GetNamespace(string stLibraryId);
    }

    /// <summary>
    /// The symbol name namespace derivation interface null version-sensitive.
    /// </summary>
    [ReleasedInterface]
    public interface INamespaceDerivation2 : INamespaceDerivation
    {
        /// <summary>
        /// Look up the signature with that ID and get its namespace
        /// </summary>
        /// <param name="stLibraryId">the signature's library ID</param>
        /// <param name="bCheckVersion">true, if version expression should be part of the given library id</param>
        /// <returns>the destructed list of namespace</returns>
        string[] GetNamespace(string stLibraryId, bool bCheckVersion);
    }

    /// <summary>
    /// The symbol name namespace derivation implementing extra method access which calls back to
    /// symbol config for the full library id list.
    /// </summary>
    [ReleasedInterface]
    public interface INamespaceDerivation3 : INamespaceDerivation2
    {
        /// <summary>
        /// Get a list of namespaces matching this signature (only unique library IDs are considered as namespaces)
        /// </summary>
        /// <param name="stLibId">a signature's library ID</param>
        /// <returns>The any (1...n) matching namespaces</returns>
        IEnumerable<string[]> GetAllNameSpacesShortestFirst(string stLibId);
    }

    /// <summary>
    /// Links a symbol config signature to the compiler's own signature. This is the element type
    /// returned by the out-compile-context overloads in ISymbolConfigObject9. Its Variables
    /// property hides the inherited ISymbolConfigSignature.Variables instead of overriding it.
    /// IList&lt;T&gt; is invariant, so a list of compiler variables cannot stand in for a list of
    /// ISymbolConfigVariable. The two therefore stay separate members, and an implementer has to
    /// provide both, at least one of them explicitly. Which list a caller gets depends on the
    /// static type of the reference. Through ISymbolConfigSignature it is the base list, and
    /// through this interface it is the compiler variable list. Code that rewrites one list must
    /// keep the other in step, or the two views of the same signature disagree.
    /// </summary>
    [ReleasedInterface]
    public interface ISymbolConfigCompilerSignature : ISymbolConfigSignature
    {
        /// <summary>
        /// The corresponding compiler's signature
        /// </summary>
        PELTELOR.ElreVia.Core.LanguageModel.ISignature6 CompilerSignature { get; }

        /// <summary>
        /// The corresponding compiler's variables.
        /// </summary>
        System.Collections.Generic.IList<ISymbolConfigCompilerVariable> Variables { get; }
    }

    /// <summary>
    /// How each variable in a type was resolved or not.
    /// </summary>
    public enum VariableUsingOrMappingState : byte
    {
        /// <summary>
        /// The calculation failed with an exception, don't know
        /// </summary>
        [ReleasedEnumMember]
        Unknown = 0,

        /// <summary>
        /// It is read/written during execution and therefore considered used and mapped.
        /// </summary>
        [ReleasedEnumMember]
        Used,

        /// <summary>
        /// It is a shared variable which is always mapped even if never read or written to.
        /// </summary>
        [ReleasedEnumMember]
        AlwaysMapping,

        /// <summary>
        /// It is either an I/O variable but with localid NIL or not a simple I/O variable for C/C++ at all, therefore considered not mapped and unused.
        /// </summary>
        [ReleasedEnumMember]
        Skipped,

        /// <summary>
        /// It should be mapped but is not mapped because it is not read/written for C/C++ and seems to be unused (non-I/O variable).
        /// </summary>
        [ReleasedEnumMember]
        SeeminglyUnusedNormalVar,

        /// <summary>
        /// It should be mapped but is not mapped because it is not read/written for C/C++, and an I/O variable seems to be unused.
        /// </summary>
        [ReleasedEnumMember]
        SeeminglyUnusedIo,

        // The states the symbol configuration object (114) reports.
        GlobalOrInOut,
        Mapped,
        NotMapped,
        NotUsedOrMappedByUnknown,
    }

    /// <summary>
    /// Bit flags for possible obstacles in enabling or disabling direct IO access.
    /// </summary>
    [System.Flags]
    public enum DirectIoAccessObstacles
    {
        /// <summary>
        /// No obstacles, direct IO access may be enabled.
        /// </summary>
        [ReleasedEnumMember]
        None = 0x0,

        /// <summary>
        /// The specific compiler the application uses does not support direct IO access.
        /// </summary>
        [ReleasedEnumMember]
        OldCompilerVersion = 0x1,

        /// <summary>
        /// The target setting for the separate application prevents symbol config from being
        /// compiled below the device.
        /// </summary>
        [ReleasedEnumMember]
        TargetSettingSeparateApplication = 0x2,

        // The names the symbol configuration object (114) uses.
        CompilerVersion = OldCompilerVersion,
        ChildApplication = TargetSettingSeparateApplication,
    }
}
