/*
 * Takes a snapshot of an AutoDeclare's comment, address, flags, name, init value, scope and type
 * at construction, and keeps a reference to that same object so the Has... properties can later
 * tell which of these differ from the snapshot.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare;

internal class OldDeclarationState
{
    private readonly AutoDeclare _newState;
    private readonly string _comment;
    private readonly string _address;
    private readonly string _type;
    private readonly string _initValue;
    
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal readonly string Name;

    private readonly VarDeclarationFlags _flags;

    /// <summary>
    /// Null strings are stored as empty. HasDifferentProperties applies the same null-to-empty step
    /// to the current values, so a null and an empty string count as equal there.
    /// </summary>
    public OldDeclarationState(AutoDeclare autoDeclare)
    {
        _newState           = autoDeclare;
        _comment            = autoDeclare.Comment ?? string.Empty;
        _address            = autoDeclare.Address ?? string.Empty;
        _flags              = autoDeclare.Flags;
        Name                = autoDeclare.Name ?? string.Empty;
        _initValue          = autoDeclare.InitValue ?? string.Empty;
        Scope2              = autoDeclare.Scope2;
        _type               = autoDeclare.Type ?? string.Empty;
    }

    internal bool HasDifferentScope => Scope2 != _newState.Scope2;

    /// <summary>
    /// Name and scope are left out here; HasDifferentName and HasDifferentScope check them
    /// separately.
    /// </summary>
    internal bool HasDifferentProperties => _comment != (_newState.Comment ?? string.Empty)
                                                 || _address != (_newState.Address ?? string.Empty)
                                                 || _flags != _newState.Flags
                                                 || _initValue != (_newState.InitValue ?? string.Empty)
                                                 || _type != (_newState.Type ?? string.Empty);

    internal bool HasDifferentName => Name != _newState.Name;

    internal VarDeclarationScope2 Scope2 { get; }
}
