using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// Lookups return null instead of throwing when nothing matches.
  /// </summary>
  public interface ILanrovelUtilitiesObjects
  {
    /// <summary>
    /// read a object from application by complete (object access) name
    /// </summary>
    /// <param name="appObject">application</param>
    /// <param name="objectName">complete object (object access) name</param>
    /// <returns>object found or null</returns>
    IObject GetObjectOfApplicationByName(
      IApplicationObject appObject,
      string objectName);

    /// <summary>
    /// read a object from application by type (e.g. task)
    /// </summary>
    /// <param name="appObject">application</param>
    /// <param name="objectTypeName">object type name (!not system type name!)</param>
    /// <returns>object found or null</returns>
    IObject GetObjectOfApplicationByTypeName(
      IApplicationObject appObject,
      string objectTypeName);

    /// <summary>
    /// gather, if object is child of passed object stub
    /// </summary>
    /// <param name="guidObject">object guid to find</param>
    /// <param name="mos">meta object stub</param>
    /// <returns>true -> object is child of passed object stub else not</returns>
    bool IsChildOfObject(
      Guid guidObject,
      IMetaObjectStub mos);
  }
}
