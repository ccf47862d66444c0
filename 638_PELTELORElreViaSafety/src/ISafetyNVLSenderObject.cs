namespace PELTELOR.ElreVia.Safety
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;

  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.DeviceObject;

  /// <summary>
  /// POU Object interface
  /// </summary>
  [ReleasedInterface()]
  public interface ISafetyNVLSenderObject : ISafetyCodeObject
  {
    // mandatory methods
    /// <summary>
    /// Access including declaration object
    /// </summary>
    [SuppressMessage("AP.Naming", "AvoidReservedWords")]
    ISafetyVarDeclObject Interface { get; }

    /// <summary>
    /// A list of types that are allowed in declarations, the list should contain just the type name:<br/>
    /// string[] { "BOOL", "DWORD" }
    /// </summary>
    /// <remarks>May be <b>null</b> if no checking should be done.</remarks>
    List<string> AllowedTypes { get; }

    /// <summary>
    /// A list of scopes that are allowed in declarations, the list should contain just the scope name without the tailing ':':<br/>
    /// string[] { "Local", "Retain" }
    /// </summary>
    /// <remarks>May be <b>null</b> if no checking should be done.</remarks>
    List<string> AllowedScopes { get; }

    /// <summary>
    /// Subscribe to UpdateObjectChanged event to save old object state before it is going to be changed.<br/>
    /// </summary>
    /// <param name="senderOld">Sender object that holds old values.</param>
    void CommitObjectChange(ISafetyNVLSenderObject senderOld);

    /// <summary>
    /// Occurs when the safety NVL sender was changed.
    /// </summary>
    event EventHandler<SafetyNVLSenderChangedEventArgs> SafetyNVLSenderChanged;

    // custom methods
    /// <summary>
    /// Gets or sets the FSoE address.
    /// </summary>
    /// <value>The FSoE address.</value>
    ushort FSoEAddress { get; set; }

    /// <summary>
    /// Gets or sets the maximum number of receivers.
    /// </summary>
    /// <value>The maximum number of receivers.</value>
    uint MaxNumberOfReceivers { get; set; }

    /// <summary>
    /// Gets the MD5 hash value.
    /// </summary>
    /// <value>The MD5 hash value.</value>
    List<byte> MD5Hash { get; }
  }
}
