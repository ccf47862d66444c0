namespace PELTELOR.ElreVia.Safety
{
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;

  /// <summary>
  /// Interface for safety POU editor extensions.
  /// </summary>
  [ReleasedInterface()]
  public interface ISafetyPOUEditorExtension
  {
    /// <summary>
    /// Gets the project handle.
    /// </summary>
    /// <value>The project handle.</value>
    int ProjectHandle { get; }

    /// <summary>
    /// Gets the GUID of pou object.
    /// </summary>
    /// <value>The object GUID.</value>
    System.Guid ObjectGuid { get; }

    /// <summary>
    /// Returns the object with which we should read.
    /// </summary>
    /// <returns>The object with which the editor can access the safety object</returns>
    /// <remarks>Retrieves the object within a write-lock - refreshes all (CAUTION!) other objects and references.<br/>
    /// Use this method when reading the state of the editor.</remarks>
    IMetaObject GetObjectToRead();

    /// <summary>
    /// Returns the object with which we can modify.
    /// </summary>
    /// <returns>The object with which the editor can access the safety object</returns>
    /// <remarks>Retrieves the object within a write-lock - refreshes all (CAUTION!) other objects and references.<br/>
    /// Use this method to change the state of the editor.
    /// <b>Call CommitObject(IObject obj) after you finished changing</b><br/>
    /// (you may as well call CommitObject(null)).</remarks>
    IMetaObject GetObjectToModify();
  }
}
