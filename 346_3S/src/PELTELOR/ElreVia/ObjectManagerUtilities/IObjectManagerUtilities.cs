/*
 * Declares the contracts for finding a project's objects and for storing named custom
 * informational profiles. IObjectManagerUtilities2 and IObjectManagerUtilities3 each extend the
 * interface before them, so a holder of IObjectManagerUtilities3 can call every lookup member.
 * Projects are passed as int handles and objects as Guids or as meta object stubs.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    /// <summary>
    /// Finds objects of a project by type, name and owner; served by ObjectManagerUtilities.
    /// </summary>
    [ReleasedInterface]
    public interface IObjectManagerUtilities
    {
        /// <summary>
        /// Returns one stub, while FindOwningObjects in IObjectManagerUtilities2 takes the same
        /// arguments and returns a list.
        /// </summary>
        IMetaObjectStub FindOwningObject(int nProjectHandle, Guid guidObjectChild, Type typeToFind);

        List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind);

        /// <summary>
        /// Same as the overload above, with a parent Guid added.
        /// </summary>
        List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind, Guid guidObjectParent);

        List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind);

        List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind, Guid guidObjectParent);

        int GetChildObjectCount(IObject parentObject, Type childType);

        /// <summary>
        /// Takes a plain name and returns a full IMetaObject; the overload in
        /// IObjectManagerUtilities3 takes a qualified path and its types and returns only a stub.
        /// </summary>
        IMetaObject FindObject(int nProjectHandle, Type typeToFind, string stObjectName);
    }

    [ReleasedInterface]
    public interface IObjectManagerUtilities2 : IObjectManagerUtilities
    {
        bool HasParent(IMetaObjectStub mosChild, IMetaObjectStub mosParent);

        /// <summary>
        /// Differs from the overload above only in taking the child as a full object; the parent is
        /// a stub in both.
        /// </summary>
        bool HasParent(IMetaObject moChild, IMetaObjectStub mosParent);

        List<IMetaObjectStub> FindOwningObjects(int nProjectHandle, Guid guidObjectChild, Type typeToFind);
    }

    [ReleasedInterface]
    public interface IObjectManagerUtilities3 : IObjectManagerUtilities2
    {
        IMetaObjectStub FindObject(int nProjectHandle, Type typeToFind, string stQualifiedPath, ICollection<Type> typesInPath);

        string GetFullApplicationName(IMetaObjectStub mosApp);

        bool HaveSameParent(IMetaObjectStub mos1, IMetaObjectStub mos2, Type parentType);

        bool HaveSameParent(IMetaObject mo1, IMetaObject mo2, Type parentType);

        /// <summary>
        /// The mixed overload takes the full object first and the stub second; no overload takes
        /// them in the other order.
        /// </summary>
        bool HaveSameParent(IMetaObject mo, IMetaObjectStub mos, Type parentType);
    }

    /// <summary>
    /// The custom informational profiles that a user stored, by name; served by
    /// CustomInformationalProfileService.
    /// </summary>
    [ReleasedInterface]
    public interface ICustomInformationalProfileService
    {
        IEnumerable<string> ProfileNames { get; }

        Profile GetProfile(string stProfileName);

        void SaveProfile(Profile profile, string stProfileName);
    }
}
