/*
 * Compares the embedded objects of two objects pairwise by position. Each pair goes to the first
 * registered embedded-object comparer that accepts the element type, or to a GenericObjectComparer
 * when none does. Pairs whose elements map to different comparers count as unequal. Comparer GUIDs
 * are cached per type in a static dictionary, and AcceptsObjectType declines every object type.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Comparer for embedded objects of non-embedded objects.  Uses all embedded object comparers.
    /// </summary>
    [TypeGuid("{9EE72152-98C3-437b-81AD-FE91FCC3DD99}")]
    public class GenericEmbeddedObjectComparer : IObjectComparer
    {
        #region IObjectComparer Members

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return false;
        }

        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            if (leftObject != null && rightObject != null)
            {
                // A null embedded array is treated as empty, so a null array and a zero-length
                // array compare equal.
                IEmbeddedObject[] leftEmbeddedObjects = leftObject.EmbeddedObjects ?? new IEmbeddedObject[0];
                IEmbeddedObject[] rightEmbeddedObjects = rightObject.EmbeddedObjects ?? new IEmbeddedObject[0];
                if (leftEmbeddedObjects.Length != rightEmbeddedObjects.Length)
                {
                    return false;
                }
                for (Int32 i = 0; i < leftEmbeddedObjects.Length; i++)
                {
                    Guid comparerGuidLeft = FindEmbeddedObjectComparer(leftEmbeddedObjects[i].GetType());
                    Guid comparerGuidRight = FindEmbeddedObjectComparer(rightEmbeddedObjects[i].GetType());
                    // Elements handled by different comparers are unequal without their content
                    // being inspected; two types that both lack a comparer share Guid.Empty and
                    // pass this check.
                    if (comparerGuidLeft != comparerGuidRight)
                    {
                        return false;
                    }
                    // Guid.Empty falls back to the generic reflection-based comparer.
                    IEmbeddedObjectComparer comparerLeft = (comparerGuidLeft != Guid.Empty) ? APEnvironment.CreateEmbeddedObjectComparer(comparerGuidLeft) : new GenericObjectComparer();
                    System.Diagnostics.Debug.Assert(comparerLeft != null);
                    if (!comparerLeft.CheckEquality(leftEmbeddedObjects[i], rightEmbeddedObjects[i], bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                    {
                        return false;
                    }
                }
                return true;
            }
            // Reached only when at least one side is null: equal when both are null, unequal
            // otherwise.
            return (leftObject == null && rightObject == null);
        }

        #endregion

        #region Static initialization

        /// <summary>
        /// Caches the comparer GUID per embedded type, including Guid.Empty for types no comparer
        /// accepts, so each type is searched for only once.
        /// </summary>
        private static LDictionary<Type, Guid> s_embeddedObjectComparers = new LDictionary<Type, Guid>();

        private static Guid FindEmbeddedObjectComparer(Type type)
        {
            if (type == null)
            {
                return Guid.Empty;
            }
            if (!s_embeddedObjectComparers.ContainsKey(type))
            {
                // The first comparer whose AcceptsObjectType returns true is used, so enumeration
                // order decides when several accept a type.
                IEmbeddedObjectComparer comparer = System.Linq.Enumerable.FirstOrDefault(APEnvironment.CreateEmbeddedObjectComparers(), delegate(IEmbeddedObjectComparer c)
                {
                    return c.AcceptsObjectType(type);
                });
                Guid guid = (comparer != null) ? TypeGuidAttribute.FromObject(comparer).Guid : Guid.Empty;
                s_embeddedObjectComparers[type] = guid;
            }
            return s_embeddedObjectComparers[type];
        }

        #endregion
    }
}
