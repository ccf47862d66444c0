/*
 * Safety option node that groups the parts of one option: identity, strategy list, safety
 * parameter list, relation list, parameter group list and parameter mapping list. Every part
 * follows the same pattern: a getter returns the first child of that exact type, or null. Its Add
 * method creates an empty child, appends it and returns it for filling. CreateChildElement maps
 * element names back to these types, and in two places those names differ from the property names.
 */
using System.Collections.Generic;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument.Parameters;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument.Relations;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument.Strategies;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument.ParameterGroups;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument.ParameterMapping;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    public class SafetyOptionElement : ElementBase
    {
        internal const string ElementSafetyOption = "SafetyOption";

        internal SafetyOptionElement() : base(ElementSafetyOption)
        {
        }

        internal SafetyOptionElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementSafetyOption, propertyList)
        {
        }

        /// <summary>
        /// Null until AddIdentity is called or an Identity child is created.
        /// </summary>
        public IdentityElement Identity
        {
            get
            {
                return GetFirstElement<IdentityElement>();
            }
        }

        /// <summary>
        /// Calling this again leaves the first Identity as the one the getter returns.
        /// </summary>
        public IdentityElement AddIdentity()
        {
            IdentityElement element = new IdentityElement();
            AddElement(element);
            return element;
        }

        public StrategyListElement StrategyList
        {
            get
            {
                return GetFirstElement<StrategyListElement>();
            }
        }

        public StrategyListElement AddStrategyList()
        {
            StrategyListElement element = new StrategyListElement();
            AddElement(element);
            return element;
        }

        /// <summary>
        /// CreateChildElement recognises this child under the name SafetyParameterList, not
        /// ParameterList.
        /// </summary>
        public SafetyParameterListElement ParameterList
        {
            get
            {
                return GetFirstElement<SafetyParameterListElement>();
            }
        }

        public SafetyParameterListElement AddParameterList()
        {
            SafetyParameterListElement element = new SafetyParameterListElement();
            AddElement(element);
            return element;
        }

        /// <summary>
        /// GetRelation on the returned list finds a relation by parameter id.
        /// </summary>
        public RelationListElement RelationList
        {
            get
            {
                return GetFirstElement<RelationListElement>();
            }
        }

        public RelationListElement AddRelationList()
        {
            RelationListElement element = new RelationListElement();
            AddElement(element);
            return element;
        }

        public ParameterGroupListElement ParameterGroupList
        {
            get
            {
                return GetFirstElement<ParameterGroupListElement>();
            }
        }

        public ParameterGroupListElement AddParameterGroupList()
        {
            ParameterGroupListElement element = new ParameterGroupListElement();
            AddElement(element);
            return element;
        }

        /// <summary>
        /// CreateChildElement recognises this child as SafetyParameterMappingList, although the
        /// property is called ParameterMappingList.
        /// </summary>
        public ParameterMappingListElement ParameterMappingList
        {
            get
            {
                return GetFirstElement<ParameterMappingListElement>();
            }
        }

        public ParameterMappingListElement AddParameterMappingList()
        {
            ParameterMappingListElement element = new ParameterMappingListElement();
            AddElement(element);
            return element;
        }

        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            // Identity, StrategyList and RelationList use shared constants; the other three rely
            // on literal strings.
            switch (name)
            {
                case IdentityElement.ElementIdentity:
                    return new IdentityElement(propertyList);
                case StrategyListElement.ElementStrategyList:
                    return new StrategyListElement(propertyList);
                case "SafetyParameterList":
                    return new SafetyParameterListElement(propertyList);
                case RelationListElement.ElementRelationList:
                    return new RelationListElement(propertyList);
                case "ParameterGroupList":
                    return new ParameterGroupListElement(propertyList);
                case "SafetyParameterMappingList":
                    return new ParameterMappingListElement(propertyList);
            }
            // Unknown names give null, which AddElement then drops.
            return null;
        }
    }
}
