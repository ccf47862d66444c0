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
  public interface ISafetyPOUObject : ISafetyCodeObject
  {
    // mandatory methods
    /// <summary>
    /// Access including declaration object
    /// </summary>
    [SuppressMessage("AP.Naming", "AvoidReservedWords")]
    ISafetyVarDeclObject Interface { get; }

    /// <summary>
    /// Access including implementation object
    /// </summary>
    /// <remarks>
    /// Changing the implementation of a POU Object does not generate events like the interface does.<br/>
    /// Trigger <see cref="ISafetyPOUObject.CommitObjectChange"/> explicitly to commit the object
    /// </remarks>
    ISafetyImplementationObject Implementation { get; set; }

    /// <summary>
    /// POU-Type
    /// </summary>
    string POUType { get; set; }

    /// <summary>
    /// POU-Level
    /// </summary>
    string POULevel { get; set; }

    /// <summary>
    /// Useage
    /// </summary>
    string Useage { get; set; }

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
    /// Publish the changes on an safety pou object instance and set changes dirty flag.
    /// </summary>
    /// <param name="callerType">The type of the object caller.</param>
    /// <remarks>Allow to publish modified safety POU Object and set changespublish the dirty flag.</remarks>
    void CommitObjectChange(Type callerType);

    /// <summary>
    /// Occurs when the 'Interface' changed.
    /// </summary>
    [SuppressMessage("AP.Patterns", "EventPattern")]
    event EmbeddedObjectChangedEventHandler IFChanged;

    /// <summary>
    /// Occurs when the 'Implementation' changed.
    /// </summary>
    [SuppressMessage("AP.Patterns", "EventPattern")]
    event EmbeddedObjectChangedEventHandler IMChanged;
  }
}
