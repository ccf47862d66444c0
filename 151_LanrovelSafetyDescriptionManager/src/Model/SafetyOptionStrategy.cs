/*
 * Describes a named strategy with its implementation and a set of string properties. The
 * properties are added internally and read by name through GetProperty.
 */
using System.Collections.Generic;

using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.DescriptionManager.Model
{
	class SafetyOptionStrategy : ISafetyOptionStrategy
	{
		/// <summary>
		/// Keyed by property name, so adding the same name again replaces the earlier property.
		/// </summary>
		readonly IDictionary<string, IStrategyProperty> properties = new Dictionary<string, IStrategyProperty>();

		public SafetyOptionStrategy(string name)
		{
			Name = name;
		}

		#region ISafetyOptionStrategy Members

		public string Name { get; private set; }
		public string Implementation { get; internal set; }

		public IEnumerable<IStrategyProperty> Properties { get { return properties.Values; } }

		public string GetProperty(string name)
		{
			// An unknown name gives null.
			if (properties.ContainsKey(name)) {
				return properties[name].Value;
			}
			return null;
		}
		#endregion

		internal void AddProperty(string name, string value)
		{
			properties[name] = new StrategyProperty(name, value);
		}
	}
}
