/*
 * Compares two embedded NWL implementation objects for project compare. Both null counts as equal
 * and one null as unequal; after that the default view modes and network counts must match, and
 * each network pair at the same index must pass NWLItemsComparer.
 */
using System;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{B8A30316-B2C9-4eef-93FA-47AC3992DA45}")]
    public class NWLImplementationObjectComparer: IEmbeddedObjectComparer
    {
        public bool AcceptsObjectType(Type embeddedObjectType)
        {
            // Rejects null types and types not assignable to INWLImplementationObject.
            return embeddedObjectType != null && typeof(INWLImplementationObject).IsAssignableFrom(embeddedObjectType);
        }

        public bool CheckEquality(IEmbeddedObject leftEmbeddedObject, IEmbeddedObject rightEmbeddedObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            // Direct casts throw for embedded objects that are not INWLImplementationObject.
            INWLImplementationObject iNWLObject1 = (INWLImplementationObject)leftEmbeddedObject;
            INWLImplementationObject iNWLObject2 = (INWLImplementationObject)rightEmbeddedObject;
            if (iNWLObject1 == null && iNWLObject2 == null)
            {
                return true;
            }
            if (iNWLObject1 == null && iNWLObject2 != null || iNWLObject1 != null && iNWLObject2 == null)
            {
                return false;
            }
            if (iNWLObject1.DefaultViewMode != iNWLObject2.DefaultViewMode)
            {
                return false;
            }

            INetwork[] leftNetworks = iNWLObject1.NetworkList;
            INetwork[] rightNetworks = iNWLObject2.NetworkList;

            if (leftNetworks.Length != rightNetworks.Length)
            {
                return false;
            }
            NWLItemsComparer comparer = new NWLItemsComparer();
            // Initializing with 0 leaves dependencies significant, so instances, outputs and input
            // subtrees are compared too.
            comparer.Initialize(0);
            // Networks are matched by position, so the same networks in a different order make the
            // objects unequal.
            for (int i = 0; i < leftNetworks.Length; i++)
            {
                if (!comparer.Equals(leftNetworks[i], rightNetworks[i], bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
