/*
 * Tests whether a reference's type is in the base nodeset's hierarchical list and returns false
 * for null. UaNodeModel.ParentReference relies on it.
 */
using System.Linq;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;

namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public static class InformationModelExtensions
    {
        public static bool IsHierarchicalReferences(this UaReferenceModel reference)
        {
            return reference != null &&
                   BaseNodesetInfo.ReferenceTypes.HierarchicalReferenceList.Contains(reference.ReferenceType);
        }
    }
}
