/*
 * Merges the embedded objects of a destination, base and incoming object (and, in a second
 * overload, an older object too) by pairing them by array position. Each group of elements goes to
 * an embedded-object merger picked for the destination element's type. That merger is the first
 * registered one whose AcceptsObjectType accepts the type; its type GUID is cached in a static
 * dictionary, and a new merger is created from that GUID on each use. AcceptsObjectType and
 * GetSupportedMergeFlags use the same lookup to reject type sets that contain a type with no
 * merger. Both Merge overloads stop at the first Conflict and otherwise return Success only when
 * every element merge returned Success.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Generic implementation of a 3-way merger for embedded objects.
    /// </summary>
    [TypeGuid("{b980a497-2e85-482c-9b19-adc34b1499fc}")]
    public class GenericEmbeddedObject3WayMerger : IGenericEmbeddedObject3WayMerger
    {
        /// <summary>
        /// Maps each embedded type to its merger's GUID, or to Guid.Empty when no merger accepts
        /// it, so the search over all mergers runs once per type; the dictionary is static and
        /// shared by every instance.
        /// </summary>
        private static LDictionary<Type, Guid> s_embeddedObjectMergers = new LDictionary<Type, Guid>();

        #region IEmbeddedObject3WayMerger Members

        public Boolean AcceptsObjectType(Type[] embeddedObjectTypes)
        {
            // A single type without a merger rejects the whole set; an empty array contains no
            // Guid.Empty and is accepted.
            if (embeddedObjectTypes.Select(x => FindEmbeddedObjectComparer(x)).Contains(Guid.Empty))
            {
                return false;
            }
            return true;
        }

        public MergeFlags GetSupportedMergeFlags(Type[] embeddedObjectTypes)
        {
            // All bits are set so that the AND below yields the intersection; with an empty type
            // array nothing narrows it and every flag is reported.
            MergeFlags theSupportedFlags = ~((MergeFlags)0);
            MergeFlags additionalFlags = 0;

            foreach (Type embeddedType in embeddedObjectTypes)
            {
                Guid comparerGuid = FindEmbeddedObjectComparer(embeddedType);
                if (comparerGuid == Guid.Empty)
                {
                    // One type without a merger means no flag is supported at all, hints included.
                    return 0;
                }

                IEmbeddedObject3WayMerger m = APEnvironment.CreateEmbeddedObject3WayMerger(comparerGuid);

                MergeFlags flags = m.GetSupportedMergeFlags(embeddedType);

                // Global flags are converted into a class of flags that are supported by all
                // subobjects.  Hints are assembled from all subobjects.
                theSupportedFlags &= flags;
                // The low 16 bits are ORed in whatever the intersection says. Example: flags
                // 0x10003 and 0x10001 intersect to 0x10001, their hints combine to 0x0003, and the
                // method returns 0x10003.
                additionalFlags |= (flags & (MergeFlags)0xFFFF);
            }
            return theSupportedFlags | additionalFlags;
        }

        public MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject)
        {
            if (destinationObject == null || baseObject == null || incomingObject == null)
            {
                throw new ArgumentNullException();
            }

            IEmbeddedObject[] destinationEmbeddedObjects = destinationObject.EmbeddedObjects;
            IEmbeddedObject[] baseEmbeddedObjects = baseObject.EmbeddedObjects;
            IEmbeddedObject[] incomingEmbeddedObjects = incomingObject.EmbeddedObjects;

            // No embedded objects on any side means there is nothing to merge.
            if (destinationEmbeddedObjects == null && baseEmbeddedObjects == null && incomingEmbeddedObjects == null)
            {
                return MergeResult.Success;
            }

            // Elements are paired by index, so a missing array or a differing length on any side
            // can't be merged element by element and is reported as a conflict.
            if (destinationEmbeddedObjects == null || baseEmbeddedObjects == null || incomingEmbeddedObjects == null
                || destinationEmbeddedObjects.Length != baseEmbeddedObjects.Length || baseEmbeddedObjects.Length != incomingEmbeddedObjects.Length)
            {
                return MergeResult.Conflict;
            }

            Boolean allSuccessful = true;
            for (Int32 i = 0; i < destinationEmbeddedObjects.Length; i++)
            {
                MergeResult result = APEnvironment.CreateEmbeddedObject3WayMerger(FindEmbeddedObjectComparer(destinationEmbeddedObjects[i].GetType())).Merge(flags, destinationEmbeddedObjects[i], baseEmbeddedObjects[i], incomingEmbeddedObjects[i]);
                switch (result)
                {
                    case MergeResult.Conflict:
                        // Elements after a conflicting one are not merged.
                        return MergeResult.Conflict;
                    default:
                        // Any result other than Success or Conflict lets the loop go on but turns
                        // the overall result into NonSuccess.
                        allSuccessful &= (result == MergeResult.Success);
                        break;
                }
            }
            if (allSuccessful)
            {
                return MergeResult.Success;
            }
            else
            {
                return MergeResult.NonSuccess;
            }
        }

        public MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject, IObject olderObject)
        {
            // Unlike the three-object overload, baseObject may be null here; only destination,
            // incoming and older are required.
            if (destinationObject == null || incomingObject == null || olderObject == null)
            {
                throw new ArgumentNullException();
            }

            IEmbeddedObject[] destinationEmbeddedObjects = destinationObject.EmbeddedObjects;
            IEmbeddedObject[] baseEmbeddedObjects = baseObject == null ? null : baseObject.EmbeddedObjects;
            IEmbeddedObject[] incomingEmbeddedObjects = incomingObject.EmbeddedObjects;
            IEmbeddedObject[] olderEmbeddedObjects = olderObject.EmbeddedObjects;

            // The base array plays no part in these shape checks; destination, older and incoming
            // must agree in presence and length.
            if (destinationEmbeddedObjects == null && olderEmbeddedObjects == null && incomingEmbeddedObjects == null)
            {
                return MergeResult.Success;
            }

            if (destinationEmbeddedObjects == null || olderEmbeddedObjects == null || incomingEmbeddedObjects == null
                || destinationEmbeddedObjects.Length != olderEmbeddedObjects.Length || olderEmbeddedObjects.Length != incomingEmbeddedObjects.Length)
            {
                return MergeResult.Conflict;
            }

            Boolean allSuccessful = true;
            for (Int32 i = 0; i < destinationEmbeddedObjects.Length; i++)
            {
                IEmbeddedObject3WayMerger merger = APEnvironment.CreateEmbeddedObject3WayMerger(FindEmbeddedObjectComparer((destinationEmbeddedObjects[i].GetType())));

                // A missing base array, or one whose length differs from the destination's, gives
                // each element a null base instead of causing a conflict.
                IEmbeddedObject baseEmbObj = (null == baseEmbeddedObjects || baseEmbeddedObjects.Length != destinationEmbeddedObjects.Length ? null : baseEmbeddedObjects[i]);

                MergeResult result = merger.Merge(flags, destinationEmbeddedObjects[i], baseEmbObj, incomingEmbeddedObjects[i], olderEmbeddedObjects[i]);
                switch (result)
                {
                    case MergeResult.Conflict:
                        return MergeResult.Conflict;
                    default:
                        allSuccessful &= (result == MergeResult.Success);
                        break;
                }
            }
            if (allSuccessful)
            {
                return MergeResult.Success;
            }
            else
            {
                return MergeResult.NonSuccess;
            }
        }

        #endregion

        private static Guid FindEmbeddedObjectComparer(Type type)
        {
            if (type == null)
            {
                return Guid.Empty;
            }
            if (!s_embeddedObjectMergers.ContainsKey(type))
            {
                // The first accepting merger wins, so the order in which
                // CreateEmbeddedObject3WayMergers yields them decides which merger handles a type
                // that several accept.
                IEmbeddedObject3WayMerger merger = APEnvironment.CreateEmbeddedObject3WayMergers().FirstOrDefault(m => m.AcceptsObjectType(type));
                // Only the merger's TypeGuid is kept; the methods above create their own instance
                // from it.
                Guid guid = (merger != null) ? TypeGuidAttribute.FromObject(merger).Guid : Guid.Empty;
                s_embeddedObjectMergers[type] = guid;
            }
            return s_embeddedObjectMergers[type];
        }
    }
}
