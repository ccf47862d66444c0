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
  public interface ISafetyNVLReceiverObject : ISafetyCodeObject
  {
    // mandatory methods
    /// <summary>
    /// Access including declaration object
    /// </summary>
    [SuppressMessage("AP.Naming", "AvoidReservedWords")]
    ISafetyNVLReceiverDeclObject Interface { get; }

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
    /// <param name="recOld">Receiver object that holds old values.</param>
    void CommitObjectChange(ISafetyNVLReceiverObject recOld);

    /// <summary>
    /// Occurs when the safety NVL receiver was changed.
    /// </summary>
    event EventHandler<SafetyNVLReceiverChangedEventArgs> SafetyNVLReceiverChanged;

    // custom methods
    /// <summary>
    /// Gets or sets the FSoE address.
    /// </summary>
    /// <value>The FSoE address.</value>
    ushort FSoEAddress { get; set; }

    /// <summary>
    /// Gets or sets the sender object version.
    /// </summary>
    /// <value>The sender object version.</value>
    string SenderObjectVersion { get; set; }

    /// <summary>
    /// Gets or sets the connection ID.
    /// </summary>
    /// <value>The connection ID.</value>
    ushort ConnectionID { get; set; }

    /// <summary>
    /// Gets or sets the watchdog time.
    /// </summary>
    /// <value>The watchdog time.</value>
    ushort WatchdogTime { get; set; }

    /// <summary>
    /// Gets or sets the associated sender.
    /// </summary>
    /// <value>The associated sender.</value>
    Guid AssociatedSender { get; set; }
  }
}
