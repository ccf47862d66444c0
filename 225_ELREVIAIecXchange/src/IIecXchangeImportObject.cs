using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Node of an opened file offered for import. Only objects with MarkedForImport set are
    /// imported, and only under a parent that AcceptsParentObject allows. Import returns Guid.Empty
    /// on failure, so callers must test the result rather than expect an exception.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeImportObject
    {
        /// <summary>
        /// Gets the parent import object
        /// </summary>
        IIecXchangeImportObject Parent { get; }
        /// <summary>
        /// Gets the children export objects (converted)
        /// </summary>
        IIecXchangeImportObject[] Children { get; }
        /// <summary>
        /// Gets the object type which determines if it should be also exported or not
        /// </summary>
        IecXchangeObjectType Type { get; }
        /// <summary>
        /// Gets the name of the object
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Gets or Sets the "mark" of the object, if marked the object will be imported
        /// </summary>
        bool MarkedForImport { get; set; }
        /// <summary>
        /// Checks for the matching parent type to be able to import
        /// </summary>
        /// <param name="obj">parent object to check</param>
        /// <returns>true if we can import with the parent object</returns>
        bool AcceptsParentObject(IObject obj);
        /// <summary>
        /// Gets or sets the conflict resolution default for the user
        /// </summary>
        ConflictResolve ConflictResolution { get; set; }
        /// <summary>
        /// Imports the object
        /// </summary>
        /// <param name="nProjectHandle">the project handle</param>
        /// <param name="parentObjectGuid">the target object GUID</param>
        /// <param name="reporter">the report object</param>
        /// <returns>the imported object Guid or Guid.Emtpy if not successfull</returns>
        Guid Import(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter);
    }
}
