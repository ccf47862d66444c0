using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

// The device object's factory of function block instances for its IO providers (the diagnosis FB instance of a
// device), which DiagFBInstanceFactory implements. Declared here, by its callers' namespace: its library item is
// 090's, and 090 uses 272, so it cannot stand with the other device object contracts in 272.
namespace PELTELOR.ElreVia.DeviceObject
{
    [ReleasedInterface]
    public interface IFbInstanceFactory
    {
        /// <summary>Binds the factory to the application whose devices it serves; called before FBInstanceDiagnosis.</summary>
        void ReInit(int nProjectHandle, Guid appGuid);

        /// <summary>Releases the application bound by ReInit.</summary>
        void CleanUp();

        /// <summary>The instance name of the diagnosis function block of that IO provider and its library item; empty and null where it has none.</summary>
        string FBInstanceDiagnosis(IMetaObject mo, IIoProvider ioProvider, out ILibManItem outlibItem);
    }
}
