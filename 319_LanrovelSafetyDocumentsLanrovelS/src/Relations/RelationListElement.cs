/*
 * Container of Relation nodes that can look up a relation by the id of its safety parameter.
 */
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument.Relations
{
    public class RelationListElement : ElementBase
    {
        internal const string ElementRelationList = "RelationList";

        internal RelationListElement() : base(ElementRelationList)
        {
        }

        internal RelationListElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementRelationList, propertyList)
        {
        }

        public IList<RelationElement> Relations
        {
            get
            {
                return GetAllElements<RelationElement>();
            }
        }

        /// <summary>
        /// Returns the empty relation so its SafetyParameter and values can be added.
        /// </summary>
        public RelationElement AddRelation()
        {
            RelationElement element = new RelationElement();
            AddElement(element);
            return element;
        }

        /// <summary>
        /// Linear scan in insertion order that returns the first relation whose SafetyParameter.Id
        /// equals parameterId, or null if none does. Each relation must already hold a
        /// SafetyParameter child, because its Id is read without a null check.
        /// </summary>
        public RelationElement GetRelation(string parameterId)
        {
            RelationElement retValue = null;
            foreach (RelationElement relation in Relations)
            {
                if (relation.SafetyParameter.Id == parameterId)
                {
                    retValue = relation;
                    break;
                }
            }
            return retValue;
        }

        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            if (name == RelationElement.ElementRelation)
            {
                return new RelationElement(propertyList);
            }
            return null;
        }
    }
}
