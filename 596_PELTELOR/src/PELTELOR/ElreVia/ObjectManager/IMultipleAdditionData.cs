using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
    /// <summary>
    /// An object implementing IMultipleAdditionData holds all the data needed to perform
    /// a multiple addition operation; it maintains all retry-able objects and their
    /// children still to be added and returns a new individual AdditionData object
    /// for every retry-able object
    /// </summary>
    internal interface IMultipleAdditionData
    {
        /// <summary>
        /// Parent, expected GUID, name, type, object, properties and index describe the next object
        /// to add.
        /// </summary>
        ParentInfo GetParentInfo();
        Guid ExpectedGuid { get; }
        string Name { get; }
        Type ObjectType { get; }
        IObject GetObject();
        IObjectProperty[] GetProperties();
        IPastedObject PastedObject { get; }
        int Index { get; }
        /// <summary>
        /// The actual GUID can differ from ExpectedGuid.
        /// </summary>
        void WasAdded(Guid actualGuid);
        /// <summary>
        /// Called instead of WasAdded when the object was merged into an existing target.
        /// </summary>
        void WasMerged(Guid mergeTarget);
        void ChildrenAdded();
        void Loaded();
        void EventsCalled();
        /// <summary>
        /// Errors from the addition and from the events raised afterwards are reported separately.
        /// </summary>
        void ExceptionDuringAddition(Exception ex);
        void ExceptionDuringEvent(Exception ex);
    }
}
