/*
 * Application lookups reached through ILanrovelUtilities.Application: the applications under a PLC
 * device guid, and parent checks for a meta object or its stub.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  public interface ILanrovelUtilitiesApplication
  {
    List<PELTELOR.ElreVia.ApplicationObject.IApplicationObject> GetApplications(Guid guidPlcDevice);

    bool IsApplicationParent(Guid guidApplication, PELTELOR.ElreVia.Core.Objects.IMetaObject mo);

    bool IsApplicationParent(Guid guidApplication, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos);
  }
}
