using System;
using PELTELOR.ElreVia.GVLObject;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  public interface ILanrovelUtilitiesGvl
  {
    /// <summary>
    /// check if a variable with specified type exists
    /// </summary>
    /// <param name="gvl">global variable list</param>
    /// <param name="typeName">type name of variable to find</param>
    bool ExistGvlVariable(
      IGVLObject gvl,
      string typeName);

    /// <summary>
    /// delete a variable from a global variable list by guid
    /// </summary>
    /// <param name="gvl">global variable list</param>
    /// <param name="objectGuid">guid of global variable to delete</param>
    bool DeleteGvlVariable(
      IGVLObject gvl,
      Guid objectGuid);
  }
}
