/*
 * Merges method objects three ways by handing all work to the environment's generic
 * embedded-object merger; this class adds only the requirement that the object type derive from
 * AbstractMethodObject.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.MethodObject
{
    [TypeGuid("{72be1a00-f95a-44d0-a24e-9b5c1ef8e963}")]
    public class MethodObject3WayMerger : IObject3WayMerger
    {
        #region IObject3WayMerger members

        /// <summary>
        /// A null object type is rejected before IsAssignableFrom is called, and the embedded types
        /// are judged by the generic merger alone.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return (objectType != null)
                    && typeof(AbstractMethodObject).IsAssignableFrom(objectType)
                    && APEnvironment.GenericEmbeddedObject3WayMerger.AcceptsObjectType(embeddedObjectTypes);
        }

        public MergeFlags GetSupportedMergeFlags(Type objectType, Type[] embeddedObjectTypes)
        {
            return APEnvironment.GenericEmbeddedObject3WayMerger.GetSupportedMergeFlags(embeddedObjectTypes);
        }

        public MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject)
        {
            return APEnvironment.GenericEmbeddedObject3WayMerger.Merge(flags, destinationObject, baseObject, incomingObject);
        }

        /// <summary>
        /// The overload with olderObject passes it through unchanged together with the other
        /// arguments.
        /// </summary>
        public MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject, IObject olderObject)
        {
            return APEnvironment.GenericEmbeddedObject3WayMerger.Merge(flags, destinationObject, baseObject, incomingObject, olderObject);
        }

        #endregion
    }

}
