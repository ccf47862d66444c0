/*
 * Immutable name and value pair that a strategy stores under the name.
 */
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.DescriptionManager.Model
{
	class StrategyProperty : IStrategyProperty
	{
		public StrategyProperty(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }
		public string Value { get; private set; }
	}
}
