/*
 * List of Strategy nodes with lookup by strategy name and an Add method that appends a new named
 * strategy.
 */
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument.Strategies
{
    public class StrategyListElement : ElementBase
    {
        internal const string ElementStrategyList = "StrategyList";

        public StrategyListElement() : base(ElementStrategyList)
        {
        }

        public StrategyListElement(IEnumerable<ElementProperty> propertyList) : base(ElementStrategyList, propertyList)
        {
        }

        public IEnumerable<StrategyElement> Strategies
        {
            get
            {
                return GetAllElements<StrategyElement>();
            }
        }

        /// <summary>
        /// The first match in insertion order wins, unlike StrategyElement.GetStrategyProperty,
        /// which returns the last. The result is null when no strategy has that name, and a null
        /// name matches strategies that lack a Name attribute.
        /// </summary>
        public StrategyElement GetStrategy(string name)
        {
            StrategyElement retValue = null;
            foreach (StrategyElement strategy in Strategies)
            {
                if (strategy.StrategyName == name)
                {
                    retValue = strategy;
                    break;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Does not check for an existing strategy of the same name, so a duplicate stays hidden
        /// behind the first one in GetStrategy.
        /// </summary>
        public StrategyElement AddStrategy(string name)
        {
            StrategyElement strategyElement = new StrategyElement(name);
            AddElement(strategyElement);
            return strategyElement;
        }

        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            if (name == StrategyElement.ElementStrategy)
            {
                return new StrategyElement(propertyList);
            }
            return null;
        }
    }
}
